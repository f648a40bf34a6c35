/*
 * Runs the player profile popup for the local player, a friend or a stranger. ImplentOnRender
 * opens the 3D popup camera, reads the screen parameter as a PlayerInfoType and fills the view
 * either from the local player data or from GameManager._Player.OtherWatchInfo. SetAv places a 3D
 * avatar by turning a 2D anchor into a world position with camera3d, so the camera must be opened
 * before any Set*Content call. Three toggles switch between the level, rabbit and rank panels, and
 * strangers get only the level panel. The bottom buttons log out through the publisher's SDK, add
 * a friend, or bind a social account.
 */
using System;
using System.Collections.Generic;
using System.IO;
using cn.sharesdk.unity3d;
using UnityEngine;
using UnityEngine.UI;

public class PlayerDetailView : UIScriptBase
{
    private enum PanelType
    {
        LevelDetail,
        Rabbit,
        Rank
    }

    /// <summary>
    /// These codes are compared with BpBridge.loginSubType; any value above LoginSubTypeUnbound
    /// means an account is already bound.
    /// </summary>
    private const int LoginSubTypeUnbound = 1;
    private const int LoginSubTypeWechat = 2;
    private const int LoginSubTypeQQ = 3;
    private const int LoginSubTypeWeibo = 4;

    /// <summary>
    /// These Euler angles are applied to the avatar after it is placed.
    /// </summary>
    [SerializeField]
    public Vector3 ModelQuaternion = new Vector3(350f, 132, 0);
    // ReSharper disable InconsistentNaming
    public Transform avPoint;
    public Transform rideAvPoint;

    public UIPlayerIconItem playerIcon;
    public SingleUIResponse playerIconResponse;
    public Text playerName;
    public Text playerSid;
    public Image nationFlag;
    public UIRabbitImageItem rabbitIcon;
    public CoreTreeIcon coreIcon;

    // 历史最好
    public Text cakeScoreBest;
    public Text perfectBest;
    public Text comboBest;

    // 多人排位
    public List<UIRabbitImageItem> rabbitIconList = new List<UIRabbitImageItem>();

    public MultiplayerDivisionItem NowDivisionItem;
    public MultiplayerDivisionItem NextDivisionItem;

    public Text MultiplayerMvpText;
    public Text MultiplayerComboText;
    public Text MultiplayerPerfectText;

    public UIToggleSelect levelDetailTog, rankTog, rabbitTog;
    public GameObject levelDetailPanel, rabbitDetailPanel, rankDetailPanel;


    public GameObject template;
    public RectTransform gridTrans;
    private List<GameObject> mList = new List<GameObject>();
    // ReSharper restore InconsistentNaming

    public SingleUIResponse closeBtn;
    /// <summary>
    /// This is set on every render and used by Point2dTo3d, so SetAv depends on ImplentOnRender
    /// having run first.
    /// </summary>
    private Camera camera3d;
    private PlayerInfoType _infoType;
    /// <summary>
    /// This holds the short id shown or hidden on the profile, and it is the id sent by the
    /// add-friend button.
    /// </summary>
    private string cacheCurSid;
    /// <summary>
    /// This is the model placed by the most recent SetAv; CloseOnRender hides it.
    /// </summary>
    private PlayerControllerSimple model3dCtrl;

    //s_sdk
    public GameObject sdkBottomLayout;

    public SingleUIResponse normalBottomBtn, sdkBottomBtn;
    public Text normalBottomBtnText, sdkBottomBtnText;

    public SingleUIResponse addFriendBtn;
    public SingleUIResponse btnWeibo, btnQQ, btnWechat;
    public Image markWeibo, markQQ, markWechat;
    //e_sdk

    protected override void Awake()
    {
        closeBtn.ResetEvent(delegate
        {
            LuaCavManager.PopCavNode(UIRootType.PlayerDetail);
        });
        Init();
        base.Awake();
    }

