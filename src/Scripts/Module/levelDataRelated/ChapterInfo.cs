// One chapter of the level map, its levels (from the config tables) and the
// player's progress in it (from the server's LevelList push, see FillWithBm).
using System.Collections.Generic;
using UnityEngine;

public class ChapterInfo
{
    /// <summary>
    /// The eva value counted as an S rank by evaSCount and GetNotSLevelList.
    /// </summary>
    public const int EVA_S = 4;

    public int chapterId;
    public DataChapter chapterData;
    public DataLevelRegion regionData = new DataLevelRegion();
    public bool isOpen;
    public bool isGotTreasure;
    /// <summary>
    /// Starts at -1. Once a level with stars is read, it holds that level's 0-based index.
    /// </summary>
    public int standLevelPointIndex = -1;
    public Dictionary<int, LevelInfo> levelInfoDict = new Dictionary<int, LevelInfo>();
    public List<PlayerSimpleInfo> chapterFriendList = new List<PlayerSimpleInfo>();

    private List<LevelInfo> levelList = new List<LevelInfo>();

    /// <summary>
    /// Clears both collections, so calling this again drops any progress FillWithBm had applied.
    /// </summary>
    public void InitWithData(DataChapter data)
    {
        chapterData = data;
        chapterId = data.chapterId;
        levelInfoDict.Clear();
        levelList.Clear();
        // The chapter's levels in id order (the level table names each level's chapter).
        List<DataLevel> levels = SingletonBase<ConfigDataModel>.getInstance().GetLevelInfolist();
        levels.RemoveAll(l => l.chapterId != chapterId);
        levels.Sort((a, b) => a.levelId - b.levelId);
        for (int i = 0; i < levels.Count; i++)
        {
            LevelInfo level = new LevelInfo(levels[i]);
            // levelIndex is 1-based. standLevelPointIndex and GetLevelInfoWithIndex use levelIndex
            // - 1.
            level.levelIndex = i + 1;
            level.ResetOnMidNight();
            levelInfoDict[level.levelId] = level;
            levelList.Add(level);
            LevelInfoController.Instance.AddLevelInfo(level);
        }
        regionData.regionId = chapterId;
        // The start is the smallest level id, or 0 for a chapter with no levels.
        regionData.regionLevelIdStart = levelList.Count > 0 ? levelList[0].levelId : 0;
    }

    // The "to be continued" entry after the last chapter.
    public void Dummy()
    {
        // Only the id and open flag change. Every other field keeps its earlier value.
        chapterId = -1;
        isOpen = false;
    }

    // Server layout: b isOpen, b isGotTreasure, i32 regionLevelStar, i32 regionFriendStar,
    // arr<(i32 levelId, b unlocked, i32 star, i32 eva, i32 staminaCost, i32 nextStaminaCost, i32 challengeLeft, i32 vipResetTime, i32 wipeOutCount)>
    public void FillWithBm(ByteMessage bm)
    {
        isOpen = bm.readByte() == 1;
        isGotTreasure = bm.readByte() == 1;
        regionData.regionLevelStar = bm.readInt();
        regionData.regionFriendStar = bm.readInt();
        // All fields of an entry are read before the lookup. An unknown level id is therefore
        // skipped without shifting the rest of the stream.
        short count = bm.readArrLength();
        for (int i = 0; i < count; i++)
        {
            int levelId = bm.readInt();
            bool unlocked = bm.readByte() == 1;
            int star = bm.readInt();
            int eva = bm.readInt();
            int cost = bm.readInt();
            int nextCost = bm.readInt();
            int challengeLeft = bm.readInt();
            int vipReset = bm.readInt();
            int wipeOut = bm.readInt();
            LevelInfo level;
            if (!levelInfoDict.TryGetValue(levelId, out level))
            {
                continue;
            }
            if (unlocked)
            {
                level.OpenLevel();
            }
            level.UpdateLevelProcess(star, eva);
            level.StaminaCost = cost;
            level.NextStaminaCost = nextCost;
            level.ResetOnMidNight();
            // Spends the current count minus the server's, so the count ends at challengeLeft. For
            // example, 5 left and 2 sent spends 3.
            level.SpendChallengeTime(level.ChanllageTimeLeft - challengeLeft);
            level.VipResetTime = vipReset;
            level.WipeOutCount = wipeOut;
            // The last entry in stream order with stars wins, not the highest index.
            if (star > 0)
            {
                standLevelPointIndex = level.levelIndex - 1;
            }
        }
    }

    public int starCount
    {
        get
        {
            int sum = 0;
            for (int i = 0; i < levelList.Count; i++)
                sum += levelList[i].NowStar;
            return sum;
        }
    }

    public int maxStarCount
    {
        // Three stars per level is the cap. For example, 10 levels gives 30.
        get { return levelList.Count * 3; }
    }

    public int evaSCount
    {
        get
        {
            int n = 0;
            for (int i = 0; i < levelList.Count; i++)
                if (levelList[i].Eva == EVA_S) n++;
            return n;
        }
    }

