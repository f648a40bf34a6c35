/*
 * Holds a check-in reward read from a message: id, sign-in day, icon name and rewards.
 */
using System.Collections.Generic;

namespace DalsarexGame
{
	public class CheckInRewardInfo
	{
		public int id;
		public int signDay;
		public string icon;
		public List<RewardItem> rewards =  new List<RewardItem>();

		public CheckInRewardInfo ()
		{
			
		}

		public CheckInRewardInfo(ByteMessage bm)
		{
			id = bm.readInt();
			signDay = bm.readInt();
			icon = bm.readString();
			rewards = MessagePackFactory.UnpackReward (bm);
		}

	}
}