    protected override void ImplentOnRender()
    {
        // The popup back button is closed, and the popup 3D camera is opened and shown before any
        // content places a model.
        GameManager.PopWin.CloseBackBtn();
        camera3d = GameManager.HomelandWin.OpenUI3DCamera(UICamera3DType.PopUI);
        camera3d.Visible(true);

        base.ImplentOnRender();
        // The level tab is clicked before the content is filled, and ChangePanel below shows the
        // level panel again in every case.
        levelDetailTog.HandClick();

        // para is cast to int and then to PlayerInfoType; any value other than Self or Friend
        // falls through to SetOthContent.
        _infoType = (PlayerInfoType) (int) para;

        if (_infoType == PlayerInfoType.Self)
        {
            normalBottomBtnText.text = sdkBottomBtnText.text = "tip_logout".GetLanguage();
            SetSelfContent();
            BpBridge.getInstance().DlogUIEnterEvent("玩家信息", string.Empty);
        }
        else if (_infoType == PlayerInfoType.Friend)
        {
            SetFriendContent();
        }
        else
        {
            SetOthContent();
        }

        // A stranger sees only the level tab, because the rabbit and rank toggles are hidden.
        rabbitTog.Visible(_infoType != PlayerInfoType.Stranger);
        rankTog.Visible(_infoType != PlayerInfoType.Stranger);

        ChangePanel(PanelType.LevelDetail);
    }

    protected override void CloseOnRender()
    {
        camera3d.Visible(false);
        model3dCtrl.Visible(false);
        base.CloseOnRender();
        // The home scene is restored after the base close has run.
        MainScene.getInstance().EnterHomeScene4PlayerDetailView();
    }

    protected override void OnUpdata(int param = 0)
    {
        base.OnUpdata(param);

        // Only parameter 3 fills in the player's own profile again; other values only reach the
        // base update.
        if (param == 3)
            SetSelfContent();
    }

    /// <summary>
    /// The model comes from UI3dModelManager, has the core's nitro action started on it, and is
    /// placed at rideAvPoint for a ride core or at avPoint otherwise, converted to 3D with
    /// camera3d.
    /// </summary>
    private void SetAv(int avId, int coreId)
    {
        model3dCtrl = GetRabbitModel(avId);
        model3dCtrl.Visible(true);
        model3dCtrl.StartNitroAct(coreId);
        model3dCtrl.transform.localScale = Vector3.one;
        if (NitroCoreInfoController.Instance.IsRide(coreId))
        {
            model3dCtrl.transform.position = Point2dTo3d(rideAvPoint);
        }
        else
        {
            model3dCtrl.transform.position = Point2dTo3d(avPoint);
        }
        model3dCtrl.transform.eulerAngles = ModelQuaternion;
    }

    private void Init()
    {
        // The normal and SDK bottom buttons both call OnBtnQuitClick.
        normalBottomBtn.ResetEvent(OnBtnQuitClick);
        addFriendBtn.ResetEvent(() =>
        {
            Message_FriendNew.SendAddFriend(cacheCurSid);
        });

        sdkBottomBtn.ResetEvent(OnBtnQuitClick);
        btnWeibo.ResetEvent(OnBtnWeiboClick);
        btnQQ.ResetEvent(OnBtnQQClick);
        btnWechat.ResetEvent(OnBtnWechatClick);

        levelDetailTog.SetText("tip_level_info".GetLanguage());
        rabbitTog.SetText("tip_char_info".GetLanguage());
        rankTog.SetText("tip_gvg_info".GetLanguage());

        levelDetailTog.ResetClickEvent(() => ChangePanel(PanelType.LevelDetail));
        rabbitTog.ResetClickEvent(() => ChangePanel(PanelType.Rabbit));
        rankTog.ResetClickEvent(() => ChangePanel(PanelType.Rank));
    }

