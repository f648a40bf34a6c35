/*
 * Holds a target-activity tab and its targets. Unpack reads the header from a message with the id
 * passed in separately, and GetOrder feeds the base class's sort.
 */
using System.Collections.Generic;

namespace DalsarexGame {
	/// <summary>
	/// Activity tab info.
	/// 活动主tab层信息
	/// </summary>
	public class ActivityTargetTabInfo : ActivityTabBase {

		public int id;
		public string name;
		public string desc;
		public string timeStart;
		public string timeEnd;
		public int order;
		/// <summary>
		/// 活动提示红点状态
		/// </summary>
		public bool promptStatus;
		public List<ActivityTargetInfo> activityList = new List<ActivityTargetInfo>();

		public ActivityTargetTabInfo()
		{

		}
	
		public ActivityTargetTabInfo (int id, ByteMessage bm)
		{
			Unpack (id, bm);
		}

		/// <summary>
		/// Reading this property rewrites promptStatus: true if any target is Completed, otherwise
		/// false.
		/// </summary>
		public bool hasActDone
		{
			get
			{
				// 返回目标类活动是否有已经达成，活动未达成状态继承前一状态
				if (activityList.Count == 0)
					return promptStatus;
				foreach (ActivityTargetInfo info in activityList)
				{
					if (info.status == ActivityStatus.Completed)
					{
						promptStatus = true;
						return true;
					}
				}

				promptStatus = false;

				return false;
			}
		}

		public void Unpack (int id, ByteMessage bm)
		{
			this.id = id;
			this.name = bm.readString ();
			this.desc = bm.readString ();
			this.timeStart = bm.readString ();
			this.timeEnd = bm.readString ();
			this.order = bm.readInt ();
			byte prompt = bm.readByte ();
			promptStatus = prompt.ToBool ();
		}


		/// <summary>
		/// Joins the raw start and end strings with " ~ "; nothing is parsed.
		/// </summary>
		public string GetTimeText ()
		{
			return timeStart + " ~ " + timeEnd;
		}

		#region ActivityTabBase implementation
		public override int GetOrder ()
		{
			return order;
		}
		#endregion
	}
}
