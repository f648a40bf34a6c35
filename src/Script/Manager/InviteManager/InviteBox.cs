/*
 * One reward chest in an invite row. Refresh binds it to a friend's box info: it sets the open
 * animation and sprite, adds a claim click when the box is earned, and adds a long-press reward
 * preview. RewardBox is the claim callback, and it marks the box as used and closes it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InviteBox : MonoBehaviour
{
    public Image BoxImg;//宝箱图片
    public SingleUIResponse BoxBtn;//宝箱btn
    public Text Condition;//领取条件
    public Sprite OpenSpr;//打开状态
    public Sprite CloseSpr;//关闭状态
    public Animator OpenAni;//打开宝箱动画

    /// <summary>
    /// Stays null until Refresh runs, and InviteFriendItem checks for that to find unfilled slots.
    /// </summary>
    public InviteBoxInfo _boxInfo;
    private string friendId;


    void Start()
    {
    }

    public void Refresh(InviteBoxInfo BoxInfo, string friendId)
    {
        _boxInfo = BoxInfo;
        // The chest animates open only when it is earned but not yet claimed.
        bool canOpen = (BoxInfo.Got && !BoxInfo.Used);
        AniOpen(canOpen);
        RefreshBoxImg();
        this.friendId = friendId;
        if (BoxInfo.Got)
        {
            BoxBtn.AddEvent(delegate
            {
                // The claim request carries the box, the friend id and RewardBox as the callback
                // to run when the claim completes.
                Message_InvitationFriend.SendMessageInvite(6301, new object[] {_boxInfo, this.friendId, new UnityEngine.Events.UnityAction(RewardBox)});
            } , EventTriggerType.PointerClick);
        }
        SetBtnEvent(_boxInfo.Rewards);
    }

    /// <summary>
    /// Holding for 0.1 seconds asks the invite model to show these rewards at the chest's position,
    /// and releasing hides the preview.
    /// </summary>
    public void SetBtnEvent(List<RewardLocalBase> list)
    {
        var model = GameManager._Player.GetInvite();
        BoxBtn.SetLongResponseEvt(.1f, () =>
        {
            model.ViewAction(InviteActType.RewardPreview, list, transform.position);
        }, () =>
        {
            model.ViewAction(InviteActType.RewardPreviewOver);
        });
    }
    public void RewardBox()
    {
        // The Used flag is changed on the shared box info, so the model's reward check sees the
        // claim.
        _boxInfo.Used = true;        
        RefreshBoxImg();
        AniOpen(false);
    }

    public void RefreshBoxImg()
    {
        if (_boxInfo == null)
        {
            return;
        }
        var used = _boxInfo.Used;
        // Used chests show the open sprite, all others the closed one. The size is reset to the
        // sprite's native size.
        BoxImg.overrideSprite =used? OpenSpr:CloseSpr;
        BoxImg.SetNativeSize();
    }
    public void AniOpen(bool open)
    {
        OpenAni.SetBool("Open", open);
    }
}
