/*
 * Keeps per-category sets of pending red-dot ids on the client and sends clear-status requests to
 * the server as HTTP posts. Ids are queued by PushStatusToStack into one of three linked lists,
 * chosen by the category number. PushToSrv later turns the requested non-empty categories into one
 * hashtable message and empties those lists. PushToSrvDirectly and PushSystemOpenToSrv skip the
 * queue. The first resets daily-quest and achievement flags and reports the categories it reset,
 * and the second reports one opened system.
 */
using GameConstDefine;
using System.Collections;
using System.Collections.Generic;
//======================================
// 治标不治本解决方案:
// 小红点界面或者数据刷新时候不再需要主动去请求SRV
// 而是在底层消息掉线重连登陆游戏时候批量从SRV获取
// 也即: 所有的小红点状态都是靠登陆游戏获取的
//======================================
public class NewStatusManager
{
    private List<int> mTempCache = new List<int>();
    /// <summary>
    /// Indexed by category number, so only categories 0 to 2 fit. Each slot stays null until a push
    /// first touches it.
    /// </summary>
    private LinkedList<object>[] mNewStatusList = new LinkedList<object>[3];
    private NewStatusManager() { }
    private static NewStatusManager mInstance = new NewStatusManager();
    public static NewStatusManager Instance
    {
        get
        {
            // mInstance is already built by its field initializer, so this branch only runs if
            // that field has been set to null.
            if (null == mInstance)
            {
                mInstance = new NewStatusManager();
            }
            return mInstance;
        }
    }

    /// <summary>
    /// Maps a system id to the manager that knows its red-dot state. Any system not listed here
    /// reports no red dot.
    /// </summary>
    public static bool GetMainIconNewStatus(int systemId)
    {
        SystemOpenEventType type = (SystemOpenEventType)systemId;
        switch (type)
        {
            case SystemOpenEventType.WelfareWnd:
                return SingletonBase<SystemActivityManager>.getInstance().HasActivityRedPoint();
            case SystemOpenEventType.CheckIn:
                return CheckInManager.Mgr.CurrentDayState;
            case SystemOpenEventType.Core:
            case SystemOpenEventType.Rabbit:
                NitroCoreTipStatus tips = NitroCoreInfoController.Instance.GetCoreTipStatus();
                return tips.haveTipInLock || tips.haveTipInUnlock;
            default:
                return false;
        }
    }

    //压入状态池
    public void PushStatusToStack(int type, object id, bool cacheData = true)
    {
        // A new list is empty, so the duplicate check is needed only for an existing one. Find
        // compares with Equals, so a boxed 5 matches another boxed 5.
        if (null == mNewStatusList[type])
        {
            mNewStatusList[type] = new LinkedList<object>();
        }
        else if (null != mNewStatusList[type].Find(id))
        {
            return;
        }

        mNewStatusList[type].AddLast(id);
    }

    public void PushStatusToStack(NewStatusDataType type, object id, bool cacheData = true)
    {
        PushStatusToStack((int)type, id, cacheData);
    }

    /// <summary>
    /// Only makes sure the category's list exists. It adds no id.
    /// </summary>
    public void PushStatusToStack(int type, bool cacheData = true)
    {
        if (null == mNewStatusList[type])
        {
            mNewStatusList[type] = new LinkedList<object>();
        }
    }