    /// <summary>
    /// All three panels are hidden first, so only the chosen one stays visible; a value outside the
    /// enum leaves all three hidden.
    /// </summary>
    private void ChangePanel(PanelType type)
    {
        levelDetailPanel.Visible(false);
        rabbitDetailPanel.Visible(false);
        rankDetailPanel.Visible(false);

        switch (type)
        {
            case PanelType.LevelDetail:
                levelDetailPanel.Visible(true);
                break;
            case PanelType.Rabbit:
                rabbitDetailPanel.Visible(true);
                break;
            case PanelType.Rank:
                rankDetailPanel.Visible(true);
                break;
        }
    }

    /// <summary>
    /// Fills the view from the local player. The SDK layout branch shows the bind buttons and marks
    /// the bound one, and moves the toggle bar to y 259; the normal layout uses y 229.
    /// </summary>
    public void SetSelfContent()
    {
        bool isSdk = false;
        if (isSdk)
        {
            // On the AppReview server the WeChat bind button is hidden.
            if (GameManager.serverType == ServerType.AppReview)
            {
                btnWechat.Visible(false);
                btnWeibo.Visible(true);
                btnQQ.Visible(true);
            }
            else
            {
                btnWechat.Visible(true);
                btnWeibo.Visible(true);
                btnQQ.Visible(true);
            }
            { 
                markWeibo.Visible(false);
                markQQ.Visible(false);
                markWechat.Visible(false);
                // Only the mark for the platform currently bound is shown; codes 1 or unknown show
                // none.
                var loginSubType = BpBridge.getInstance().loginSubType;
                if (loginSubType == LoginSubTypeWeibo)
                    markWeibo.Visible(true);
                else if (loginSubType == LoginSubTypeQQ)
                    markQQ.Visible(true);
                else if (loginSubType == LoginSubTypeWechat)
                    markWechat.Visible(true);
            }

            sdkBottomLayout.SetActive(true);
            normalBottomBtn.Visible(false);

            Transform bottom1 = levelDetailTog.transform.parent;
            Vector3 vec = bottom1.localPosition;
            bottom1.localPosition = new Vector3(vec.x, 259, 0);
        }
        else
        {
            sdkBottomLayout.SetActive(false);
            normalBottomBtn.Visible(true);

            Transform bottom1 = levelDetailTog.transform.parent;
            Vector3 vec = bottom1.localPosition;
            bottom1.localPosition = new Vector3(vec.x, 229, 0);
        }
        // A player cannot add themselves, so the add-friend button is hidden.
        addFriendBtn.Visible(false);


        playerName.text = GameManager._Player.PlayerName;
        playerSid.text = GameManager._Player.ShortUserId;
        cacheCurSid = GameManager._Player.ShortUserId;

        playerIcon.SetContent(GameManager._Player.PlayerIcon, GameManager._Player.PlayerId, 0);
        playerIconResponse.ResetEvent(OnPlayerIconClick);

        WWWImageManager.getInstance().DownloadFlag(nationFlag, GameManager._Player.NationCode);

        rabbitIcon.SetContent(GameManager._Player.GetOnRaceRabbitId(),
            GameManager._Player.GetOnRaceLv());

        // The worn core's info feeds both the core icon and SetAv's ride check.
        var coreInfo = NitroCoreInfoController.Instance.GetCoreInfo(NitroCoreInfoController.Instance.OnWearedCore);
        coreIcon.SetContent(coreInfo);

        SetAv(GameManager._Player.GetOnRaceAv(), coreInfo.Id);

        PlayerSelfRaceInfo info = GameManager._Player.GetRaceInfo();

        cakeScoreBest.text = info.endlessScoreBest.ToString();
        perfectBest.text = info.lvPerfectSum.ToString();
        comboBest.text = info.comboMax.ToString();

        // The Now item shows the current division and the Next item shows divisionBest.
        var nowDivisionData = ConfigDataModel.getInstance().GetDivisionData(info.gvgInfo.division);
        var nextDivisionData = ConfigDataModel.getInstance().GetDivisionData(info.gvgInfo.divisionBest);

        NowDivisionItem.Show(nowDivisionData);
        NextDivisionItem.Show(nextDivisionData);

        MultiplayerComboText.text = info.gvgInfo.gvgComboSum.ToString();
        MultiplayerMvpText.text = info.gvgInfo.gvgMvpSum.ToString();
        MultiplayerPerfectText.text = info.gvgInfo.gvgPerfectSum.ToString();

        SetRabbitList(GameManager._Player.GetRabbitLvInfoList());
    }

