/*
 * Keeps the friend list and the friend-request list and turns panel changes and stamina actions
 * into server requests. Server replies come back through the "Success" methods, which update the
 * local lists or flags and then refresh the friend canvas, in full or only its child root.
 * needSyncFromServer limits the Normal panel to one list request per opening, and ViewClose sets
 * it again.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendManager : SingletonBase<FriendManager>
{
    public FriendPanelType friendPanelType;
    public List<FriendInfo> friendListInfos = new List<FriendInfo>();
    public List<FriendInfoBase> friendAddListInfos = new List<FriendInfoBase>();
    /// <summary>
    /// While true, opening the Normal panel asks the server for the list instead of switching at
    /// once; ViewClose sets it back to true.
    /// </summary>
    public bool needSyncFromServer = true;

    public int FriendNum()
    {
        return friendListInfos.Count;
    }
    public int FriendAddNum()
    {
        return friendAddListInfos.Count;
    }
    public FriendInfo GetFriendInfoByIndex(int index)
    {
        // Returns null instead of throwing when ContianIndex reports the index out of range.
        return friendListInfos.ContianIndex(index)
            ? friendListInfos[index] : null;
    }
    public FriendInfoBase GetFriendAddInfoByIndex(int index)
    {
        return friendAddListInfos.ContianIndex(index) 
            ? friendAddListInfos[index] : null;
    }
    public void ViewClose()
    {
        needSyncFromServer = true;
    }
    public void ChangePanel(FriendPanelType type)
    {
        switch (type)
        {
            case FriendPanelType.Normal:
                // On the first open the list is requested and the flag cleared; later opens switch
                // straight away using the cached list.
                if (needSyncFromServer)
                {
                    Message_FriendNew.SendFriendList();
                    needSyncFromServer = false;
                }else ChangePanelSuccess(type);
                break;
            case FriendPanelType.Delete:
                ChangePanelSuccess(type);
                break;
            case FriendPanelType.Add:
                // The Add panel requests the request list from the server on every open.
                Message_FriendNew.SendFriendAddList();
                break;
        }
    }

    #region 领取体力

    public bool HasFriendVitOrder(FriendVitOrder order)
    {
        return GetVitOrderList(order).Count > 0;
    }
    /// <summary>
    /// AskHe selects friends not yet asked; GiveHe selects friends not yet given a first time, or
    /// who asked and have not been given in reply. For example, a friend with isFirstGiveHe false,
    /// isAskMe true and isGiveHeByAsk false is still selected for GiveHe.
    /// </summary>
    public List<string> GetVitOrderList(FriendVitOrder order)
    {
        List<string> ids = new List<string>();
        foreach (var item in friendListInfos)
        {
            if (order == FriendVitOrder.AskHe)
            {
                if (!item.isAskHe)
                    ids.Add(item.UserId);
            }
            else if (order == FriendVitOrder.GiveHe)
            {
                if(item.isFirstGiveHe || (item.isAskMe && !item.isGiveHeByAsk))
                    ids.Add(item.UserId);
            }
        }
        return ids;
    }
    public void VitOperate(FriendVitOrder type, string uid)
    {
        FriendVitOrder t = type;
        List<string> ids = new List<string>();
        ids.Add(uid);
        Message_FriendNew.SendVitOrder(t, ids);
    }
    public void VitOperateAll(FriendVitOrder type)
    {
        // The order may contain an empty id list when nobody qualifies; HasFriendVitOrder can be
        // checked first.
        Message_FriendNew.SendVitOrder(type, GetVitOrderList(type));
    }
    #endregion

    #region 好友协议返回

    public void AddFriendSuccess(string shortId)
    {
        GameManager.DynamicWin.ShowTips(uGUIPlayTool.FormatLang(LanguageConstantType.tip_ApplyOk), 2);
        // Removes only the first entry whose ShortId matches, and refreshes the UI whether or not
        // one was found.
        for (int i = 0; i < friendAddListInfos.Count; i++)
        {
            FriendInfoBase info = friendAddListInfos[i];
            if (string.Equals(info.ShortId, shortId))
            {
                friendAddListInfos.RemoveAt(i);
                RefreshUI();
                return;
            }
        }
        RefreshUI();
    }

    public void DeleteFriendSuccess(string uId)
    {
        // Removes the first friend with a matching UserId; the UI is refreshed either way.
        for (int i = 0; i < friendListInfos.Count; i++)
        {
            FriendInfo info = friendListInfos[i];
            if (string.Equals(info.UserId, uId))
            {
                friendListInfos.RemoveAt(i);
                RefreshUI();
                return;
            }
        }
        RefreshUI();
    }

    public void VitOperateSuccess(FriendVitOrder vitOrder, List<string> idList)
    {
        foreach (var item in friendListInfos)
        {
            if (idList.Contains(item.UserId))
            {
                if (vitOrder == FriendVitOrder.AskHe)
                {
                    item.isAskHe = true;
                }
                else if (vitOrder == FriendVitOrder.GiveHe)
                {
                    // Giving in reply to an ask sets isGiveHeByAsk, and every give clears
                    // isFirstGiveHe, so these friends drop out of the next GiveHe list.
                    if (item.isAskMe)
                    {
                        item.isGiveHeByAsk = true;
                        item.isFirstGiveHe = false;
                    }
                    else
                        item.isFirstGiveHe = false;
                }
            }
        }
        // Refreshes only the child root, since the list itself has not changed.
        RefreshCurrent();
    }

    public void ChangePanelSuccess(FriendPanelType type)
    {
        friendPanelType = type;
        RefreshUI();
    }
    #endregion

    #region 界面刷新
    public void RefreshUI()
    {
        LuaCavManager.RefreshCanvas(UIRootType.PopFriend, (int)LuaPopUICavType.full);
    }
    public void RefreshCurrent()
    {
        LuaCavManager.RefreshCanvas(UIRootType.PopFriend, (int)LuaPopUICavType.childRoot);
    }
    #endregion

}
