/// <summary>
/// Sends the add-point request and handles its reply. The static waitRcv flag blocks further sends
/// until OnAddPoint runs, and it is cleared only there. On success the reply float is scaled by 100
/// into the player's AddPoint, and a friend ranking request follows.
/// </summary>
public static class Message_AddPoint
{
    public static bool waitRcv = false;

    /// <summary>
    /// 增加积分消息的发送
    /// </summary>
    public static void SendAddPointMessage()
    {
        if (waitRcv)
        {
            return;
        }
        waitRcv = true;
        System.Collections.Hashtable hash = MessageUtil.PackHashMessageBase(CmdConstant.AddPoint);
        //发送Http请求
        SingletonBase<HttpClient>.getInstance().post(hash, CmdConstant.AddPoint);
    }

    /// <summary>
    /// 增加积分消息的接收
    /// </summary>
    public static void OnAddPoint(Notification notify)
    {
        ByteMessage bm;
        if (MessageUtil.PackNormalMessage(out bm, notify))
        {
            if (GameManager._Player == null)
            {
                throw new System.Exception("Player Null");
            }
            GameManager._Player.AddPoint = 100.0f * bm.readFloat();
            Message_Rank.SendRankMessage(0, 99, RankMode.ClassicPoint, RankType.Friend, false, UIRootType.Endless);
        }
        // Cleared whether or not the reply succeeded, so a failed reply still allows the next
        // send.
        waitRcv = false;
    }
}
