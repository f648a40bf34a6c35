/*
 * Tracks which game systems are open and which unlock at a quest level, and queues system-open
 * animations. The id list filled by AddToSystemOpenStatus answers open-status checks and builds
 * the bottom and function menu lists. systemUnlockFromQuestList is compared with
 * QuestManager.Instance.GlobalQuestLv, and QuestUpgradeCheckUnlock enqueues the types reached, to
 * be taken one by one with GetOpenEfx in the order they were added. Instance creates the object on
 * first access and Clear drops it, so the next access starts with empty lists.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 系统控制器管理
/// </summary>
public class SystemInfoManager
{
    /// <summary>
    /// Created on first access by Instance; Clear sets it back to null.
    /// </summary>
    private static SystemInfoManager instance;
    /// <summary>
    /// Ids may repeat, since AddToSystemOpenStatus does not check for duplicates.
    /// </summary>
    private List<int> gameSystemDefaultOpenStatus = new List<int>();                                    //游戏控制系统的默认开启状态
    public List<SystemUnlockFromQuestInfo> systemUnlockFromQuestList = new List<SystemUnlockFromQuestInfo>();   //某个系统任务解锁的信息

    //系统开启动画队列
    private Queue<SystemOpenEventType> systemOpenEfxQueue = new Queue<SystemOpenEventType>();

    public static void Clear()
    {
        instance = null;
    }

    public static SystemInfoManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new SystemInfoManager();
            }
            return instance;
        }
    }


    public bool IsSystemUnlockFromQuest(SystemOpenEventType type)
    {
        for (int i = 0; i < systemUnlockFromQuestList.Count; i++)
        {
            if (systemUnlockFromQuestList[i].sysType == type)
            {
                // Only the first entry for a type decides; the system is unlocked once the global
                // quest level reaches its unlockLv. For example, unlockLv 10 at level 12 gives
                // true.
                return QuestManager.Instance.GlobalQuestLv >= systemUnlockFromQuestList[i].unlockLv;
            }
        }

        // Types with no entry report locked.
        return false;
    }

    public void QuestUpgradeCheckUnlock()
    {
        for (int i = 0; i < systemUnlockFromQuestList.Count; i++)
        {
            // Uses exact equality, so only systems whose unlockLv equals the current level are
            // queued; an entry with unlockLv 5 is not queued by a call at level 6.
            if (systemUnlockFromQuestList[i].unlockLv == QuestManager.Instance.GlobalQuestLv)
            {
                AddOpenEfx(systemUnlockFromQuestList[i].sysType);
            }
        }
    }

    public int SystemUnlockLv(SystemOpenEventType type)
    {
        for (int i = 0; i < systemUnlockFromQuestList.Count; i++)
        {
            if (systemUnlockFromQuestList[i].sysType == type)
            {
                return systemUnlockFromQuestList[i].unlockLv;
            }
        }
        // 0 means the type has no quest unlock entry.
        return 0;
    }


    //添加系统的默认开启状态的Id
    public void AddToSystemOpenStatus(int systemId)
    {
        gameSystemDefaultOpenStatus.Add(systemId);
    }
    //有默认开启状态的系统 的id列表
    public List<int> GetBottomOpenSystem()
    {
        List<int> list = new List<int>();
        foreach (int id in gameSystemDefaultOpenStatus)
        {
            SystemOpenEventType sysType = (SystemOpenEventType)id;
            // Six types make up the bottom list; ids of any other type are dropped.
            if (sysType == SystemOpenEventType.Equip
                || sysType == SystemOpenEventType.Rabbit
                || sysType == SystemOpenEventType.WelfareWnd
                || sysType == SystemOpenEventType.Core
                || sysType == SystemOpenEventType.Transfer
                || sysType == SystemOpenEventType.Travel
                )
            {
                list.Add(id);
            }
        }
        // Sorted ascending by id.
        list.Sort((m1, m2) => m1 - m2);
        return list;
    }

    public List<int> GetFunctionOpenSystem()
    {
        List<int> list = new List<int>();
        foreach (int id in gameSystemDefaultOpenStatus)
        {
            SystemOpenEventType sysType = (SystemOpenEventType)id;
            // The same six types plus Rank; this list keeps insertion order and is not sorted.
            if (sysType == SystemOpenEventType.Equip
                || sysType == SystemOpenEventType.Rabbit
                || sysType == SystemOpenEventType.WelfareWnd
                || sysType == SystemOpenEventType.Core
                || sysType == SystemOpenEventType.Transfer
                || sysType == SystemOpenEventType.Travel
                || sysType == SystemOpenEventType.Rank
                )
            {
                list.Add(id);
            }
        }
        return list;
    }

    /// <summary>
    /// 系统开启类型状态
    /// </summary>
    /// <returns><c>true</c>, if list contain the key was ised opened, <c>false</c> otherwise.</returns>
    public bool IsSystemOpenStatus(int systemId)
    {
        return gameSystemDefaultOpenStatus.Contains(systemId);
    }

    /// <summary>
    /// 系统效果是否开启
    /// </summary>
    public bool IsSystemEffectStatus(int systemId)
    {
        if (!gameSystemDefaultOpenStatus.Contains(systemId))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 判断系统是否开启，没开启弹文本提示
    /// </summary>
    public bool IsSystemUnlockWithDescTips(SystemOpenEventType type)
    {
        return IsSystemUnlockWithDescTips1((int)type);
    }

    public bool IsSystemUnlockWithDescTips1(int id)
    {
        // Open means the id was added to the default open list.
        bool b = Instance.IsSystemOpenStatus(id);

        if (!b)
        {
            // When the system is closed, the unlock text from ConfigDataModel is shown as a tip,
            // with 1.5f passed to ShowTips.
            string table = SingletonBase<ConfigDataModel>.getInstance().GetUnlockDesc(id);
            GameManager.DynamicWin.ShowTips(table, 1.5f);
        }

        return b;
    }

    /// <summary>
    /// 是否有系统开启动画
    /// </summary>
    /// <value><c>true</c> if have open efx; otherwise, <c>false</c>.</value>
    public bool HaveOpenEfx
    {
        get
        {
            return systemOpenEfxQueue.Count > 0 ? true : false;
        }
    }

    public void AddOpenEfx(SystemOpenEventType type)
    {
        systemOpenEfxQueue.Enqueue(type);
    }

    /// <summary>
    /// Dequeues in the order the types were added, and returns SystemOpenEventType.None instead of
    /// throwing when the queue is empty.
    /// </summary>
    public SystemOpenEventType GetOpenEfx()
    {
        if (HaveOpenEfx)
        {
            return systemOpenEfxQueue.Dequeue();
        }
        return SystemOpenEventType.None;
    }
}
