/*
 * Singleton holding the cake contest state that CakeView reads. It keeps the player's rank info
 * and group, the contest end time, the rank list for the grid, and queues of pending alert and
 * overtaken-friend popups. Group numbers map to rounds through matchGroupRoundDict, and the round
 * and group numbers are used to build the language keys for the board texts. Rank icons are loaded
 * by match type and cached per type and rank.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 蛋糕大赛数据管理
/// </summary>
public class CakeReadyManager : SingletonBase<CakeReadyManager>
{
    public bool isGetMsg;
    /// <summary>
    /// Groups 1 to 7 map to rounds: group 1 is round 1, groups 2 and 3 are round 2, and groups 4 to
    /// 7 are round 3. Any other group has no round.
    /// </summary>
    public Dictionary<int, int> matchGroupRoundDict = new Dictionary<int, int>
    {
        { 1, 1 },
        { 2, 2 },
        { 3, 2 },
        { 4, 3 },
        { 5, 3 },
        { 6, 3 },
        { 7, 3 },
    };                                                                  // 组别 -> 轮次
    public CakeMyRankInfo MyRankInfo = new CakeMyRankInfo();            // 自己的排名信息
    public DateTime MatchEndTime;                                       // 比赛结束时间
    private List<CakeRankInfo> cakeRankInfoList = new List<CakeRankInfo>();
    private Dictionary<string, Sprite> rankSprCache = new Dictionary<string, Sprite>();
    private Queue<CakeAlertInfo> alertInfoQueue = new Queue<CakeAlertInfo>();
    private RaceMatchType matchType;
    public RaceMatchType exceedTmpType;
    private Queue<FriendEndlessInfo> exceedEndlessFrdInfo = new Queue<FriendEndlessInfo>();

    public bool haveCakeAlert
    {
        get { return alertInfoQueue.Count > 0; }
    }

    public void AddCakeAlertInfo(CakeAlertInfo info)
    {
        alertInfoQueue.Enqueue(info);
    }

    public CakeAlertInfo GetCakeAlertInfo()
    {
        if (!haveCakeAlert)
        {
            return null;
        }
        // Alerts come out first in, first out, and each one is removed when read. An empty queue
        // gives null.
        return alertInfoQueue.Dequeue();
    }

    public RaceMatchType GetMatchType
    {
        get { return matchType; }
    }

    public void SetMatchType(int type)
    {
        matchType = (RaceMatchType)type;
    }

    public void SetExceedTmpType()
    {
        exceedTmpType = GetMatchType;
    }

    public bool haveExceedInfo
    {
        get { return exceedEndlessFrdInfo.Count > 0; }
    }

    public void SetExceedInfo(FriendEndlessInfo info)
    {
        // Clearing first keeps at most one overtaken-friend entry, the one set most recently.
        exceedEndlessFrdInfo.Clear();
        exceedEndlessFrdInfo.Enqueue(info);
    }

    public FriendEndlessInfo GetExceedInfo()
    {
        if (!haveExceedInfo)
        {
            return null;
        }
        return exceedEndlessFrdInfo.Dequeue();
    }

    /// <summary>
    /// 获取组别对应的轮次，没有则返回-1
    /// </summary>
    public int GetGroupRound()
    {
        if (matchGroupRoundDict.ContainsKey(MyRankInfo.matchGroup))
        {
            return matchGroupRoundDict[MyRankInfo.matchGroup];
        }
        return -1;
    }

    public string GetGroupTitleStr()
    {
        string title = string.Empty;
        int round = GetGroupRound();
        if (round != -1)
        {
            // With group 4, the title is the text for trophy_title_round3, two spaces, then the
            // text for trophy_title_group4. A group with no round gets only the group text.
            title = title + ExtensionFunction.GetLanguage("trophy_title_round" + round) + "  ";
        }
        title += ExtensionFunction.GetLanguage("trophy_title_group" + MyRankInfo.matchGroup);
        return title;
    }

    public string GetGroupContent()
    {
        int round = GetGroupRound();
        return round != -1 ? ExtensionFunction.GetLanguage("trophy_title_content" + round) : string.Empty;
    }

    public string GetGroupDescription()
    {
        return ExtensionFunction.ReplaceSymbol(ExtensionFunction.GetLanguage("trophy_title_desc" + MyRankInfo.matchGroup));
    }

    public string GetTimeLeftString()
    {
        return uGUIPlayTool.TimeSpanToStringAuto(GameManager._Timer.GetTimeLeft(MatchEndTime));
    }

    public void RestInfoList(List<CakeRankInfo> infos)
    {
        // The caller's list is kept, not copied, so later changes to it show up in GetListCount
        // and GetInfoByIndex.
        cakeRankInfoList = infos;
    }

    public int GetListCount()
    {
        return cakeRankInfoList.Count;
    }

    public CakeRankInfo GetInfoByIndex(int index)
    {
        if (ExtensionFunction.ContianIndex<CakeRankInfo>(cakeRankInfoList, index))
        {
            return cakeRankInfoList[index];
        }
        return null;
    }

    public void OpenCakePanel(RaceMatchType type)
    {
        LuaCavManager.PushCavNode(UIRootType.CakeReady, (object)type);
    }

    /// <summary>
    /// 获取排名图标（带缓存）
    /// </summary>
    public Sprite GetRankSprite(int rankNo)
    {
        // The key uses the enum's name, for example League_3, so the same rank under another match
        // type has its own cache entry. Types other than League and Friend return null and are not
        // cached, so they are looked up again on each call.
        string key = GetMatchType + "_" + rankNo;
        if (rankSprCache.ContainsKey(key))
        {
            return rankSprCache[key];
        }
        Sprite sprite;
        switch (GetMatchType)
        {
            case RaceMatchType.League:
                sprite = uGUIPlayTool.LoadTextrueSprite("Sprite/Rank/world_" + rankNo);
                rankSprCache.Add(key, sprite);
                return sprite;
            case RaceMatchType.Friend:
                sprite = uGUIPlayTool.LoadTextrueSprite("Sprite/Rank/friend_" + rankNo);
                rankSprCache.Add(key, sprite);
                return sprite;
            default:
                return null;
        }
    }
}
