/*
 * Holds an activity chapter's id and rewards built from config data; the constructor leaves state
 * unset.
 */
using System.Collections.Generic;

namespace DalsarexGame
{
	/// <summary>
	/// 活动章节
	/// </summary>
	public class ActivityChapterInfo
	{
		public int id;
		public List<RewardItem> rwds;
		public QuestState state;
		
		public ActivityChapterInfo (DataChapter data)
		{
			id = data.chapterId;
			rwds = BpUtil.GetRewardItem(data.activeChapterUiReward);
		}
	}
}
