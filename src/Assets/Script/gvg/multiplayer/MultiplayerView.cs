/*
 * Drives the multiplayer main screen. Awake wires the buttons once. Each time the screen is shown,
 * ImplentOnRender either forwards to the match result stage or fills in the season, division,
 * track and reward panel from the shared UIMultiplayerManager, then asks for the friend race-point
 * ranking. OnUpdata fills the panel again and builds up to four ranking slots from the friend rank
 * info held on the player. CloseOnRender undoes the stage effects, the guide events and the
 * top-bar changes made while the screen was shown.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

/// <summary>
/// 多人游戏界面
/// </summary>
public class MultiplayerView : UIScriptBase
{
    public GameObject mainPanel;
    public Text seasonTitle;
    public SingleUIResponse ruleBtn;

    public Text contentTitle;
    public Text content;

    public uGUICommonIcon[] rewardArr;

    public MultiplayerDivisionItem divisionItem;
    public Text integral;
    public SingleUIResponse integralRuleBtn;

    public SingleUIResponse recordBtn;
    public GameObject recordRedPoing;

    public Text mapName;
    public Image mapImage;

    public SingleUIResponse teamBtn;
    public Image teamBtnImg;
    public Text grayTeamBtnText;
    public Text teamBtnText;
    public GameObject grayTeamBtn;
    public SingleUIResponse startBtn;
    public GameObject starPrefab;
    
    public GameObject[] playerContents = new GameObject[4];
    public GameObject[] playerRankIcons = new GameObject[4];
    public UIPlayerIconItem[] playerIcons = new UIPlayerIconItem[4];
    public Image[] npcIcons = new Image[4];
    public Text[] playerNameTxt = new Text[4];
    public Text[] playerPointTxt = new Text[4];

    public TabsRuleView rulePanel;
    public SingleUIResponse ruleClose1;
    public SingleUIResponse ruleClose2;

    public SingleUIResponse RankViewBtn;
    public GameObject btnEfx;

    /// <summary>
    /// Each read fetches the manager singleton again, so every method sees the current shared
    /// multiplayer state.
    /// </summary>
    private UIMultiplayerManager mg
    {
        get { return UIMultiplayerManager.getInstance(); }
    }

    protected override void Awake()
    {
        // While the guide is running, the team button does nothing; ImplentOnRender also grays it
        // out for the same state.
        teamBtn.ResetEvent(delegate
        {
            if(!mg.IsGuideState())
                Message_Multiplayer.SendFriendInfo();
        }, EventTriggerType.PointerClick);

        recordBtn.ResetEvent(Message_Multiplayer.RecordList, EventTriggerType.PointerClick);
        // Rules open on tab 0 with the top bar's back button hidden; both close buttons below show
        // it again.
        ruleBtn.ResetEvent(delegate
        {
            rulePanel.ShowPanel(0);
            LuaCavManager.TopBar.HideBtnBack();
        }, EventTriggerType.PointerClick);

        ruleClose1.ResetEvent(delegate
        {
            LuaCavManager.TopBar.ShowBtnBack();
            rulePanel.Visible(false);
        }, EventTriggerType.PointerClick);

        ruleClose2.ResetEvent(delegate
        {
            LuaCavManager.TopBar.ShowBtnBack();
            rulePanel.Visible(false);
        }, EventTriggerType.PointerClick);

        // This opens tab 2 without hiding the back button; closing it through either close button
        // still calls ShowBtnBack.
        integralRuleBtn.ResetEvent(delegate
        {
            rulePanel.ShowPanel(2);
        }, EventTriggerType.PointerClick);

        startBtn.ResetEvent(delegate() { Message_Multiplayer.SendSingleMatch(); }, EventTriggerType.PointerClick);

        grayTeamBtnText.text = ExtensionFunction.GetLanguage("gvg_ui_03");

        base.Awake();
    }

    protected override void ImplentOnRender()
    {
        MainScene.getInstance().home3D.RestGvgStageEfx();

        // These three lines follow the same guide flag: gray material, the gray overlay shown and
        // the normal label hidden.
        teamBtnImg.material = GameAssetManager.getInstance().GetGrayMat(mg.IsGuideState());
        grayTeamBtn.Visible(mg.IsGuideState());
        teamBtnText.Visible(!mg.IsGuideState());
        MainScene.getInstance().ChangeToRight(true);
        rulePanel.Visible(false);
        base.ImplentOnRender();
        // 是否是匹配返回的界面  否则就加载玩家信息
        var para = GetPara();

        // Because of this branch, returning from a match skips InitMain, the rank-up check and the
        // socket shutdown.
        if (para != null)
            LuaCavManager.PushCavNode(UIRootType.MultiplayerStage, MultiplayerStageType.Result);
        else
        {
            UI3dModelManager.GetInstance().InactiveRepeatedRbtAV();
            ShowRankUp();
            InitMain();
            // The dispatcher is stopped first, and then the socket client is closed.
            SocketDispatcher.getInstance().StopDispatch();
            SingletonBase<SocketClient>.getInstance().Close();
            GuideEventSender.SendCanvasOpenEvt(UIRootType.MultiplayerMain);
        }

        // The handler is bound again on every render: it refreshes the player's rank info, then
        // asks for entries 0 to 99 of the endless race-point ranking for the Rank screen.
        RankViewBtn.ResetEvent(delegate
        {
            GameManager._Player.RefreshRankInfo();
            Message_Rank.SendRankMessage(0, 99, RankMode.RacePoint, RankType.Endless, true, UIRootType.Rank);
        }, EventTriggerType.PointerClick);

        // This asks for the same RacePoint/Friend ranking that InitRankView reads from the player.
        Message_Rank.SendRankMessage(0, 99, RankMode.RacePoint, RankType.Friend, false, UIRootType.MultiplayerMain);

        btnEfx.Visible(!RookieGuideManager.Instance.IsInGuideState); 
    }

    protected override void OnUpdata(int param = 0)
    {
        InitMain();
        InitRankView();
        base.OnUpdata(param);
    }

    protected override void CloseOnRender()
    {
        MainScene.getInstance().home3D.RestGvgStageEfx();
        UI3dModelManager.GetInstance().InactiveRepeatedRbtAV();
        rulePanel.Visible(false);
        // The button stays hidden until InitRankView finds friend rank info.
        RankViewBtn.Visible(false);
        GuideEventSender.SendCanvasCloseEvt(UIRootType.MultiplayerMain);
        LuaCavManager.TopBar.ResetBtnBackAction();
        btnEfx.Visible(false);
        base.CloseOnRender();
    }

    private void InitMain()
    {
        var divisionData = mg.division;
        var _divisionData = divisionData.GetData();
        var seasonData = mg.GetSeason();
        var trackData = mg.GetTrack();

        recordRedPoing.Visible(mg.hasReward);
        divisionItem.Show(_divisionData);
        integral.text = divisionData.integral.ToString();
        seasonTitle.text = seasonData.seasonName.GetLanguage();
        contentTitle.text = mg.GetSeasonDuration();
        content.text = seasonData.seasonDesc.GetLanguage();
        // Slot 0 shows the division-up reward and slot 1 the season-end reward, so rewardArr needs
        // at least two entries.
        rewardArr[0].ShowIcon(ResourceManager.PackRewardBasePara(new RewardItem(seasonData.upDanIdUiReward)));
        rewardArr[1].ShowIcon(ResourceManager.PackRewardBasePara(new RewardItem(seasonData.seasonEndUiReward)));
        mapName.text = trackData.trackName.GetLanguage();
        uGUIPlayTool.LoadTextruePrefab(trackData.raceUiIco, mapImage, true);

    }

    /// <summary>
    /// This fills at most playerIcons.Length slots. Example: with 2 ranked friends and haveMe
    /// false, slots 0–1 get the friends, slot 2 gets the local player with 0 points, and slot 3 is
    /// hidden.
    /// </summary>
    private void InitRankView()
    {
        var rankInfo = GameManager._Player.GetPlayerRankInfo(RankMode.RacePoint, RankType.Friend);
        if (rankInfo == null)
        {
            RankViewBtn.Visible(false);
            return;
        }
        RankViewBtn.Visible(true);
        // cnt is the smaller of the list size and the slot count, e.g. 6 entries with 4 icons
        // gives 4.
        int cnt = rankInfo.rankList.Count >= playerIcons.Length ? playerIcons.Length : rankInfo.rankList.Count;
        for (int i = 0; i < cnt; i++)
        {
            var info = rankInfo.rankList[i];
            if (info != null)
            {
                playerIcons[i].SetContent(info.userIcon, info.userId, info.vipId, Message_Player.SendPlayerInfoMessage);

                // An NPC (isNpc == 1) stores a word id in userName, which is resolved through
                // GetBpWordById.
                if (info.isNpc != 1)
                {
                    // The player's own entry shows the local name, not the name from the server.
                    if (info.userId == GameManager._Player.PlayerId)
                        playerNameTxt[i].text = GameManager._Player.PlayerName;
                    else
                        playerNameTxt[i].text = info.userName;
                }
                else
                {
                    playerNameTxt[i].text = ConfigDataModel.getInstance().GetBpWordById(info.userName);
                }
                playerPointTxt[i].text = info.integial.ToString();

                playerRankIcons[i].Visible(true);
                npcIcons[i].ToggleVisible(info.isNpc == 1);
            }
        }

        // An empty list still shows the local player in slot 0, with 0 points and no rank icon.
        if (cnt == 0)
        {
            playerIcons[0].SetContent(GameManager._Player.PlayerIcon, GameManager._Player.PlayerId, GameManager._Player.GetVip.VipShipId, null);
            playerNameTxt[0].text = GameManager._Player.PlayerName;
            playerPointTxt[0].text = "0";
            playerRankIcons[0].Visible(false);
            npcIcons[0].ToggleVisible(false);
            ++cnt;
        }
        else if(cnt<playerIcons.Length&&!rankInfo.haveMe)
        {
            playerIcons[cnt].SetContent(GameManager._Player.PlayerIcon, GameManager._Player.PlayerId, GameManager._Player.GetVip.VipShipId, null);
            playerNameTxt[cnt].text = GameManager._Player.PlayerName;
            playerPointTxt[cnt].text = "0";
            playerRankIcons[cnt].Visible(false);
            npcIcons[cnt].ToggleVisible(false);
            ++cnt;
        }

        for (int i = 0; i < playerContents.Length; i++)
        {
            // Slots past cnt are hidden, so stale entries from an earlier render don't show.
            playerContents[i].Visible(i < cnt);
        }
    }

    //显示排位升级特效窗口

    public void ShowRankUp()
{
    // The rank-up window is pushed only when the manager reports a pending effect.
    if (mg.HasEfx())
    {
        LuaCavManager.PushCavNode(UIRootType.MultiplayerRankUp,MultiplayerRankUpType.Main);
    }
}
}
