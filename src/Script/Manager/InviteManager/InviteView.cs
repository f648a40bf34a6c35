/*
 * Main invite window. It binds itself as the invite model's event handler, builds a row per
 * invited friend, and falls back to three placeholder rows when there are none. The QQ client
 * opens an invite process, and other publishers share a text to WeChat. Model events open the
 * repay panel, update the layout after repaying, and show or hide reward previews. On close, the
 * model's pending-reward flag is recalculated.
 */
using System.Collections.Generic;
using cn.sharesdk.unity3d;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class InviteView : UIScriptBase
{
    private InviteModel model;
    public InviteRepay RepayPanel;
    public RewardPreview RewardShow;

    public GameObject ItemPrefab; //好友prefeb

    public SingleUIResponse DetailBtn; //详情按钮

    public SingleUIResponse InviteBtn;
    public SingleUIResponse RepayBtn;
    public Text inviteBtnText;
    public Text repayBtnText;

    public Button BlackBtn;
    public GameObject DetailPanel; //详情面板
    public Text DetailContent; //详情内容

    public Transform TipPos;

    public GrahpicAniSettle PanelTween;
    public GameObject Gride;
    
    private List<InviteFriendItem> items = new List<InviteFriendItem>();

    private void Awake()
    {
        // Registering here routes every model ViewAction call to this view.
        model = GameManager._Player.GetInvite();
        model._ModelViewAction = ViewAction;

        if (GameManager.publisher == Publisher.QQClient)
        {
            inviteBtnText.text = ExtensionFunction.GetLanguage("invite_qq_friend");
        }
        else
        {
            inviteBtnText.text = ExtensionFunction.GetLanguage("wechat_invite");
        }

        repayBtnText.text = ExtensionFunction.GetLanguage("binding_friend");

        base.Awake();
    }

    void Start()
    {
        // The slide offset of 800 is the same value used for the open and close tweens below.
        PanelTween.ReadyToOpenTween(800);
        NoAni = true;
        InitBtn();
        InitText();
    }

    protected override void ImplentOnRender()
    {
        DetailPanel.SetActive(false);
        RewardShow.Visible(false);        
        PanelTween.OpenPanelPos(800);
        Gride.Visible();
        base.ImplentOnRender();
    }

    protected override void CloseOnRender()
    {
        Gride.Visible(false);
        // On close, HasBox is recomputed so it reflects any boxes claimed while the window was
        // open.
        model.CheckHasReward();
        base.CloseOnRender();
    }

    /// <summary>
    /// Runs when invite data arrives. It syncs the rows to the friend list, then adds placeholders
    /// only if that list is empty.
    /// </summary>
    private void Init()
    {
        uGUIPlayTool.SyncDynamicScrList(items, model.InviteFriendInfos, ItemPrefab, null);
        Create(3);
    }

    private void InitBtn()
    {
        RepayBtn.AddEvent(delegate
        {
            // Message 6304 is sent with no arguments. Its reply is expected to come back as a
            // GetRepay event with the rewards.
            Message_InvitationFriend.SendMessageInvite(6304, new object[] { });
        }, EventTriggerType.PointerClick);

        InviteBtn.AddEvent(delegate
        {
            if (GameManager.publisher == Publisher.QQClient)
            {
                new OpenProcess("invite");
            }
            else
            {
               // The share text is the "tip_share_invite_1" format filled with the player's short
               // user id.
               string inviteText = string.Format(GetLangConstant("tip_share_invite_1"), GameManager._Player.ShortUserId);
               ShareBP.getInstance().ShareText(PlatformType.WeChat, inviteText);
            }
        }, EventTriggerType.PointerClick);


        // The details panel stays visible only while the button is held.
        DetailBtn.SetLongResponseEvt(0.1f, () =>
        {
            DetailPanel.Visible();
        }, () =>
        {
            DetailPanel.Visible(false);
        });


        BlackBtn.onClick.AddListener(delegate
        {
            PanelTween.ClosePanelPos(800);
        });

        InitBtnPos(model.IsRepay);
    }

    /// <summary>
    /// Does nothing when the player's invite model has any friends. Otherwise it reuses existing
    /// rows up to count and creates the rest from the prefab, under the prefab's own parent, as
    /// placeholders.
    /// </summary>
    private void Create(int count)
    {
        if (GameManager._Player.GetInvite().InviteFriendInfos.Count > 0)
        {
            return;
        }

        for (int i = 0; i < count; i++)
        {
            if (i < items.Count)
            {
                items[i].Visible();
            }
            else
            {
                GameObject obj = uGUIPlayTool.AddChild(ItemPrefab, ItemPrefab.transform.parent);
                if (obj)
                {
                    obj.SetActive(true);
                    InviteFriendItem item = obj.GetComponent<InviteFriendItem>();                    
                    item.NoPlayer();
                    item.SetBtnDefultEvent();
                    items.Add(item);
                }
            }
        }
    }

    private void InitBtnPos(bool isRepay)
    {
        // Once the player has repaid, the repay button is hidden and the invite button moves to
        // the centre.
        RepayBtn.Visible(!isRepay);

        if (isRepay)
        {
            InviteBtn.transform.localPosition = Vector3.zero;
        }
    }

    private void InitText()
    {
        string text = string.Empty;
        // Joins rule texts 1 to 5. On QQ each rule uses the "tip_qq_rule_" key when it exists and
        // otherwise falls back to the common "tip_invite_rule_" key.
        for (int i = 1; i <= 5; i++)
        {
            string key = "tip_invite_rule_" + i;

            if (GameManager.publisher == Publisher.QQClient)
            {
                string qqKey = "tip_qq_rule_" + i;
                if (SingletonBase<ConfigDataModel>.getInstance().CheckExsistLanguageById(qqKey))
                {
                    text += GetLangConstant(qqKey);
                }
                else
                {
                    text += GetLangConstant(key);
                }
            }
            else
            {
                text += GetLangConstant(key);
            }

        }
        text = BpUtil.ReplaceRichText(text);
        DetailContent.text = text.ReplaceNewLine();
    }

    public void ViewAction(InviteActType type, params object[] objs)
    {
        switch (type)
        {
            case InviteActType.GetInvite:
                Init();
                break;
            case InviteActType.GetRepay:
                RepayPanel.Visible();
                // GetRepay expects the reward list as its first argument.
                RepayPanel.Init(objs[0] as List<RewardLocalBase>);
                break;
            case InviteActType.RepayOk:
                InitBtnPos(model.IsRepay);
                RepayPanel.Visible(false);
                break;
            case InviteActType.RewardPreview:
                // RewardPreview expects the reward list and a Vector3 position, in that order, as
                // sent by InviteBox.SetBtnEvent.
                var rewards = objs[0] as List<RewardLocalBase>;
                Vector3 pos = (Vector3)objs[1];
                RewardShow.Visible();
                RewardShow.ShowReward(rewards, pos);
                break;
            case InviteActType.RewardPreviewOver:
                RewardShow.Visible(false);
                break;
            default:
                break;
        }
    }
}
