/*
 * Keeps the client-side quest state: a dictionary of all quests keyed by id, the daily quests
 * (taskType 2) as a separate list, the achievements (taskType 1) as an id list in sorted order,
 * and a separate global-quest list with level and experience values. Server data comes in through
 * InitQuestContent, UpdateQuestProcess, CacheBaseStatus and GlobalQuestPushDone, and the UI reads
 * it back through the getters and status flags. AddQuestRewardQueue queues quest ids, and
 * OnQuestRewardWinShow, which the constructor registers with ResourceManager, takes one of them
 * for each reward window, so the queue order must match the order of the reward windows. The
 * instance is a lazy singleton: Clear drops it, and Clean empties its collections.
 */
using System;
using System.Collections.Generic;
public class QuestManager
{
    static QuestManager instance;

    #region Quests
    /// <summary>
    /// Daily quests, a subset of the values in mRabbitQuestDict; both hold the same QuestInfo
    /// objects, so a status change made through either is seen by both.
    /// </summary>
    private List<QuestInfo> daylyQuestList = new List<QuestInfo>();
    /// <summary>
    /// Every quest known to the client, both achievements and daily quests, keyed by quest id;
    /// lookups with an unknown id throw KeyNotFoundException.
    /// </summary>
    private Dictionary<int, QuestInfo> mRabbitQuestDict;
    /// <summary>
    /// Achievement ids (taskType 1) in CompareCmd order; only ResortAchieveContent rebuilds it, so
    /// it can lag behind the dictionary after UpdateQuestProcess adds a new quest.
    /// </summary>
    private List<int> achieveOrderList;
    /// <summary>
    /// Quest ids waiting for their reward window, first in first out.
    /// </summary>
    private Queue<int> questRewardQueue;
    /// <summary>
    /// Remaining daily refresh count from the server, shown out of a fixed 3 by GetQuestRefreshStr.
    /// </summary>
    private byte daylyQuestRefreshTime = 0;
    public Dictionary<int, DataTask> QuestGroupIdDict { get; private set; }
    public QuestManager()
    {
        mRabbitQuestDict = new Dictionary<int, QuestInfo>();
        daylyQuestList = new List<QuestInfo>();
        questRewardQueue = new Queue<int>();
        achieveOrderList = new List<int>();
        // Hooking the callback here means each reward window pulls the next queued quest id.
        ResourceManager.ResisterRewardEvt(OnQuestRewardWinShow);

        QuestGroupIdDict = ConfigDataModel.getInstance().GetTaskHighGroupLayerList();
    }
    #endregion

    #region GlobalQuest
    public GlobalQuestPanelType currentGlobalQuestPanelType;
    public ItemInfosBase<GlobalQuestInfo> GlobalQuestList = new ItemInfosBase<GlobalQuestInfo>();

    public int GlobalQuestLv;
    public int GlobalQuestLastLv;
    public int GlobalQuestExp;
    public int GlobalQuestLastExp;
	#endregion

    #region NewQuestNotice
    /// <summary>
    /// One flag per QuestInfo.QuestType, indexed by the enum's int value; a type value of 3 or more
    /// would be out of range.
    /// </summary>
    private bool[] questStatusInfo = new bool[3];
    #endregion

