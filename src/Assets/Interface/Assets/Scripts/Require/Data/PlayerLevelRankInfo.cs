/*
 * A level leaderboard that reuses its entries across server refreshes.
 */
using System.Collections.Generic;

public class PlayerLevelRankInfo
{
	public int selfRankNo { get; set; }

	public short realListLenth { get; set; }

	public int targetLevelId { get; set; }

	public void RefreshFromSrv(ByteMessage bm)
	{
		this.selfRankNo = (int)bm.readShort();
		this.realListLenth = bm.readArrLength();
		int count = this.levelRankList.Count;
		// Existing entries are refreshed in place, and new ones are appended only past the current
		// count. Entries beyond realListLenth remain in the list, so readers should bound loops by
		// realListLenth rather than levelRankList.Count.
		for (int i = 0; i < (int)this.realListLenth; i++)
		{
			if (i < count)
			{
				this.levelRankList[i].Refresh(bm);
			}
			else
			{
				RankLevelInfo item = RankLevelInfo.Construct(bm);
				this.levelRankList.Add(item);
			}
		}
	}

	public List<RankLevelInfo> levelRankList = new List<RankLevelInfo>();

	public bool haveMe;
}
