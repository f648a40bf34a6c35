/*
 * Holds the player's chapter and level progress in memory. Chapters are kept both in chapterDict
 * by id and in chapterList in insertion order, and levels are kept in LevelDict. Most lookups by
 * level id get the chapter id from ConfigDataModel and then index that chapter's levelInfoDict. It
 * also keeps two friend lists filled from ByteMessage data. The instance is created lazily and
 * dropped by Clear, and the constructor hooks DailyClear to the player's midnight reset.
 */
using System;
using System.Collections.Generic;

public class LevelInfoController
{
	private static LevelInfoController instance;
	
	private Dictionary<int, ChapterInfo> chapterDict;
	private List<ChapterInfo> chapterList;
	private Dictionary<int, LevelInfo> LevelDict;

	public ChapterInfo curChapter;
	public int totalStar;
	public int justUnlockChapterId;
	private List<FriendBriefInfo> unlockHelpedFriendList;
	private LinkedList<FriendBriefInfo> unlockRequestFriendList;
	public bool RaceBeforePass1002;

    public LevelInfoController()
	{
        LevelDict = new Dictionary<int, LevelInfo>();
		chapterDict = new Dictionary<int, ChapterInfo>();
		chapterList = new List<ChapterInfo>();
		unlockHelpedFriendList = new List<FriendBriefInfo>();
		unlockRequestFriendList = new LinkedList<FriendBriefInfo>();
		GameManager._Player.onMidnightReset += DailyClear;
	}

	public static LevelInfoController Instance
	{
		get{
            if (instance == null)
            {
                instance = new LevelInfoController();
            }
			return instance;
		}
	}

	public List<FriendBriefInfo> GetHelpedFriendList()
	{
		return unlockHelpedFriendList;
	}

	public LinkedList<FriendBriefInfo> GetRequestFriendList()
	{
		return unlockRequestFriendList;
	}

	public int PlayerHelpedNum { get; private set; }

	public static void Clear()
	{
		instance = null;
	}

	public void SetRaceBeforePass1002(){
		// Stores the result of IsPassLevel(1002) at the time of the call; it does not update
		// afterwards.
		RaceBeforePass1002=IsPassLevel(1002);
	}

	public void  DailyClear()
	{
		// Each level runs its own midnight reset, then its VipResetTime is set to 0.
		int s=0;
		foreach(LevelInfo levelInfo in LevelDict.Values){
			levelInfo.ResetOnMidNight();

            levelInfo.VipResetTime = s;
		}
	}
    

    public LevelInfo GetLevelInfo(int levelId)
	{
        // Dictionary indexers throw KeyNotFoundException when the chapter or the level is not
        // loaded; use HaveLevelInfo to test first.
        var chapterId =
            ConfigDataModel.getInstance().GetLevelInfo(levelId).chapterId;
        return GetLevelInfoWithChapterLevel(chapterId, levelId);
    }

    public LevelInfo GetLevelInfoWithChapterLevel(int chapterId, int levelId) {
        return chapterDict[chapterId].levelInfoDict[levelId];
    }
	/// <summary>
	/// Percentage of stars earned across all chapters.
	/// </summary>
	public int LevelFinishPercent()
	{
		// Floats avoid integer division, and the cast truncates. Example: 30 of 45 stars is 66.67,
		// which returns 66. With no chapters or a max of 0 it returns 0.
		float maxStar = 0;
		float nowStar = 0;
		for (int i = 0; i < chapterList.Count; i ++) {
			ChapterInfo chapter =chapterList[i];
			maxStar += chapter.maxStarCount;
			nowStar += chapter.starCount;
		}
		if (maxStar <= 0) {
			return 0;
		}
		return (int)(nowStar / maxStar * 100);
	}

	public void ClearVipLeftTime()
	{
        IEnumerator<LevelInfo> levelInfoList = LevelDict.Values.GetEnumerator();
        while (levelInfoList.MoveNext())
        {
            levelInfoList.Current.VipResetTime = 0;
        }
    }

    public void ResetVipLeftTime(int vipTime)
    {
        IEnumerator<LevelInfo> levelInfoList = LevelDict.Values.GetEnumerator();    
        while (levelInfoList.MoveNext())
        {
        }
    }
	
	public List<ChapterInfo> GetUnfullChapter()
	{
		// Returns up to four chapters that are open and not full, in chapterList order.
		List<ChapterInfo> unfullList = new List<ChapterInfo> ();
		for (int i = 0; i < chapterList.Count; i ++) {
			ChapterInfo chapter = chapterList[i];
			if(chapter.isOpen && chapter.starCount < chapter.maxStarCount){
				unfullList.Add(chapter);
			}
			if(unfullList.Count >= 4){
				break;
			}
		}
        return unfullList;
	}

	public void AddLevelInfo(LevelInfo levelInfo)
	{
		// A duplicate id replaces the stored level.
		if (!LevelDict.ContainsKey (levelInfo.levelId)) {
			LevelDict.Add (levelInfo.levelId,levelInfo);
		} else {
			LevelDict[levelInfo.levelId] = levelInfo;
		}
	}