    /// <summary>
    /// Hides the logout controls, shows add-friend, and shows the secret text in place of the id
    /// while the real sid is cached for the add-friend request. Multiplayer stats and the rabbit
    /// list are not filled here.
    /// </summary>
    public void SetOthContent()
    {
        sdkBottomLayout.SetActive(false);
        normalBottomBtn.Visible(false);
        addFriendBtn.Visible(true);

        var info = GameManager._Player.OtherWatchInfo;

        playerName.text = info.playerName;
        playerSid.text = "friend_secret".GetLanguage();
        cacheCurSid = info.playerSid;

        playerIcon.SetContent(info.playerIcon, info.playerUid, 0);
        playerIconResponse.ResetEvent(OnPlayerIconClick);

        WWWImageManager.getInstance().DownloadFlag(nationFlag, info.nation);
        rabbitIcon.SetContent(info.rbtId, info.rbtLv);

        coreIcon.SetIcon(info.coreId, info.coreLv, info.coreStar);

        SetAv(info.avId, info.coreId);

        cakeScoreBest.text = info.baseInfo.endlessScoreBest.ToString();
        perfectBest.text = info.baseInfo.lvPerfectSum.ToString();
        comboBest.text = info.baseInfo.comboMax.ToString();

        Transform bottom1 = levelDetailTog.transform.parent;
        Vector3 vec = bottom1.localPosition;
        bottom1.localPosition = new Vector3(vec.x, 229, 0);
    }

    /// <summary>
    /// Builds on SetOthContent, then shows the cached sid, and adds the friend's multiplayer
    /// division, stats and rabbit list.
    /// </summary>
    public void SetFriendContent()
    {
        var info = GameManager._Player.OtherWatchInfo;

        SetOthContent();
        playerSid.text = cacheCurSid;

        var nowDivisionData = ConfigDataModel.getInstance().GetDivisionData(info.gvgInfo.division);
        var nextDivisionData = ConfigDataModel.getInstance().GetDivisionData(info.gvgInfo.divisionBest);

        NowDivisionItem.Show(nowDivisionData);
        NextDivisionItem.Show(nextDivisionData);

        MultiplayerComboText.text = info.gvgInfo.gvgComboSum.ToString();
        MultiplayerMvpText.text = info.gvgInfo.gvgMvpSum.ToString();
        MultiplayerPerfectText.text = info.gvgInfo.gvgPerfectSum.ToString();

        SetRabbitList(info.rabbitList);

        Transform bottom1 = levelDetailTog.transform.parent;
        Vector3 vec = bottom1.localPosition;
        bottom1.localPosition = new Vector3(vec.x, 229, 0);
    }

    /// <summary>
    /// The cloned rows are synced to the list size first, then their components are collected.
    /// Example: 3 rabbits gives 3 rows, and the index guard skips any rabbit with no matching
    /// component.
    /// </summary>
    public void SetRabbitList(List<SpawnBase> rabbitList)
    {
        uGUIPlayTool.SyncDynamicScrList(mList, template, gridTrans, rabbitList.Count);
        uGUIPlayTool.SyncComponentList(mList, rabbitIconList);

        for (int i = 0; i < rabbitList.Count; i++)
        {
            if (i < rabbitIconList.Count)
            {
                rabbitIconList[i].SetContent(rabbitList[i]);
            }
        }
    }

