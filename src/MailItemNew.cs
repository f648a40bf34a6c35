/*
 * Fills one row of the mail list from the mail MailManagerNew holds at the row's index, hiding the
 * row when there is none. Init runs three steps on the same info: ChangeLayer picks which widgets
 * show for the mail type, SetInfo fills text and either the sender icon or reward icons, and
 * SetBtnEvent binds agree, ignore and background clicks to the matching mail message. Init can run
 * again on the same row with another mail, so the steps set visibility and handlers rather than
 * assume a fresh row.
 */
using UnityEngine;
using UnityEngine.UI;

public class MailItemNew : UIItemsBase
{

    [SerializeField]
    public UIPlayerIconItem userIcon;//玩家图标
    [SerializeField]
    public GameObject systemIcon;
    [SerializeField]
    public Text title, content;
    [SerializeField]
    public ItemsGrid rewardsGrid;
    [SerializeField]
    public SingleUIResponse ignoreBtn,agreeBtn,gainBtn;
    [SerializeField]
    public Text ignoreBtnText, agreeBtnText;
    [SerializeField]
    public SingleUIResponse bgButton;
    [SerializeField]
    public Text timeLeft;
    //content 背景
    [SerializeField]
    public GameObject contentBg1,contentBg2; 
    [SerializeField]
    public BlueVipIcon blueVipIcon;
    [SerializeField]
    public GameObject normalBg,readBg;

    MailManagerNew mg
    {
        get
        {
            return SingletonBase<MailManagerNew>.getInstance();
        }
    }
    void Awake() {
        // Set once because it does not depend on the mail; the agree label varies per mail and is
        // set in ChangeLayer.
        this.ignoreBtnText.text = ExtensionFunction.GetLanguage("btn_ignore");
    }

    // 生成label	
	public override void Init(int index)
	{
        MailInfoBase info = mg.GetInfo(index);
        if (info == null)
        {
            this.Visible(false);
            return;
        }  
        ChangeLayer(info);
        SetInfo(info);
        SetBtnEvent(info);
        base.Init(index);
    }

    #region New
    //改变界面布局
    private void ChangeLayer(MailInfoBase info)
    {
        bool isSystem = info.MailType == MailListType.System;
        // Only system mails can use the read background; other types always show normalBg.
        bool isRead = isSystem && !info.IsNoRead();

        //头像框
        this.userIcon.Visible(!isSystem);
        this.systemIcon.Visible(isSystem);

        //忽略和同意按钮
        this.ignoreBtn.Visible(!isSystem);
        this.agreeBtn.Visible(!isSystem);

        this.timeLeft.Visible(isSystem);
        timeLeft.text = BpUtil.GetTimeLeft(info.SendTime.ToDateTime());

        normalBg.Visible(!isRead);
        readBg.Visible(isRead);

        this.agreeBtnText.text = info.GetAgreeBtnString();
        
        // Mail with rewards shows the reward grid in place of the content text and its two
        // backgrounds.
        this.content.Visible(!info.HasReward());
        this.contentBg1.Visible(!info.HasReward());
        this.contentBg2.Visible(!info.HasReward());
        this.rewardsGrid.Visible(info.HasReward());
    }
    //设置界面内容
    private void SetInfo(MailInfoBase info)
    {
        MailInfoBase cache = info;

        //标题； 图标；内容
        SetTitle(info.GetTitle());
        SetContent(info.GetContent());
        switch (info.MailType)
        {
            //入队申请
            case MailListType.Apply:
            //赠送心
            case MailListType.Gift:
            //解锁申请
            case MailListType.Unlock:
                userIcon.SetContent(info.GetUserInfo());

                // The lambda captures cache, so the click asks for the player info of the mail
                // this row was bound to.
                userIcon.iconResponse.ResetEvent(() =>
                {
                    Message_Player.SendPlayerInfoMessage(cache.GetUserInfo().uid);
                });
                break;
            //系统消息，没有图标和用户信息
            //物品奖励
            case MailListType.System:
                if (info.HasReward())
                {
                    this.rewardsGrid.CreateRwds(info.GetRewardList());
                }

                // System mails have no sender, so the icon's click is cleared in case the row
                // earlier showed a player mail.
                userIcon.iconResponse.ClearEvent();
                break;
        }
        SetBlueVipIcon(info.blueVipInfo);
    }
    //邮件按钮事件
    private void SetBtnEvent(MailInfoBase _info)
    {
        MailInfoBase cache = _info;
        // The background gets an empty action first, so for every type but System a background
        // click does nothing.
        bgButton.ResetEvent(() => { });
        switch (cache.MailType)
        {
            case MailListType.Apply:
                agreeBtn.ResetEvent(() =>
                {
                    Message_Mail.SendApplyMail(MailOpType.Agree, cache);
                });
                ignoreBtn.ResetEvent(() =>
                {
                    Message_Mail.SendApplyMail(MailOpType.Ignore, cache);
                });
                break;
            case MailListType.Unlock:
                agreeBtn.ResetEvent(() =>
                {
                    Message_Mail.SendUnlockMail(MailOpType.Agree, cache);
                });
                ignoreBtn.ResetEvent(() =>
                {
                    Message_Mail.SendUnlockMail(MailOpType.Ignore, cache);
                });
                break;
            case MailListType.Gift:
                agreeBtn.ResetEvent(() =>
                {
                    Message_Mail.SendGiftMail(MailOpType.Agree, cache);
                });
                ignoreBtn.ResetEvent(() =>
                {
                    Message_Mail.SendGiftMail(MailOpType.Ignore, cache);
                });
                break;
            // Agree and ignore are not rebound here because ChangeLayer hides them for system
            // mail; a background click opens the detail popup with this mail instead.
            case MailListType.System:
                bgButton.ResetEvent(() =>
                {
                    LuaCavManager.PushCavNode(UIRootType.PopMailDetail, cache);
                });
                break;
        }

    }
    //填内容
    private void SetTitle(string text) {
        title.text = text;
    }
    private void SetContent(string text) {
        content.text = text;
    }

    public void SetBlueVipIcon(QQBlueVipInfo info) {
        // The icon is filled only for the publisher checked here and only when the field is
        // assigned.
        if (GameManager.publisher == Publisher.QQClient)
        {
            if (blueVipIcon)
            {
                blueVipIcon.SetContent(info);
            }
        }
    }

    #endregion
}
