/*
 * Carries one message's sender, name and hashtable; GetBm returns the table's "data" entry as a
 * ByteMessage, or null when the table is null or the entry is missing or of another type.
 */
using System.Collections;

/// <summary>
/// 消息通知：name为消息名（协议号对应的"do"+名字，或赛道目标id），userInfo["data"]里是协议数据
/// </summary>
public class Notification
{
    public object sender;
    public string name;
    public Hashtable userInfo;

    public Notification(object sender, string name, Hashtable userInfo)
    {
        this.sender = sender;
        this.name = name;
        this.userInfo = userInfo;
    }

    /// <summary>
    /// 取出消息带的协议数据
    /// </summary>
    public ByteMessage GetBm()
    {
        if (userInfo == null)
            return null;
        return userInfo["data"] as ByteMessage;
    }
}
