/*
 * Holds one activity target read from a message: id, then orderId before seasonId, texts,
 * progress, a status byte cast to ActivityStatus, a parameter and rewards. Sorting is handed to
 * CompareCmd.DoCompare; the empty constructor leaves defaults and an empty reward list.
 */
namespace DalsarexGame
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	
	/// <summary>
	/// activity order info.
	/// </summary>
	public class ActivityTargetInfo : IComparable<ActivityTargetInfo>
	{
		public int id;
		public int seasonId;
		public string name;
		public string desc;
		public int doneValue;
		public ActivityStatus status;
		public int param;
		public int orderId;
		public List<RewardItem> rewards = new List<RewardItem>();

		public ActivityTargetInfo ()
		{
		
		}

		public ActivityTargetInfo (ByteMessage bm)
		{
			id = bm.readInt ();
			orderId = bm.readInt ();
			seasonId = bm.readInt ();
			name = bm.readString ();
			desc = bm.readString ();
			doneValue = bm.readInt ();
			
			byte state = bm.readByte ();
			status = (ActivityStatus)state;

			param = bm.readInt ();

			rewards = MessagePackFactory.UnpackReward (bm);
		}
				
		public int CompareTo (ActivityTargetInfo other)
		{
			return CompareCmd.DoCompare (this, other);
		}
				
	}
}
