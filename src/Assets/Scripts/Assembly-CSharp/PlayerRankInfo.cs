/*
 * Holds the player's own standing in one ranking together with the ranking's entry list, refreshed
 * in place from a server byte message. Refresh reads a shared header, then fields that depend on
 * the ranking mode, then the entry array, reusing existing RankSystemInfo objects before
 * constructing new ones.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerRankInfo
{
    public long rankTimeLeft;

    public int rankRbtId;

    public int rabbitLv;

    public int rankAvId;

    public int rankCoreId;

    public int rankCoreLevel;

    public string nationCode;

    public int rankNo;

    public long rankScore;

    public int rankCombo;

    public int rankPerfact;

    public int rankIntegial;

    public int rankIntegialLevel;

    public int rankLength;

    public bool haveMe;

    public RankMode rMode;

    public RankType rType;

    public List<RankSystemInfo> rankList = new List<RankSystemInfo>();

    public void Refresh(ByteMessage bm, RankMode rankMode, RankType rankType)
    {
        rMode = rankMode;
        rType = rankType;
        rankTimeLeft = bm.readLong();
        rankNo = bm.readShort();
        // Each mode reads only its own fields; the fields of other modes keep the values from
        // earlier refreshes.
        if (rankMode == RankMode.Classic)
        {
            rankScore = bm.readLong();
            rankRbtId = bm.readInt();
            rabbitLv = bm.readInt();
            rankCoreId = bm.readInt();
            rankCoreLevel = bm.readInt();
        }
        else if (rankMode == RankMode.RacePoint)
        {
            rankIntegial = bm.readInt();
            rankIntegialLevel = bm.readInt();
        }
        else if (rankMode == RankMode.ClassicCombo || rankMode == RankMode.RaceComno)
        {
            rankCombo = bm.readInt();
        }
        else if (rankMode == RankMode.ClassicPerfact || rankMode == RankMode.RacePerfact)
        {
            rankPerfact = bm.readInt();
        }
        rankLength = bm.readArrLength();
        // True only for a nonempty list and a rank from 1 to 99: rank 0 or 150 gives false.
        haveMe = rankLength > 0 && rankNo < 100 && rankNo > 0;
        int count = rankList.Count;
        // The list never shrinks, so after a shorter refresh, older entries remain past
        // rankLength. rankType is set only on newly constructed entries.
        for (int i = 0; i < rankLength; i++)
        {
            if (i < count)
            {
                rankList[i].Refresh(bm, rankMode);
                continue;
            }
            RankSystemInfo rankSystemInfo = RankSystemInfo.Construct(bm, rankMode);
            rankSystemInfo.rankType = rankType;
            rankList.Add(rankSystemInfo);
        }
        if (!haveMe)
        {
            // With no own entry, rankLength counts one more than the entries read: 20 entries at
            // rank 150 give 21.
            rankLength++;
        }
    }
}
