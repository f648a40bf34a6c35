/*
 * Keeps observers in two registries, one keyed by message name and one by protocol number, and
 * calls them synchronously inside the posting call. A post by name first looks the name up in an
 * inverse of CmdMessage.CMD_TABLE. On a hit, it delivers to that number's observers before the
 * name's own. A post by number delivers to number observers, then to name observers when a name is
 * given. Each key's list holds a delegate once and is dropped when its last observer goes.
 */
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 消息中心：按消息名或协议号登记监听，发送时同步调用
/// HTTP返回按协议号+名字发送，Socket/UDP返回只按名字发送，名字通过CmdMessage对应回协议号
/// </summary>
public class NotificationDelegateCenter : SingletonBase<NotificationDelegateCenter>
{
    private Dictionary<string, List<Action<Notification>>> nameObservers = new Dictionary<string, List<Action<Notification>>>();
    private Dictionary<short, List<Action<Notification>>> cmdObservers = new Dictionary<short, List<Action<Notification>>>();

    //名字 => 协议号，按CmdMessage.CMD_TABLE生成
    private Dictionary<string, short> cmdIdDict = new Dictionary<string, short>();
    /// <summary>
    /// Entry count of CMD_TABLE at the last rebuild of cmdIdDict; -1 can never equal a count, so
    /// the first TryGetCmdId always builds the dictionary.
    /// </summary>
    private int cmdTableCount = -1;

    public void AddObserver(string name, Action<Notification> observer)
    {
        if (name == null || observer == null)
            return;
        Add(nameObservers, name, observer);
    }

    public void AddObserver(short cmdId, Action<Notification> observer)
    {
        if (observer == null)
            return;
        Add(cmdObservers, cmdId, observer);
    }

    public void RemoveObserver(string name, Action<Notification> observer)
    {
        if (name == null)
            return;
        Remove(nameObservers, name, observer);
    }

    public void RemoveObserver(short cmdId, Action<Notification> observer)
    {
        Remove(cmdObservers, cmdId, observer);
    }

    public bool HasObserver(string name)
    {
        List<Action<Notification>> list;
        // Only name observers count here, so a name whose protocol number has observers still
        // gives false when nobody listens by name.
        return name != null && nameObservers.TryGetValue(name, out list) && list.Count > 0;
    }

    /// <summary>
    /// 按名字发送（Socket、UDP、赛道目标）
    /// </summary>
    public void PostNotification(string name, Notification notify)
    {
        if (name == null)
            return;
        short cmdId;
        // A name found in the table reaches observers of its number first, then observers of the
        // name; a name not in the table reaches name observers only.
        if (TryGetCmdId(name, out cmdId))
        {
            Deliver(cmdObservers, cmdId, notify);
        }
        Deliver(nameObservers, name, notify);
    }

    /// <summary>
    /// 按协议号和名字发送（HTTP）
    /// </summary>
    public void PostNotification(short cmdId, string name, Notification notify)
    {
        Deliver(cmdObservers, cmdId, notify);
        if (name != null)
        {
            Deliver(nameObservers, name, notify);
        }
    }

    private static void Add<TKey>(Dictionary<TKey, List<Action<Notification>>> dict, TKey key, Action<Notification> observer)
    {
        List<Action<Notification>> list;
        if (!dict.TryGetValue(key, out list))
        {
            list = new List<Action<Notification>>();
            dict[key] = list;
        }
        // Delegates compare equal when they have the same target and method, so registering the
        // same instance method twice keeps one entry and one call per post.
        if (!list.Contains(observer))
        {
            list.Add(observer);
        }
    }

    private static void Remove<TKey>(Dictionary<TKey, List<Action<Notification>>> dict, TKey key, Action<Notification> observer)
    {
        List<Action<Notification>> list;
        if (dict.TryGetValue(key, out list))
        {
            list.Remove(observer);
            // An emptied list is removed with its key, so the dictionaries hold only keys that
            // still have observers.
            if (list.Count == 0)
            {
                dict.Remove(key);
            }
        }
    }

    private static void Deliver<TKey>(Dictionary<TKey, List<Action<Notification>>> dict, TKey key, Notification notify)
    {
        List<Action<Notification>> list;
        if (!dict.TryGetValue(key, out list))
            return;
        //监听者在回调里增删自己时不影响这次发送
        Action<Notification>[] observers = list.ToArray();
        for (int i = 0; i < observers.Length; i++)
        {
            // An exception from an observer propagates out of the post and skips every observer
            // after it in the copy.
            observers[i](notify);
        }
    }

    private bool TryGetCmdId(string name, out short cmdId)
    {
        Hashtable table = CmdMessage.CMD_TABLE;
        // cmdIdDict is rebuilt only when the table's entry count differs from the count at the
        // last rebuild; otherwise each post by name costs one dictionary lookup.
        if (table.Count != cmdTableCount)
        {
            cmdIdDict.Clear();
            foreach (DictionaryEntry entry in table)
            {
                // Keys must be boxed shorts and values strings, or the cast throws
                // InvalidCastException. If two numbers share a name, the one enumerated last wins,
                // and Hashtable enumeration order is not defined.
                cmdIdDict[(string)entry.Value] = (short)entry.Key;
            }
            cmdTableCount = table.Count;
        }
        return cmdIdDict.TryGetValue(name, out cmdId);
    }
}