	public void AddChapterInfo(ChapterInfo chapterInfo)
	{
		// On a duplicate id only chapterDict is replaced; chapterList keeps the first object in
		// its position.
		if(!chapterDict.ContainsKey(chapterInfo.chapterId)){
			chapterDict.Add(chapterInfo.chapterId,chapterInfo);
			chapterList.Add(chapterInfo);
		} else {
			chapterDict[chapterInfo.chapterId] = chapterInfo;
		}
	}
	public ChapterInfo GetChapterInfo(int chapterId)
	{
		if (chapterDict.ContainsKey(chapterId)) {
			return	chapterDict[chapterId];
		}
		return null;
	}

	public ChapterInfo GetChapterInfoByIndex(int index)
	{
		// Returns null when the index is past the end.
		if (index < chapterList.Count) {
			return	chapterList[index];
		}
		return null;
	}
	public List<ChapterInfo> GetChapterInfoList()
	{
		return chapterList;
	}

	public void UnlockLevel(int levelId, int ap, int nextAp)
	{
		int chapterId = ConfigDataModel.getInstance().GetLevelInfo(levelId).chapterId;
		// The chapter reports whether this unlock also opened it; if so, its id is recorded and
		// the chapter is unlocked.
		bool isChapterUnlock=chapterDict[chapterId].UnlockLevel(levelId,ap,nextAp);
			if(isChapterUnlock){
				justUnlockChapterId = chapterId;
				ChapterInfo chapterInfo = chapterDict[chapterId];
				chapterInfo.UnlockChapter();


			}
	}

    /// <summary>
    /// 关卡结算信息更新
    /// </summary>
    /// <param name="levelId">Level identifier.</param>
    /// <param name="star">Star.</param>
    public bool UpdateLevelStar(int levelId, int star, int eva)
	{
        int chapterId =
			ConfigDataModel.getInstance().GetLevelInfo(levelId).chapterId;

		ChapterInfo chapter = chapterDict[chapterId];
        return chapter.UpdateLevelStarEva(levelId, star, eva);
	}

	public bool IsPassLevel(int levelId)
	{
		int chapterId =
			ConfigDataModel.getInstance().GetLevelInfo(levelId).chapterId;
		ChapterInfo chapter = chapterDict[chapterId];
		LevelInfo level = chapter.levelInfoDict[levelId];
		// A level counts as passed once it has at least one star.
		return level.NowStar > 0;
	}

    public void UpdateFriendHelpedList(ByteMessage bm)
    {
        // Resizes the list to the sent length, then fills each slot in order with a new entry read
        // from the message.
        short size = bm.readArrLength();
        uGUIPlayTool.ModifyStructListLength(unlockHelpedFriendList, size);
        for (short i = 0; i < size; i++)
        {
            unlockHelpedFriendList[i] = new FriendBriefInfo(bm, false);
        }
    }

    public void UpdateFriendHelpedList()
    {
        unlockHelpedFriendList.Clear();
    }

    public void UpdateFriendHelphfullList(ByteMessage bm)
    {
        // The int is read before the array length, so the order must match the message layout.
        // Existing nodes are reused and refilled in place.
        PlayerHelpedNum = bm.readInt();
        short size = bm.readArrLength();
        uGUIPlayTool.ModifyStructListLength(unlockRequestFriendList, size);
        for (LinkedListNode<FriendBriefInfo> node = unlockRequestFriendList.First; size > 0 && node != null; node = node.Next, size--)
        {
            node.Value = node.Value.ReadBm(bm, true);
        }

    }

    public void DeleteFriendHelpfullList(List<string> list)
    {
        foreach (string playerId in list)
        {
            // Removes only the first node with each id. The break also stops the loop from going
            // on from a node that has been taken out of the list.
            for (LinkedListNode<FriendBriefInfo> node = unlockRequestFriendList.First; node != null; node = node.Next)
            {
                if (string.Equals(node.Value.playerId, playerId))
                {
                    unlockRequestFriendList.Remove(node);
                    break;
                }
            }
        }
    }

    public bool IsLevelGuideComplete(int id, int baseStage)
    {
        // Example: with baseStage 2, a level in LevelDict with 2 or more stars returns true, and a
        // level that is missing returns false.
        return LevelDict.ContainsKey(id) && !(LevelDict[id].NowStar < baseStage);
    }

	/// <summary>
	/// Whether the level is configured and its info is present and unlocked.
	/// </summary>
	/// <param name="id">Level identifier.</param>
	public bool HaveLevelInfo(int id)
	{
		// Each key is checked before indexing, so missing entries give false instead of an
		// exception.
		if(ConfigDataModel.getInstance().ContianLevelInfo(id))
		{
			int chapterId = ConfigDataModel.getInstance().GetLevelInfo (id).chapterId;
			if(chapterDict.ContainsKey(chapterId) && chapterDict[chapterId].levelInfoDict.ContainsKey(id))
			{
				LevelInfo temp = chapterDict[chapterId].levelInfoDict[id];
				if(temp != null)
					return temp.IsUnLocked;
			}
		}
		return false;
	}
}
