/*
 * Fills one row of the friend list for the panel mode that FriendManager currently holds. The row
 * shows icon, name and rabbit from the friend record at its index, and the mode picks which action
 * button is shown. Normal mode sends a vit order for this one friend. Delete mode opens a
 * confirmation dialog first. Add mode sends an add request by short id.
 */
using UnityEngine;
using UnityEngine.UI;
using bp.protobuf;
using System.Collections.Generic;

public class FriendItemNew : UIItemsBase
{
    public UIPlayerIconItem playerIcon;
    public Text playerName;
    public UIRabbitImageItem rabbitIcon;
    public BlueVipIcon blueVipIcon;
    public Image vitBtnImg;
    public SingleUIResponse vitBtn;
    public SingleUIResponse addBtn;
    public SingleUIResponse deleteBtn;
    public GameObject canNotBtn;

    public SingleUIResponse bgResponse;

    /// <summary>
    /// The row is filled before the base Init runs, with the panel mode read from FriendManager at
    /// that moment.
    /// </summary>
    public override void Init(int index)
    {
        FriendPanelType tp = SingletonBase<FriendManager>.getInstance().friendPanelType;
        Refresh(tp, index);
        base.Init(index);
    }

    public void Refresh(FriendPanelType type, int index)
    {
        // All four action controls are hidden first, so each mode shows only its own button and a
        // row reused from another mode keeps none of the old ones.
        vitBtn.Visible(false);
        canNotBtn.Visible(false);
        addBtn.Visible(false);
        deleteBtn.Visible(false);

        switch (type)
        {
            case FriendPanelType.Normal:
                FriendInfo listInfo = SingletonBase<FriendManager>.getInstance().GetFriendInfoByIndex(index);
                ShowInfoUI(listInfo);

                VitBtnState(listInfo.GetVitType());
                // The value 2 is cast to FriendVitOrder, and the user list holds only this
                // friend's id.
                vitBtn.ResetEvent(() =>
                {
                    int oneType = 2;
                    List<string> oneUserId = new List<string>();
                    oneUserId.Add(listInfo.UserId);
                    Message_FriendNew.SendVitOrder((FriendVitOrder)oneType, oneUserId);
                }, UnityEngine.EventSystems.EventTriggerType.PointerClick);
                break;
            case FriendPanelType.Delete:
                FriendInfo deleteInfo = SingletonBase<FriendManager>.getInstance().GetFriendInfoByIndex(index);
                ShowInfoUI(deleteInfo);
                deleteBtn.Visible(true);
                deleteBtn.ResetEvent(() =>
                {
                    this.openSurePanel(deleteInfo.UserName, deleteInfo.UserId);
                }, UnityEngine.EventSystems.EventTriggerType.PointerClick);
                break;
            case FriendPanelType.Add:
                FriendInfoBase addInfo = SingletonBase<FriendManager>.getInstance().GetFriendAddInfoByIndex(index);
                ShowInfoUI(addInfo);
                addBtn.Visible(true);
                addBtn.ResetEvent(() => {
                    Message_FriendNew.SendAddFriend(addInfo.ShortId);
                }, UnityEngine.EventSystems.EventTriggerType.PointerClick);
                break;
            default:
                break;
        }
    }

    private void ShowInfoUI(FriendInfoBase info)
    {
        playerIcon.SetContent(info.UserIcon, info.UserId, info.VipId, (string userid) => Message_Player.SendPlayerInfoMessage(userid));
        playerName.text = info.UserName;
        rabbitIcon.SetContent(info.rabbitCode, info.RabbitLv);

    }

    /// <summary>
    /// Any vit state other than AlreadyGive shows the active button. AlreadyGive shows the disabled
    /// placeholder instead, so exactly one of the two is visible.
    /// </summary>
    public void VitBtnState(FriendVitTypa vitType)
    {
        bool ok = !(vitType == FriendVitTypa.AlreadyGive);
        vitBtn.Visible(ok);
        canNotBtn.Visible(!ok);
    }

    /// <summary>
    /// Pushes a confirmation onto the TipMessage root with the localized text formatted with the
    /// user name. Confirm sends the delete and then pops the node, while cancel only pops it.
    /// </summary>
    private void openSurePanel(string userName, string userId)
    {
        string panelname = userName;
        string chcheId = userId;
        string deleteText = string.Format("friend_SureDelete".GetLanguage(), panelname);
        LuaCavManager.PushCavNode(UIRootType.TipMessage, MessageArgsFactory.CreateNormalConfirmArg(deleteText,
            new UnityEngine.Events.UnityAction(()=> {
                Message_FriendNew.SendDeleteFriend(chcheId);
                LuaCavManager.PopCavNode(UIRootType.TipMessage, null);
            }), new UnityEngine.Events.UnityAction(() => {             
                LuaCavManager.PopCavNode(UIRootType.TipMessage, null);
            })));
    }
}
