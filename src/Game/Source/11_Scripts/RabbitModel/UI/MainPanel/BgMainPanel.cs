// The home screen's main panel (BackgroundView's module for a player past
// the rookie guide): the player's icon and name, the free diamond and free stamina ad buttons, the forum mark, the
// flying home boss and the home buttons with their red points.
using UnityEngine;
using UnityEngine.Events;

public class BgMainPanel : UIScriptModule
{
    public UIPlayerIconItem playerIcon;
    public GameObject bigDiamond;               // GameHomeland.OnHomeFreeDiamondEnter, ADType.HomeDiamond
    public GameObject freeAp;                   // GameHomeland.OnHomeFreeApEnter, ADType.HomeAp
    public GameObject newForum;
    public GameObject homeBossAni;
    public SystemOpenEventType[] redPointSystems;
    public GameObject[] redPoints;              // one per entry of redPointSystems
    public SingleUIResponse btnMail;            // the mailbox, as the 3D home's btn_home_mail (MainScene.OnHomeObjClick)

    // The home buttons (their click events in Unity's prefab): each opens its area through GameHomeland.
    public SingleUIResponse btnRabbit, btnCore, btnTreasure, btnRank, btnPvp, btnFriend, activityBtn, welfareBtn, btnMall,
        btnFirstRecharge, weekCardBtn, btnInvite, btnInvtCode, btnQQCheckIn, btnQQGift, btnSetKey,
        btnAddPoint, btnSurvey, btnForum, btnConfig, btnEnergy, btnCustomerService, btnChangeName;
    public SingleUIResponse btnCake;            // the cake contest (Message_Cake: GetCakeInfo, then CakeView)

    protected override void Awake()
    {
        base.Awake();
        On(btnMail, () => GameHomeland.Ghl.OnMailEnter());
        On(btnRabbit, () => GameHomeland.Ghl.OnRabbitEnter());
        On(btnCore, () => GameHomeland.Ghl.OnCoreEnter());
        On(btnTreasure, () => GameHomeland.Ghl.OnTreasureMainEnter());
        On(btnRank, () => GameHomeland.Ghl.OnRankEnter());
        On(btnPvp, () => GameHomeland.Ghl.OnPvpEnter());
        On(btnFriend, () => GameHomeland.Ghl.OnFriendEnter());
        On(activityBtn, () => GameHomeland.Ghl.OnActivityEnter());
        On(welfareBtn, () => GameHomeland.Ghl.OnWelfareEnter());
        On(btnMall, () => GameHomeland.Ghl.OnMallEnter());
        On(btnFirstRecharge, () => GameHomeland.Ghl.OnFirstRecharge());
        On(weekCardBtn, () => GameHomeland.Ghl.OnHomeWeekCard());
        On(btnInvite, () => GameHomeland.Ghl.OnInviteEnter());
        On(btnInvtCode, () => GameHomeland.Ghl.OnInvtCodeEnter());
        On(btnQQCheckIn, () => GameHomeland.Ghl.OnQQCheckInEnter());
        On(btnQQGift, () => GameHomeland.Ghl.OnQQGiftEnter());
        On(btnSetKey, () => GameHomeland.Ghl.OnSetKeyEnter());
        On(btnAddPoint, () => GameHomeland.Ghl.OnAddPoint());
        On(btnSurvey, () => GameHomeland.Ghl.OnSurveyEnter());
        On(btnForum, () => GameHomeland.Ghl.OnForumEnter());
        On(btnConfig, () => GameHomeland.Ghl.OnConfigEnter());
        On(btnEnergy, () => GameHomeland.Ghl.OnEnergyEnter());
        On(btnCustomerService, () => GameHomeland.Ghl.OnCustomerService());
        On(btnChangeName, () => LuaCavManager.BG.ChangeName());
        // The cake contest is opened with the League match type.
        On(btnCake, () => Message_Cake.TrySend(RaceMatchType.League));
        // bigDiamond and freeAp are plain GameObjects, so their response is fetched with Get.
        SingleUIResponse.Get(bigDiamond).AddEvent(() => GameHomeland.Ghl.OnHomeFreeDiamondEnter(), UIEventType.Click);
        SingleUIResponse.Get(freeAp).AddEvent(() => GameHomeland.Ghl.OnHomeFreeApEnter(), UIEventType.Click);
    }

    /// <summary>
    /// Every button is bound on Click; a button left unassigned in the prefab throws here during
    /// Awake.
    /// </summary>
    static void On(SingleUIResponse btn, UnityAction action)
    {
        btn.AddEvent(action, UIEventType.Click);
    }

    public override void OnImplent(UIScriptBase script)
    {
        base.OnImplent(script);
        playerIcon.FirstInit();                 // the icon and the name; a click on the icon opens the profile
        // Each ad button shows only if its ad is ready when the panel opens; HideBigDiamond and
        // HideFreeAp hide it later.
        CheckFreeDiamond();
        CheckFreeAp();
        RefreshBgRedPoint();
        InitQQButtons();
    }

    void InitQQButtons()
    {
        // The QQ buttons show only for the QQ publisher.
        bool qq = GameManager.publisher == Publisher.QQClient;
        btnQQCheckIn.Visible(qq);
        btnQQGift.Visible(qq);
        btnSetKey.Visible(qq);
        // Rebound on every OnImplent, although Awake already bound the same actions through On.
        btnQQCheckIn.ResetEvent(GameHomeland.Ghl.OnQQCheckInEnter);
        btnQQGift.ResetEvent(GameHomeland.Ghl.OnQQGiftEnter);
        btnSetKey.ResetEvent(GameHomeland.Ghl.OnSetKeyEnter);
    }

    public void UpdatePlayerName()
    {
        playerIcon.UpdatePlayerName();
    }

    public void UpdatePlayerIcon()
    {
        playerIcon.UpdatePlayerIcon();
    }

    public void CheckFreeDiamond()
    {
        bigDiamond.Visible(BpBridge.getInstance().isAdReady((int)ADType.HomeDiamond));
    }

    public void CheckFreeAp()
    {
        freeAp.Visible(BpBridge.getInstance().isAdReady((int)ADType.HomeAp));
    }

    public void HideBigDiamond()
    {
        bigDiamond.Visible(false);
    }

    public void HideFreeAp()
    {
        freeAp.Visible(false);
    }

    public void ShowNewForum()
    {
        newForum.Visible(true);
    }

    public void CloseHomeBossAni()
    {
        homeBossAni.Visible(false);
    }

    public void RefreshBgRedPoint()
    {
        // Stops at the shorter array, so a red point or system with no partner is skipped instead
        // of throwing.
        for (int i = 0; i < redPoints.Length && i < redPointSystems.Length; i++)
            redPoints[i].Visible(NewStatusManager.GetMainIconNewStatus((int)redPointSystems[i]));
    }

    // The home buttons come back when the home camera returns to the centre; with the animation when it was away.
    public void ShowHomeBtnAnim(bool flag)
    {
        // true plays the button effect; false sets the buttons straight to their normal state.
        if (flag)
            ShowButtonEffect(0f);
        else
            SetButtonToNormal();
    }
}