    public int needSCount
    {
        get { return chapterData != null ? chapterData.rewardRankSCount : 0; }
    }

    // Every level of the chapter is passed.
    public bool isFinish
    {
        get
        {
            for (int i = 0; i < levelList.Count; i++)
                if (levelList[i].NowStar <= 0) return false;
            // A chapter with no levels never counts as finished.
            return levelList.Count > 0;
        }
    }

    public LevelInfo GetLevelInfoWithIndex(int index)
    {
        if (index >= 0 && index < levelList.Count)
            return levelList[index];
        return null;
    }

    public List<LevelInfo> GetNotSLevelList()
    {
        List<LevelInfo> list = new List<LevelInfo>();
        for (int i = 0; i < levelList.Count; i++)
            if (levelList[i].Eva != EVA_S) list.Add(levelList[i]);
        return list;
    }

    public bool IsLastLevelUnlocked()
    {
        // An empty chapter counts as unlocked, so IsCanUnlock returns false for it.
        return levelList.Count == 0 || levelList[levelList.Count - 1].IsUnLocked;
    }

    // The level before the locked last one is passed.
    public bool IsPassLevel9()
    {
        // A chapter with fewer than two levels counts as passed.
        return levelList.Count < 2 || levelList[levelList.Count - 2].NowStar > 0;
    }

    // The last level can be unlocked with the stars the player has (or the friends that helped).
    public bool IsCanUnlock()
    {
        if (IsLastLevelUnlocked() || !IsPassLevel9())
            return false;
        LevelInfoController lic = LevelInfoController.Instance;
        // Friend help counts only when the region sets a positive friend requirement.
        return lic.totalStar >= regionData.regionLevelStar
            || (regionData.regionFriendStar > 0 && lic.PlayerHelpedNum >= regionData.regionFriendStar);
    }

    // Returns true when this opens the chapter.
    public bool UnlockLevel(int levelId, int ap, int nextAp)
    {
        LevelInfo level;
        if (!levelInfoDict.TryGetValue(levelId, out level))
            return false;
        level.OpenLevel();
        level.isJustUnlock = true;
        level.StaminaCost = ap;
        level.NextStaminaCost = nextAp;
        // isOpen is not set here; UnlockChapter does that.
        return !isOpen;
    }

    public void UnlockChapter()
    {
        isOpen = true;
    }

    // Returns true the first time the level is won.
    public bool UpdateLevelStarEva(int levelId, int star, int eva)
    {
        LevelInfo level;
        if (!levelInfoDict.TryGetValue(levelId, out level))
            return false;
        // This must be computed before the update, which raises NowStar.
        bool first = level.NowStar == 0 && star > 0;
        // Stars never go down. A lower result still records the new eva.
        if (star > level.NowStar)
        {
            level.SetStarEffect(level.NowStar, star);
            level.UpdateLevelProcess(star, eva);
        }
        else
        {
            level.UpdateLevelProcess(level.NowStar, eva);
        }
        if (first)
        {
            level.isJustPass = true;
            standLevelPointIndex = level.levelIndex - 1;
        }
        return first;
    }

    public bool IsBossWp(int index)
    {
        return chapterData != null && chapterData.bossWpList.Contains(index);
    }

    // Index in the boss waypoint list's order of the next boss stop after this one, or -1 when the boss leaves.
    public int GetNextLpIndex(int index)
    {
        if (chapterData == null)
            return -1;
        // bossWpList holds 0-based level indices. Waypoints whose level is passed or missing are
        // skipped one by one. For example, with [2, 5, 8], index 2, level 5 passed and level 8
        // not, the result is 8.
        int pos = chapterData.bossWpList.IndexOf(index);
        if (pos < 0 || pos + 1 >= chapterData.bossWpList.Count)
            return -1;
        int next = chapterData.bossWpList[pos + 1];
        LevelInfo level = GetLevelInfoWithIndex(next);
        if (level == null || level.NowStar > 0)
            return GetNextLpIndex(next);
        return next;
    }

    // Direction code 0..3: forward, right, back, left.
    public Vector3 GetBossFixDirection(int index)
    {
        // Unlike IsBossWp, chapterData must not be null here. bossFixDirectionList must run
        // parallel to bossWpList, and unknown codes give forward.
        int pos = chapterData.bossWpList.IndexOf(index);
        int dir = pos >= 0 ? chapterData.bossFixDirectionList[pos] : 0;
        switch (dir)
        {
            case 1: return Vector3.right;
            case 2: return -Vector3.forward;
            case 3: return -Vector3.right;
            default: return Vector3.forward;
        }
    }

    public int GetBossRotate(int index)
    {
        // chapterData must not be null. bossRotateList must run parallel to bossWpList.
        int pos = chapterData.bossWpList.IndexOf(index);
        return pos >= 0 ? chapterData.bossRotateList[pos] : 0;
    }

    public void ClearChapterFriend()
    {
        chapterFriendList.Clear();
    }

    public void AddChapterFriendInfo(PlayerSimpleInfo info)
    {
        chapterFriendList.Add(info);
    }
}