    private Vector3 Point2dTo3d(Transform point2d)
    {
        // The 2D point is converted using the homeland 2D camera and the popup's 3D camera.
        return BpUtil.Point2dTo3d(point2d, GameManager.HomelandWin.cmr2D, camera3d);
    }

    /// <summary>
    /// 获取兔子模型
    /// </summary>
    private PlayerControllerSimple GetRabbitModel(int avId)
    {
        return UI3dModelManager.GetInstance().GetPopUpAvatarOnly(avId);
    }


    /// <summary>
    /// 单击玩家头像
    /// </summary>
    public void OnPlayerIconClick()
    {
        // Only the local player's profile reacts. Every entry in the head picture folder is
        // deleted, then the icon is set again and the background's player icon is updated.
        if (_infoType != PlayerInfoType.Self) return;
        foreach (var file in Directory.GetFileSystemEntries(GlobalConstant.HEAD_PIC_FOLDER))
        {
            BpUtil.DeleteFile(file);
        }
        playerIcon.SetContent(GameManager._Player.PlayerIcon, GameManager._Player.PlayerId, 0);
        LuaCavManager.BG.UpdatePlayerIcon();
    }

    void OnBtnQuitClick()
    {
        // The logout is chosen per publisher; in every case the app quits afterwards.
        if(GameManager.publisher == Publisher.APPSTORE_BP)
        {
            // The auth platform stored in PlayerPrefs is read back as a ShareSDK PlatformType.
            PlatformType tp = (PlatformType)PlayerPrefs.GetInt(GlobalConstant.PLAY_PREF_AUTH_TYPE);
            ShareBP.getInstance().QuitAuth(tp);
        }
        else if(GameManager.publisher == Publisher.TMGP)
        {
            BpBridge.getInstance().LogoutYSDK();
        }
        else if (GameManager.publisher == Publisher.QuaveLor)
        {
            // The stored auth type key is removed and saved before the logout call.
            PlayerPrefs.DeleteKey(GlobalConstant.PLAY_PREF_DS_AUTH_TYPE);
            PlayerPrefs.Save();
            BpBridge.getInstance().LogoutDS();
        }
        GameManager.QuitApp();   
    }

    void OnBtnWeiboClick()
    {
        // If an account is already bound, a tip naming the bound platform is shown instead of
        // binding; otherwise BindDS is called with the Weibo code.
        if (BpBridge.getInstance().loginSubType > LoginSubTypeUnbound)
        {
            var s = string.Format("biding_tip_2".GetLanguage(), BpBridge.getInstance().GetLoginSubTypeName());
            LuaCavManager.PushCavNode(UIRootType.TipMessage, MessageArgsFactory.CreateErrorNorArg(s));
            return;
        }
        BpBridge.getInstance().BindDS(LoginSubTypeWeibo);
    }
    void OnBtnQQClick()
    {
        // Same check as the Weibo button; binding uses the QQ code.
        if (BpBridge.getInstance().loginSubType > LoginSubTypeUnbound)
        {
            var s = string.Format("biding_tip_2".GetLanguage(), BpBridge.getInstance().GetLoginSubTypeName());
            LuaCavManager.PushCavNode(UIRootType.TipMessage, MessageArgsFactory.CreateErrorNorArg(s));
            return;
        }
        BpBridge.getInstance().BindDS(LoginSubTypeQQ);
    }

    void OnBtnWechatClick()
    {
        // Same check as the Weibo button; binding uses the WeChat code.
        if (BpBridge.getInstance().loginSubType > LoginSubTypeUnbound)
        {
            var s = string.Format("biding_tip_2".GetLanguage(), BpBridge.getInstance().GetLoginSubTypeName());
            LuaCavManager.PushCavNode(UIRootType.TipMessage, MessageArgsFactory.CreateErrorNorArg(s));
            return;
        }
        BpBridge.getInstance().BindDS(LoginSubTypeWechat);
    }
}