    /// <summary>
    /// Created on first access; after Clear, the next access builds a fresh instance with empty
    /// collections.
    /// </summary>
    public static QuestManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new QuestManager();
            }

            return instance;
        }
    }

    public static void Clear()
    {
        instance = null;
    }

    /// <summary>
    /// globalHint
    /// </summary>
    public bool HasFinishQuest()
    {
        // Stops at the first global quest whose isFinish() is true; an empty list gives false.
        for (int i = 0; i < GlobalQuestList.Count; i++)
        {
            if (GlobalQuestList[i].isFinish())
            {
                return true;
            }
        }
        return false;
    }


    #region GetGlobalQuestInfo
    /// <summary>
    /// 服务器推送通知
    /// </summary>
    public void GlobalQuestPushDone(int lv, int lvOffset, int exp, int expOffset)
    {
        // The Last values come from the offsets: lv 5 with lvOffset 1 gives GlobalQuestLastLv 4,
        // and exp 300 with expOffset 120 gives GlobalQuestLastExp 180.
        GlobalQuestLv = lv;
        GlobalQuestLastLv = lv - lvOffset;
        GlobalQuestExp = exp;
        GlobalQuestLastExp = exp - expOffset;
    }


    /// <summary>
    /// 获取Lv进度
    /// </summary>
    public float GetLvProgress()
    {
        // At or above the configured max level the bar is full, and no next-level row is looked
        // up.
        if (GlobalQuestLv >= ConfigDataModel.getInstance().GlobalQuestExpMaxLv())
        {
            return 1;
        }
        DataExp thisDataExp = ConfigDataModel.getInstance().GetGlobalQuestExp(GlobalQuestLv);
        DataExp nextDataExp = ConfigDataModel.getInstance().GetGlobalQuestExp(GlobalQuestLv + 1);
        // Fraction of the way through the current level: with exp thresholds of 100 for this level
        // and 250 for the next, exp 175 gives (175 - 100) / 150 = 0.5; a zero gap divides by 1
        // instead of 0.
        int deltaExp = nextDataExp.exp - thisDataExp.exp;
        return 1.0f * (GlobalQuestExp - thisDataExp.exp) / (deltaExp == 0 ? 1 : deltaExp);
    }

    /// <summary>
    /// 获取下镇重置Lv进度
    /// </summary>
    public float GetLastLvProgress()
    {
        // Same computation as GetLvProgress, run on the values from before the last push's offsets
        // were applied.
        if (GlobalQuestLastLv >= ConfigDataModel.getInstance().GlobalQuestExpMaxLv())
        {
            return 1;
        }
        DataExp thisDataExp = ConfigDataModel.getInstance().GetGlobalQuestExp(GlobalQuestLastLv);
        DataExp nextDataExp = ConfigDataModel.getInstance().GetGlobalQuestExp(GlobalQuestLastLv + 1);
        int deltaExp = nextDataExp.exp - thisDataExp.exp;
        return 1.0f * (GlobalQuestLastExp - thisDataExp.exp) / (deltaExp == 0 ? 1 : deltaExp);
    }


    /// <summary>
    /// 获取进行中的任务列表
    /// </summary>
    public List<GlobalQuestInfo> GetGlobalQuestListNormal()
    {
        // Collects only Doing quests and sorts them by GlobalQuestInfo's own ordering; the stored
        // list is not changed.
        List<GlobalQuestInfo> infoList = new List<GlobalQuestInfo>();
        for (int i = 0; i < GlobalQuestList.Count; i++)
        {
            if (GlobalQuestList[i].state == GlobalQuestInfo.GlobalQuestState.Doing)
            {
                infoList.Add(GlobalQuestList[i]);
            }
        }
        infoList.Sort();
        return infoList;
    }

    /// <summary>
    /// 界面动画
    /// 获取Copy，将所有本地任务完成，清除已完成的任务
    /// </summary>
    public List<GlobalQuestInfo> GetGlobalQuestAniListAndDispose()
    {
        // The copies are taken before any state changes, so the returned list still holds the
        // Finish and New states that GetAniCount and GetFinishRewards look for.
        List<GlobalQuestInfo> copyInfoList = new List<GlobalQuestInfo>();
        for (int i = 0; i < GlobalQuestList.Count; i++)
        {
            copyInfoList.Add(GlobalQuestList[i].Copy());
        }

        List<GlobalQuestInfo> infoList = new List<GlobalQuestInfo>();
        for (int i = 0; i < GlobalQuestList.Count; i++)
        {
            GlobalQuestInfo item = GlobalQuestList[i];
            // Finished quests are dropped from the stored list and New ones become Doing; all
            // others keep their state.
            if (item.state == GlobalQuestInfo.GlobalQuestState.Finish)
            {
                continue;
            }
            if (item.state == GlobalQuestInfo.GlobalQuestState.New)
            {
                item.state = GlobalQuestInfo.GlobalQuestState.Doing;
            }
            infoList.Add(item);
        }
        infoList.Sort();

        // Replaces the stored list contents with the filtered, sorted list.
        GlobalQuestList.Set(infoList);
        return copyInfoList;
    }


    /// <summary>
    /// 获取跳转任务列表
    /// </summary>
    public List<GlobalQuestInfo> GetGlobalQuestSkipList()
    {
        List<GlobalQuestInfo> infoList = new List<GlobalQuestInfo>();
        for (int i = 0; i < GlobalQuestList.Count; i++)
        {
            GlobalQuestInfo item = GlobalQuestList[i];
            // Unlike GetGlobalQuestListNormal, this includes New quests and does not sort the
            // list.
            if (item.state == GlobalQuestInfo.GlobalQuestState.Doing || item.state == GlobalQuestInfo.GlobalQuestState.New)
            {
                infoList.Add(item);
            }
        }
        return infoList;
    }


    /// <summary>
    /// 获取动画任务数量
    /// </summary>
    public int GetAniCount(List<GlobalQuestInfo> info)
    {
        int count = 0;
        for (int i = 0; i < info.Count; i++)
        {
            if (info[i].state == GlobalQuestInfo.GlobalQuestState.Finish)
            {
                count++;
            }
        }
        return count;
    }


    /// <summary>
    /// 获取动画任务的奖励列表
    /// </summary>
    public List<RewardItem> GetFinishRewards(List<GlobalQuestInfo> infoList)
    {
        List<RewardItem> rewards = new List<RewardItem>();
        for (int i = 0; i < infoList.Count; i++)
        {
            if (infoList[i].state == GlobalQuestInfo.GlobalQuestState.Finish)
            {
                RewardItem item = new RewardItem(infoList[i].data.targetUiReward);
                // On the QQClient publisher the reward count is scaled, and the int cast truncates
                // it: 15 with RewardRate 1.5 gives 22.
                if (GameManager.publisher == Publisher.QQClient)
                {
                    int rewardbase = item.rewardNum;
                    item.rewardNum = (int)(rewardbase * QQBP.getInstance().RewardRate);
                }
                rewards.Add(item);
            }
        }
        return rewards;
    }
    #endregion

    #region NewQuestNotice
    public bool DailyQuestUnfinished
    {
        get
        {
            // True as soon as one daily quest is UnFinished; false for an empty list.
            foreach (QuestInfo q in daylyQuestList)
            {
                if (q.Status == QuestInfo.QuestStatus.UnFinished)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public bool GetQuestStatus(QuestInfo.QuestType type)
    {
        switch (type)
        {
            case QuestInfo.QuestType.Achievement:
                foreach (QuestInfo q in mRabbitQuestDict.Values)
                {
                    // Only Finished counts here; UnFinished and Received achievements do not.
                    if (q.questBase.taskType == 1 && q.Status == QuestInfo.QuestStatus.Finished)
                    {
                        return true;
                    }
                }
                break;
            case QuestInfo.QuestType.DaylyQuest:
                foreach (QuestInfo q in daylyQuestList)
                {
                    if (q.Status == QuestInfo.QuestStatus.Finished)
                    {
                        return true;
                    }
                }
                break;
        }

        return false;
    }

    public bool HaveNewQuest
    {
        get
        {
            // True when either an achievement or a daily quest is Finished; achievements are
            // checked first.
            return GetQuestStatus(QuestInfo.QuestType.Achievement) || GetQuestStatus(QuestInfo.QuestType.DaylyQuest);
        }
    }

    public bool GetQuestStatus(int type)
    {
        // Type 1 maps to daily quests; every other value, including 0, falls through to
        // achievements.
        switch (type)
        {
            case 1:
                return GetQuestStatus(QuestInfo.QuestType.DaylyQuest);
        }
        return GetQuestStatus(QuestInfo.QuestType.Achievement);
    }

    public string GetQuestRefreshStr()
    {
        // Gives, for example, "2/3" for two remaining refreshes; the denominator is fixed at 3.
        return string.Format("{0}/{1}", daylyQuestRefreshTime, 3);
    }

    public bool GetQuestRefreshStatus()
    {
        return daylyQuestRefreshTime > 0;
    }
    #endregion

    #region questContent
    public bool isDailyQuest(int id)
    {
        int cnt = daylyQuestList.Count;
        for (int  i = 0;  i < cnt;  i++)
        {
            if(daylyQuestList[i].questId == id)
            {
                return true;
            }
        }
        return false;
    }
    public bool isAchieveQuest(int id)
    {
        // Searches the sorted achievement ids, so a quest added by UpdateQuestProcess is not found
        // until ResortAchieveContent runs.
        int cnt = achieveOrderList.Count;
        for(int i = 0; i < cnt;i++)
        {
            if(id == achieveOrderList[i])
            {
                return true;
            }
        }
        return false;
    }

    public List<QuestInfo> GetDaylyQuest()
    {
        // Returns the live list, not a copy, so a caller that modifies it changes the manager's
        // state.
        return daylyQuestList;
    }

    public List<int> GetAchieveIdList()
    {
        return achieveOrderList;
    }

    public List<QuestInfo> GetAchieveList()
    {
        // Builds QuestInfo objects in achieveOrderList order through the singleton; an ordered id
        // that is missing from the dictionary throws KeyNotFoundException.
        List<QuestInfo> list = new List<QuestInfo>();
        List<int> Achieveid = Instance.GetAchieveIdList();
        int cnt = Achieveid.Count;
        for (int i = 0; i < cnt; i++)
        {
            list.Add(Instance.GetQuest(Achieveid[i]));
        }
        return list;
    }

    public QuestInfo GetQuest(int id)
    {
        // Throws KeyNotFoundException for an unknown id rather than returning null.
        return mRabbitQuestDict[id];
    }

    public QuestInfo GetQuestByIndex(int index)
    {
        // index is a position in the sorted achievement order, so 0 is the first achievement after
        // ResortAchieveContent.
        return mRabbitQuestDict[achieveOrderList[index]];
    }

    public void ResetQuestState(QuestInfo.QuestType type, bool status)
    {
        questStatusInfo[(int)type] = status;
    }

    public void Clean()
    {
        // Empties the quest collections but keeps the instance, its reward callback, the
        // global-quest data, the refresh count and the status flags.
        mRabbitQuestDict.Clear();
        daylyQuestList.Clear();
        questRewardQueue.Clear();
        achieveOrderList.Clear();
    }

    public void InitQuestContent(List<QuestServerInfo> questList)
    {
        // A non-empty dictionary means quests were loaded before; in that case only daily quests
        // are removed, and achievements from the earlier load stay.
        bool isReup = mRabbitQuestDict.Count > 0;

        if (isReup)
        {
            foreach (QuestInfo info in daylyQuestList)
            {
                mRabbitQuestDict.Remove(info.questId);
            }
            daylyQuestList.Clear();
        }

        for (int i = 0; i < questList.Count; i++)
        {
            QuestInfo quest = new QuestInfo(questList[i]);
            // Dictionary.Add throws ArgumentException on a duplicate id, so on a reload the list
            // must not repeat an achievement id kept from the earlier load.
            mRabbitQuestDict.Add(questList[i].id, quest);
            if (quest.questBase.taskType == 2) // dayilyQuest
            {
                daylyQuestList.Add(quest);
            }
        }
        // Rebuilds the achievement order after every load so that achieveOrderList matches the
        // dictionary.
        ResortAchieveContent();
    }

    public void UpdateQuestProcess(QuestServerInfo srvInfo)
    {
        if (mRabbitQuestDict.ContainsKey(srvInfo.id))
        {
            // A known quest updates itself and receives this manager as an argument.
            mRabbitQuestDict[srvInfo.id].UpdateQuestProcess(srvInfo.status, srvInfo.param, this);
        }
        else
        {
            // A new quest goes into the dictionary only, not into daylyQuestList or
            // achieveOrderList, and it raises the achievement flag.
            mRabbitQuestDict.Add(srvInfo.id, new QuestInfo(srvInfo));
            ResetQuestState(QuestInfo.QuestType.Achievement, true);
        }
    }

    public void AddQuestRewardQueue(int questId, bool resortAch)
    {
        // OnQuestRewardWinShow takes one queued id per reward window; resortAch rebuilds the
        // achievement order at once.
        questRewardQueue.Enqueue(questId);
        if (resortAch)
        {
            ResortAchieveContent();
        }
    }

    public void ResortAchieveContent()
    {
        List<QuestInfo> achieveList = new List<QuestInfo>();
        foreach (QuestInfo info in mRabbitQuestDict.Values)
        {
            if (info.questBase.taskType == 1)
            {
                achieveList.Add(info);
            }
        }

        // CompareCmd.DoCompare defines the ordering; the id list is refilled from the sorted
        // result.
        achieveList.Sort(CompareCmd.DoCompare);

        achieveOrderList.Clear();

        foreach (QuestInfo info in achieveList)
        {
            achieveOrderList.Add(info.questId);
        }
    }

    /// <summary>
    /// 任务中完成的最高段任务
    /// </summary>
    public Dictionary<int, DataTask> GetTaskFinishedGroupHighLayerDict()
    {
        Dictionary<int, DataTask> res = new Dictionary<int, DataTask>();
        for (int i = 0, len = achieveOrderList.Count; i < len; i++)
        {
            if (mRabbitQuestDict[achieveOrderList[i]].Status != QuestInfo.QuestStatus.Received)
            {
                continue;
            }
            else
            {
                int questId = achieveOrderList[i];
                DataTask task = mRabbitQuestDict[questId].questBase;
                // For each group id this keeps the task with the largest groupArgs.para: received
                // tasks with para 1 and 3 in group 7 leave the para 3 task, and on a tie the one
                // earlier in achieve order stays.
                if (!res.ContainsKey(task.groupArgs.id))
                {
                    res.Add(task.groupArgs.id, task);
                }
                else if (task.groupArgs.para > res[task.groupArgs.id].groupArgs.para)
                {
                    res[task.groupArgs.id] = task;
                }
            }
        }

        return res;
    }

    void OnQuestRewardWinShow(RewardLocalCollection collection)
    {
        // A reward window with no queued quest id is ignored.
        if (questRewardQueue.Count == 0)
        {
            return;
        }

        int questId = questRewardQueue.Dequeue();
        // The dequeued id must still be in the dictionary; taskType 1 picks tip_get_reward1, and
        // every other type keeps tip_get_reward2.
        int taskType = mRabbitQuestDict[questId].questBase.taskType;
        LanguageConstantType language = LanguageConstantType.tip_get_reward2;
        if (taskType == 1)
        {
            language = LanguageConstantType.tip_get_reward1;
        }
        DalsarexEventController.AddRewardInfoToPlan(collection, language);
    }
    #endregion
    public void CacheBaseStatus(byte leftTime, bool isQuestNew, bool isAchNew)
    {
        // Stores the remaining refresh count and overwrites both new-quest flags with the server's
        // values.
        daylyQuestRefreshTime = leftTime;
        ResetQuestState(QuestInfo.QuestType.Achievement, isAchNew);
        ResetQuestState(QuestInfo.QuestType.DaylyQuest, isQuestNew);
    }
}
