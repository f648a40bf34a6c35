/*
 * Tracks one quest's server state, that is its status, progress count and completion time,
 * together with its config entry looked up by id. Reset fills everything from a server record,
 * UpdateQuestProcess applies later changes and informs the QuestManager, and SendGain requests the
 * reward.
 */
using UnityEngine;

public class QuestInfo
{
    public enum QuestStatus
    {
        /// <summary>
        /// Values start at 1 so that the server's status number casts straight to them.
        /// </summary>
        UnFinished = 1,
        Finished,
        Received
    }

    public enum QuestType
    {
        Achievement = 1,
        DaylyQuest,
        EvoluteQuest
    }

    public int questId;

    private QuestStatus mStatus;

    private int processPara;

    public DataTask questBase;

    public QuestStatus Status
    {
        get
        {
            return mStatus;
        }
    }

    public string CompleteTime
    {
        get;
        private set;
    }

    public QuestInfo(QuestServerInfo srvInfo)
    {
        Reset(srvInfo);
    }

    /// <summary>
    /// Leaves questBase null, so the progress methods throw until Reset has run.
    /// </summary>
    public QuestInfo()
    {
    }

    public int GetStatus()
    {
        return (int)mStatus;
    }

    public string GetProcessTxt()
    {
        // Shows the stored progress over the maximum, for example "3/10".
        return string.Format("{0}/{1}", processPara, questBase.maxValue);
    }

    public float GetProcessValue()
    {
        // Capped at 1: 12 out of 10 gives 1.
        return Mathf.Min((float)processPara / (float)questBase.maxValue, 1f);
    }

    public void Reset(QuestServerInfo srvInfo)
    {
        questId = srvInfo.id;
        mStatus = (QuestStatus)srvInfo.status;
        processPara = srvInfo.param;
        questBase = SingletonBase<ConfigDataModel>.getInstance().GetTaskInfo(questId);
        CompleteTime = GameManager._Timer.GetServerDataToStr_Year(srvInfo.dataLong);
    }

    public void UpdateQuestProcess(byte status, int para, QuestManager qCtrl)
    {
        mStatus = (QuestStatus)status;
        QuestType questType = (QuestType)questBase.taskType;
        // Status and progress are stored, with progress capped at maxValue, before the
        // evolution-quest early return, so those quests still update their data.
        processPara = Mathf.Min(para, (int)questBase.maxValue);
        if (questType == QuestType.EvoluteQuest)
        {
            return;
        }
        bool flag = questType == QuestType.Achievement;
        switch (mStatus)
        {
            // A received quest is queued for reward display and gets the current time as its
            // completion time; a finished achievement re-sorts the achievement list, and a
            // finished daily quest does nothing further here.
            case QuestStatus.Received:
                qCtrl.AddQuestRewardQueue(questId, flag);
                CompleteTime = GameManager._Timer.GetNowLongDateTime();
                break;
            case QuestStatus.Finished:
                if (flag)
                {
                    qCtrl.ResortAchieveContent();
                    qCtrl.ResetQuestState(QuestType.Achievement, true);
                }
                break;
        }
    }

    public void SendGain()
    {
        Message_SystemActivity.SendQuestReceiveMessage(questId);
    }
}
