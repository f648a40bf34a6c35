/*
 * Hands out one cached Notification per target id from a lazily created single instance. The first
 * request creates it with the id's decimal text as its name, the pool as sender and no userInfo.
 * Later requests for that id return the same object, so every caller shares it.
 */
using System.Collections.Generic;

/// <summary>
/// 赛道目标的通知缓存，按目标id复用，比赛中频繁发送时不再new
/// </summary>
public class NotificationPool
{
    private static NotificationPool instance;

    public static NotificationPool GetInstance()
    {
        if (instance == null)
        {
            instance = new NotificationPool();
        }
        return instance;
    }

    private Dictionary<int, Notification> noteDict = new Dictionary<int, Notification>();

    /// <summary>
    /// 取目标id对应的通知，name为目标id
    /// </summary>
    public Notification GetNote(int targetId)
    {
        Notification note;
        if (!noteDict.TryGetValue(targetId, out note))
        {
            note = new Notification(this, targetId.ToString(), null);
            noteDict[targetId] = note;
        }
        return note;
    }
}
