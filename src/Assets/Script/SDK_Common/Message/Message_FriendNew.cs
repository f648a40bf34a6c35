/*
 * Request and reply handlers for the friend commands: list friends, list add requests, add,
 * delete, and send or request stamina. Send methods post a numeric command through
 * MessageUtil.Post, optionally with a Hashtable and a context object, and the matching Rcv method
 * reads that context back through GetParas using the same number. The list replies replace the
 * FriendManager singleton's lists in place and then switch the panel, while the other replies pass
 * the stored context to FriendManager's success callbacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Every member is static, so the empty constructor is never needed to use the class.
/// </summary>
public class Message_FriendNew
{
    public Message_FriendNew()
    {
    }

    #region 好友获取列表

    public static void SendFriendList()
    {
        MessageUtil.Post(5001, null, null);
    }

    public static void RcvFriendList(Notification notify)
    {
         ByteMessage msgRcv;
        if (MessageUtil.PackNormalMessage(out msgRcv, notify))
        {
            short count = msgRcv.readShort();
            List<FriendInfo> list = SingletonBase<FriendManager>.getInstance().friendListInfos;

            // The shared list is cleared and then refilled with count entries, so a reply with
            // zero entries leaves it empty.
            list.Clear();
            for (int i = 0; i < count; i++)
            {
                list.Add(new FriendInfo(msgRcv));
            }
            SingletonBase<FriendManager>.getInstance().ChangePanelSuccess(FriendPanelType.Normal);
        }
    }
    #endregion

    #region 好友申请列表

    public static void SendFriendAddList()
    {
        MessageUtil.Post(5002, null, null);
    }

    public static void RcvFriendAddList(Notification notify)
    {
         ByteMessage msgRcv;
        if (MessageUtil.PackNormalMessage(out msgRcv, notify))
        {
            List<FriendInfoBase> list = SingletonBase<FriendManager>.getInstance().friendAddListInfos;
            list.Clear();
            short count = msgRcv.readShort();
            for (int i = 0; i < count; i++)
            {
                list.Add(new FriendInfoBase(msgRcv));
            }
            SingletonBase<FriendManager>.getInstance().ChangePanelSuccess(FriendPanelType.Add);
        }
    }
    #endregion

    #region 增加好友
    public static void SendAddFriend(string shortId)
    {
        Hashtable hashtable = new Hashtable();
        hashtable.Add("userShortId", shortId);
        // The short id is stored as context so that RcvAddFriend can pass it on without reading it
        // from the reply.
        MessageUtil.Post(5003, hashtable, shortId);
    }
    public static void RcvAddFriend(Notification notify)
    {
         ByteMessage msgRcv;
        // This handler uses PackStatusMessage, not PackNormalMessage like the others, and it reads
        // nothing from the reply.
        if (MessageUtil.PackStatusMessage(out msgRcv, notify))
        {
            string shortId = (string)ServerLoadingManager.getInstance().GetParas(5003);
            SingletonBase<FriendManager>.getInstance().AddFriendSuccess(shortId);
        }
    }
    #endregion

    #region 删除好友

    public static void SendDeleteFriend(string uId)
    {
        Hashtable hashtable = new Hashtable();
        hashtable.Add("delUserId", uId);

        MessageUtil.Post(5004, hashtable, uId);
    }

    public static void RcvDeleteFriend(Notification notify)
    {
         ByteMessage msgRcv;
        if (MessageUtil.PackNormalMessage(out msgRcv, notify))
        {
            string uId =(string) ServerLoadingManager.getInstance().GetParas(5004);
            SingletonBase<FriendManager>.getInstance().DeleteFriendSuccess(uId);
        }
    }
    #endregion

    #region 赠送体力

    public static void SendVitOrder(FriendVitOrder operate, List<string> idList)
    {
        // A None operation or an empty or null id list sends nothing, so RcvVitOrder will not run
        // for such a call.
        if (operate == FriendVitOrder.None || idList == null || idList.Count == 0)
            return;

        Hashtable hashtable = new Hashtable();
        hashtable.Add("operateType", (int)operate);
        hashtable.Add("applyNumber", idList.Count);

        for (int i = 0; i < idList.Count; i++)
        {
            // Ids are sent as numbered keys next to applyNumber; for example two ids give
            // applyUserId0 and applyUserId1 with applyNumber 2.
            hashtable.Add("applyUserId" + i, idList[i]);
        }
        MessageUtil.Post(5013, hashtable, new object[] { operate, idList });
    }

    public static void RcvVitOrder(Notification notify)
    {
        ByteMessage msgRcv;
        if (MessageUtil.PackNormalMessage(out msgRcv, notify))
        {
            object[] args = ServerLoadingManager.getInstance().GetParas(5013) as object[];
            // The stored value is unboxed as an int and then cast to FriendVitOrder; AskHe shows
            // the ask tip and any other value shows the give tip.
            FriendVitOrder s = (FriendVitOrder)(int)args[0];
            List<string> list = args[1] as List<string>;
            if (s == FriendVitOrder.AskHe)
            {
                GameManager.getInstance().ShowUITip("friend_ask_all_ok");

            }
            else
            {
                GameManager.getInstance().ShowUITip("friend_give_all_ok");
            }
            SingletonBase<FriendManager>.getInstance().VitOperateSuccess(s, list);
        }
    }
    #endregion
}