    public void PushToSrvDirectly(params object[] args)
    {
        Hashtable ht = new Hashtable();
        ht.Add("actId", CmdConstant.ClearNewStatus.ToString());
        ht.Add("userId", GameManager._Player.PlayerId);
        mTempCache.Clear();

        // Each argument must be a boxed int, because the unboxing cast throws for other types such
        // as an enum value or a long.
        for (int i = 0; i < args.Length; ++i)
        {
            switch ((NewStatusDataType)(int)args[i])
            {
                case NewStatusDataType.DaylyQust:
                    if (QuestManager.Instance.GetQuestStatus(QuestInfo.QuestType.DaylyQuest))
                    {
                        QuestManager.Instance.ResetQuestState(QuestInfo.QuestType.DaylyQuest, false);
                        mTempCache.Add((int)args[i]);
                    }
                    break;
                case NewStatusDataType.Achievement:
                    if (QuestManager.Instance.GetQuestStatus(QuestInfo.QuestType.Achievement))
                    {
                        QuestManager.Instance.ResetQuestState(QuestInfo.QuestType.Achievement, false);
                        mTempCache.Add((int)args[i]);
                    }
                    break;
                default:
                    break;
            }
        }

        // When nothing was reset, no request is sent.
        short typeCount = (short)mTempCache.Count;
        if (0 == typeCount)
        {
            return;
        }

        ht.Add("typeNumber", typeCount);

        // The keys are numbered by position in the cache. For example, resetting only achievements
        // gives typeNumber 1 and messageType0.
        for (short i = 0; i < typeCount; ++i)
        {
            ht.Add("messageType" + i.ToString(), (byte)mTempCache[i]);
        }

        SingletonBase<HttpClient>.getInstance().post(ht);
    }

    public void PushSystemOpenToSrv(int sysytemId)
    {
        var ht = MessageUtil.PackHashMessageBase(CmdConstant.ClearNewStatus);
        
        // Always reports exactly one category, whose count and single system code sit under the
        // fixed keys number5 and systemCode0.
        ht.Add("typeNumber", 1);
        ht.Add("messageType0", (byte)5);
        ht.Add("number5", 1);
        ht.Add("systemCode0", sysytemId);
        SingletonBase<HttpClient>.getInstance().post(ht);
    }

    public void PushToSrv(params object[] args)
    {
        mTempCache.Clear();

        // Categories whose list is null or empty are dropped here, so the message only names
        // categories that have queued ids.
        for (short i = 0; i < args.Length; ++i)
        {
            LinkedList<object> idList = mNewStatusList[(int)args[i]];
            if ((null != idList) && (idList.Count != 0))
            {
                mTempCache.Add((int)args[i]);
            }
        }

        short typeCount = (short)mTempCache.Count;
        if (0 == typeCount)
        {
            return;
        }

        Hashtable ht = new Hashtable();
        ht.Add("actId", CmdConstant.ClearNewStatus.ToString());
        ht.Add("userId", GameManager._Player.PlayerId);
        ht.Add("typeNumber", typeCount);

        // For example, if EquipOwnIcon holds ids a and b, the message gets messageType0, a count
        // of 2 under number plus that category's number, and then equipId0=a and equipId1=b.
        for (short i = 0; i < typeCount; ++i)
        {
            int elementCount = 0;
            NewStatusDataType type = (NewStatusDataType)mTempCache[i];
            ht.Add("messageType" + i.ToString(), (byte)mTempCache[i]);
            LinkedList<object> idList = mNewStatusList[mTempCache[i]];

            //不同的数据类型有不同的协议格式
            switch (type)
            {
                case NewStatusDataType.EquipOwnIcon: //装备
                    ht.Add("number" + mTempCache[i].ToString(), idList.Count);
                    LinkedListNode<object> node = idList.First;
                    while (null != node)
                    {
                        ht.Add("equipId" + elementCount.ToString(), node.Value.ToString()); //装备ID使用64位自定义格式
                        node = node.Next;
                        ++elementCount;
                    }
                    break;
                // Each stored id's string form must parse as an int, or int.Parse throws before
                // anything is posted.
                case NewStatusDataType.EquipForgeIcon:
                    ht.Add("number" + mTempCache[i].ToString(), idList.Count);
                    LinkedListNode<object> node2 = idList.First;
                    while (null != node2)
                    {
                        ht.Add("equipCode" + elementCount.ToString(), int.Parse(node2.Value.ToString()));
                        node2 = node2.Next;
                        ++elementCount;
                    }
                    break;
                case NewStatusDataType.DaylyQust:
                case NewStatusDataType.Achievement:
                    break;
                default:
                    break;
            }

            // Lists are emptied while the message is built, before the post, so a failed request
            // does not bring the ids back.
            idList.Clear();
        }

        SingletonBase<HttpClient>.getInstance().post(ht);
    }
}
