/*
 * Central MonoBehaviour singleton that holds the game state, channel and server settings, feature
 * switches and shared windows. Awake builds the command table, player, timer, graphics, screen
 * scale and EventSystem, then loads the base windows. A scene change goes through the loading
 * scene: ChangeScene records targetState and sets CurrState to Game_Loading. CheckSceneLoaded, run
 * each frame from Update, then waits first for the loading scene and next for the target scene
 * before FinishChangeScene commits the new state. Update also sends the HTTP heartbeat while
 * online, ticks timed resources and stamina, and runs the rookie guide in the homeland.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using NitroGameEngine.Util.Timer;

/// <summary>
/// 游戏总管理：游戏状态与切场景、基础窗口、玩家数据、服务器设置和功能开关
/// 第一次getInstance()时初始化协议表、玩家、计时器、画质和基础窗口
/// </summary>
public class GameManager : SingletonBase<GameManager>
{
    //加载场景
    private const string LOADING_SCENE = "GameLoading";
    //HTTP心跳间隔（秒）：这么久没有请求就发一次心跳
    private const float HEART_HTTP_INTERVAL = 60f;

    #region 游戏状态

    /// <summary>
    /// Holds Game_Loading from ChangeScene until the commit. CheckSceneLoaded does its work only in
    /// that state.
    /// </summary>
    public static GameStateType CurrState { get; private set; }
    //切场景的目标状态，到达后由FinishChangeScene提交
    private static GameStateType targetState = GameStateType.Game_Login;
    //当前场景即将结束（正在切场景或等待延时切场景）
    public static bool IsSceneDone = false;
    //切场景时是否已进入加载场景
    private static bool isLoadingSceneUp = false;

    #endregion

    #region 渠道、服务器

    public static Publisher publisher;
    public static int publisherLua;
    public static LoginSubType loginSubType;
    public static bool isIOS = false;
    public static bool isSkipGuide = false;
    public static bool haveForum = true;
    public static bool isYSDK = false;
    public static bool isCheat = false;

    public static int patchRandom;
    public static string updateURL = string.Empty;
    public static ServerType serverType;
    public static int serverTypeLua;

    public static string encKey = string.Empty;
    public static string encIV = string.Empty;

    public static string SERVER_PVP_IP;
    public static int SERVER_PVP_TCP_PORT;
    public static int SERVER_PVP_UDP_PORT;

    /// <summary>
    /// Gates the heartbeat and the pause, resume and quit reports. Only SetOnLineState changes it.
    /// </summary>
    private static bool isOnLine = false;

    #endregion

    #region 登录、主城

    public static bool FlagFirstLogin = false;
    public static bool FirstLoginToday = false;
    public static bool FlagShowFirstPopWin = false;
    public static float startLoadTime = 0f;
    public static string languageShortName = "chs";

    public static bool isOpenTargetUI = false;
    public static UIRootType targetUI = UIRootType.None;
    public static bool HaveWndLinkState = false;
    public static bool touchValid = false;
    public static bool hasSerializeRaceInfo = false;
    public static List<Vector2> backToBgList = new List<Vector2>();
    public static int festivalId = 0;
    public static float camScaleHeight = 1f;

    public static bool isAvClick = false;
    public static bool isfirstClickRabbit = false;
    public static bool isfirstClickCore = false;
    public static bool isCoreRightLeft = false;

    #endregion

    #region 功能开关（SpecialMenuItem下发）

    public static bool openWechatLogin = false;
    public static bool openWeekCard = false;
    public static bool openMonthCard = false;
    public static bool openPermentCard = false;
    public static bool openRank = false;
    public static bool openSurvey = false;
    public static bool openPack1 = false;
    public static bool openPack2 = false;
    public static bool openForum = false;
    public static bool openCoupon = false;
    public static bool openShare = false;
    public static int homeCardType = 0;
    public static bool OneClickUpgradePop = false;
    public static bool openRecommendBuyPop = false;
    public static bool packageBuyBtnState = false;
    public static bool isRefreshStoreView = false;

    #endregion

    #region 全局对象

    public static PlayerManager _Player;
    public static GameTimer _Timer;
    public static GraphicSetting graphicSetting;
    public static EventSystem CurrEvent;

    public static UIDynamicMsgExcute DynamicWin;
    public static UIPopBase PopWin;
    public static UIAidBase AidWin;
    public static UIGuideBase GuideWin;
    public static UIHomelandBase HomelandWin;

    #endregion

    #region 实例数据

    public float lastHttpTime;
    public float lastSocketTime;
    public StorePageType currentStorePageType;
    public int tmpChoosenCoreId;
    public int PackageId;
    public bool RemovePackage = false;

    //再来一局
    public ByteMessage lastRaceBm;
    public int lastRaceLevelId;
    public RaceType lastRaceType;
    public int newRaceId;
    public RacePlayerInfo restartYourRacePlayerInfo;

    /// <summary>
    /// Non-null only while a 3v3 change is pending, so CancelChangeGvgScene can tell whether there
    /// is one to stop.
    /// </summary>
    private Coroutine gvgSceneCor;

    #endregion

    //初始化
    void Awake()
    {
        //协议号 => 消息名，没有它服务器返回全部丢弃
        CmdMessage.init();

        // The static objects outlive scene loads and are only created when absent, but
        // graphicSetting.Init runs on every Awake.
        if (_Player == null)
            _Player = new PlayerManager();
        if (_Timer == null)
            _Timer = new GameTimer();
        if (graphicSetting == null)
            graphicSetting = new GraphicSetting();
        graphicSetting.Init();

        //宽高比小于设计比例时相机上下留黑边
        float screenProp = (float)Screen.width / Screen.height;
        float designProp = (float)GlobalConstant.DESIGN_WIDTH / GlobalConstant.DESIGN_HEIGHT;
        // Example: with a design ratio of 1.5 and a screen ratio of 1.2 the factor is 0.8. Any
        // screen as wide as the design or wider gives 1.
        camScaleHeight = Mathf.Min(1f, screenProp / designProp);

        // Starting the clocks at Awake means the first heartbeat waits a full interval.
        lastHttpTime = Time.time;
        lastSocketTime = Time.time;

        // Unity's bool test is also false for a destroyed object. The EventSystem survives scene
        // loads, so it is normally created once.
        if (!CurrEvent)
        {
            GameObject evtGo = new GameObject("EventSystem");
            DontDestroyOnLoad(evtGo);
            CurrEvent = evtGo.AddComponent<EventSystem>();
        }

        LoadBaseWin();
    }

    void Update()
    {
        CheckSceneLoaded();

        // Because post refreshes lastHttpTime, any other HTTP request also pushes the next
        // heartbeat back. Example: a request at 30 s delays the heartbeat until after 90 s.
        if (isOnLine && Time.time - lastHttpTime > HEART_HTTP_INTERVAL)
        {
            SendHeartHttp();
        }

        if (_Player != null)
        {
            //限时形象倒计时
            _Player.UpdateResData();
            //体力恢复
            StaminaInfo stamina = _Player.GetStamina();
            // The Lua stamina view is refreshed only on frames where Tick returns true.
            if (stamina.Tick())
            {
                LuaCavManager.RefreshStamina(stamina, false);
            }
        }

        if (CurrState == GameStateType.Game_Homeland)
        {
            RookieGuideManager.Instance.Excute();
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // Pause and resume are reported with the current state, and only after
        // SetOnLineState(true).
        if (!isOnLine)
            return;
        if (pauseStatus)
            Message_Game.SendAppPause(CurrState);
        else
            Message_Game.SendAppResume(CurrState);
    }

    void OnApplicationQuit()
    {
        if (isOnLine)
            Message_Game.SendAppQuit(CurrState);
    }

    //HTTP心跳，返回值HttpClient不处理
    private void SendHeartHttp()
    {
        // No heartbeat is sent before the player has an id.
        if (string.IsNullOrEmpty(_Player.PlayerId))
            return;
        Hashtable des = new Hashtable();
        des.Add("actId", CmdConstant.HeartHttp.ToString());
        des.Add("userId", _Player.PlayerId);
        //post会刷新lastHttpTime
        SingletonBase<HttpClient>.getInstance().post(des);
    }

    #region 切场景

    /// <summary>
    /// 经加载场景切换到目标状态的场景
    /// </summary>
    public static void ChangeScene(GameStateType state, object para = null)
    {
        // isLoadingSceneUp is reset so CheckSceneLoaded first waits for the loading scene.
        // Otherwise a change to the scene already loaded (homeland to homeland) would commit at
        // once, because the loaded level name already matches the target.
        targetState = state;
        IsSceneDone = true;
        isLoadingSceneUp = false;
        // CheckSceneLoaded compares this name with the loaded level name to detect arrival.
        SceneUtil.TARGET_SCENE = GetSceneName(state);
        CurrState = GameStateType.Game_Loading;
        //界面都挂在当前场景的基础窗口上，随场景一起销毁
        LuaCavManager.Clear();
        Application.LoadLevelAsync(LOADING_SCENE);
    }

    /// <summary>
    /// 延时切场景
    /// </summary>
    public void ChangeSceneDelay(float delay, GameStateType state)
    {
        // IsSceneDone is raised at once, so the scene counts as ending during the wait. This delay
        // cannot be cancelled.
        IsSceneDone = true;
        StartCoroutine(DoChangeSceneDelay(delay, state));
    }

    private IEnumerator DoChangeSceneDelay(float delay, GameStateType state)
    {
        yield return new WaitForSeconds(delay);
        ChangeScene(state);
    }

    /// <summary>
    /// 3v3开赛前延时切场景，断线时可取消
    /// </summary>
    public void ChangeGvgSceneDelay(float delay, GameStateType state, object para)
    {
        // Only one 3v3 change can be pending. Stopping the earlier one also lowers IsSceneDone
        // before it is raised again.
        CancelChangeGvgScene();
        IsSceneDone = true;
        gvgSceneCor = StartCoroutine(DoChangeGvgSceneDelay(delay, state, para));
    }

    private IEnumerator DoChangeGvgSceneDelay(float delay, GameStateType state, object para)
    {
        yield return new WaitForSeconds(delay);
        // Cleared before ChangeScene so a later cancel neither stops a finished coroutine nor
        // lowers IsSceneDone during the real change.
        gvgSceneCor = null;
        ChangeScene(state, para);
    }

    public void CancelChangeGvgScene()
    {
        if (gvgSceneCor != null)
        {
            StopCoroutine(gvgSceneCor);
            gvgSceneCor = null;
            // IsSceneDone is lowered only when a 3v3 change was pending. A change made with
            // ChangeSceneDelay is not affected.
            IsSceneDone = false;
        }
    }

    /// <summary>
    /// 回主城并打开关卡地图
    /// </summary>
    public static void ChangeSceneToLevel()
    {
        // The link plan and targetUI flags are set before the change, so they are in place when
        // the homeland loads.
        DalsarexEventController.AddPlan(GuideType.WinLink, new LinkWndPara(UIRootType.Level, null));
        isOpenTargetUI = true;
        targetUI = UIRootType.Level;
        ChangeScene(GameStateType.Game_Homeland);
    }

    /// <summary>
    /// 不经切场景直接设置状态（调试用的比赛场景）
    /// </summary>
    public static void SetCurrState(GameStateType state)
    {
        // targetState is set too, so a later commit keeps this state instead of going back to an
        // old target.
        CurrState = state;
        targetState = state;
    }

    /// <summary>
    /// 目标场景已就绪：提交目标状态并加载本场景的基础窗口
    /// </summary>
    public static void FinishChangeScene()
    {
        // Committing first moves CurrState out of Game_Loading, so LoadBaseWin does not commit a
        // second time.
        CommitScene();
        LoadBaseWin();
    }

    private static void CommitScene()
    {
        CurrState = targetState;
        IsSceneDone = false;
    }

    //比赛场景叠加加载，由RaceScene提交；其它场景非叠加加载，加载场景之后目标场景载入即完成
    private void CheckSceneLoaded()
    {
        if (CurrState != GameStateType.Game_Loading)
            return;
        string loadedLevel = Application.loadedLevelName;
        // Phase one only records when the loading scene has become the loaded level. The target is
        // checked from the next frame on.
        if (!isLoadingSceneUp)
        {
            isLoadingSceneUp = loadedLevel == LOADING_SCENE;
            return;
        }
        if (targetState != GameStateType.GameFight && loadedLevel == SceneUtil.TARGET_SCENE)
        {
            FinishChangeScene();
        }
    }

    private static string GetSceneName(GameStateType state)
    {
        // Any other state maps to the loading scene itself. The change then commits on the frame
        // after the loading scene is seen, because the loaded level already equals the target.
        switch (state)
        {
            case GameStateType.Game_Login:
                return "GameLogin";
            case GameStateType.Create_Player:
                return "CreatePlayer";
            case GameStateType.Game_Homeland:
                return "GameHomeland";
            case GameStateType.GameFight:
                return "GameDemo";
            default:
                return LOADING_SCENE;
        }
    }

    #endregion

    #region 基础窗口

    /// <summary>
    /// 加载本场景缺少的基础窗口；消息窗口切场景不销毁，其它窗口属于当前场景
    /// </summary>
    public static void LoadBaseWin()
    {
        //主城在Awake里调用，此时切场景已完成
        if (CurrState == GameStateType.Game_Loading)
        {
            // A commit here lets a scene that calls LoadBaseWin during loading finish the change
            // before CheckSceneLoaded sees it.
            CommitScene();
        }

        // Each window is loaded only when missing or destroyed with its scene. DynamicWin survives
        // scene loads, so it is normally loaded once.
        if (!DynamicWin)
        {
            DynamicWin = uGUIPlayTool.Load2DPrefab(UIRootType.DynamicMessage, "2D", false).GetComponent<UIDynamicMsgExcute>();
            DontDestroyOnLoad(DynamicWin.gameObject);
        }
        if (!PopWin)
        {
            PopWin = uGUIPlayTool.Load2DPrefab(UIRootType.PopWin, "2D", false).GetComponent<UIPopBase>();
        }
        if (!AidWin)
        {
            AidWin = uGUIPlayTool.Load2DPrefab(UIRootType.AidWin, "2D", false).GetComponent<UIAidBase>();
        }
        if (!HomelandWin)
        {
            HomelandWin = LoadWin("HomelandWin").GetComponent<UIHomelandBase>();
        }
        if (!GuideWin)
        {
            GuideWin = LoadWin("GuideWin").GetComponent<UIGuideBase>();
        }
    }

    private static GameObject LoadWin(string prefabName)
    {
        GameObject go = Instantiate(uGUIPlayTool.LoadPrefab("2D", prefabName)) as GameObject;
        // Instantiate appends "(Clone)" to the name; setting the name keeps the prefab name.
        go.name = prefabName;
        return go;
    }

    public static void PushCavNode(UIRootType rootType)
    {
        LuaCavManager.PushCavNode(rootType);
    }

    /// <summary>
    /// 关闭rootType对应的当前页面
    /// </summary>
    public static void PopCanvasBack(UIRootType rootType)
    {
        LuaCavManager.PopCavNode(rootType);
    }

    public void ShowUITip(string tip)
    {
        // tip is a word id, looked up in the config before it is shown.
        DynamicWin.ShowTips(SingletonBase<ConfigDataModel>.getInstance().GetBpWordById(tip));
    }

    /// <summary>
    /// 资源不足等错误提示
    /// </summary>
    public static void PushErrorMessage(LanguageConstantType langType)
    {
        LuaCavManager.PushCavNode(UIRootType.TipMessage, MessageArgsFactory.CreateErrorNorArg(langType));
    }

    /// <summary>
    /// 资源不足提示，带去获取该资源的链接
    /// </summary>
    public static void PushErrorMessage(LanguageConstantType langType, ResType resType)
    {
        LuaCavManager.PushCavNode(UIRootType.TipMessage, MessageArgsFactory.CreateResErrorArg(resType, langType));
    }

    //下一次收到奖励时弹出的奖励面板标题
    private static string rwdPanelTitle = string.Empty;

    /// <summary>
    /// 登记奖励面板：下一次收到奖励时用title弹出
    /// </summary>
    public static void RegisterRwdPanel(string title)
    {
        // Unregistering before registering keeps a single handler when this is called repeatedly.
        // The last title given wins.
        rwdPanelTitle = title;
        ResourceManager.UnResisterRewardEvt(ShowRwdPanel);
        ResourceManager.ResisterRewardEvt(ShowRwdPanel);
    }

    private static void ShowRwdPanel(RewardLocalCollection collection)
    {
        // The handler removes itself, so only the first reward after registration opens the panel.
        ResourceManager.UnResisterRewardEvt(ShowRwdPanel);
        DalsarexEventController.AddRewardInfoToPlan(collection, rwdPanelTitle);
    }

    /// <summary>
    /// 统计用的界面名
    /// </summary>
    public string GetRootName(UIRootType rootType)
    {
        return rootType.ToString();
    }

    /// <summary>
    /// 按物品来源跳转到对应系统
    /// </summary>
    public void GoToByItemFrom(ItemOriginArgInfo info)
    {
        // URL links are handled before the homeland check, so they open in any scene.
        if (info.originType == UISystemLinkType.Url)
        {
            Application.OpenURL(info.originArg);
            return;
        }

        GameHomeland homeland = GameHomeland.Ghl;
        // Every other link needs the homeland scene; outside it, and for link types not listed,
        // nothing happens.
        if (!homeland)
            return;

        switch (info.originType)
        {
            case UISystemLinkType.Level:
                homeland.OnLevelEnter(info.arg1);
                break;
            case UISystemLinkType.StarTreasure:
                homeland.OnLevelEnter();
                break;
            case UISystemLinkType.Travel:
                homeland.OnTravalEnter();
                break;
            case UISystemLinkType.LadderShop:
                LuaCavManager.PushCavNode(UIRootType.Ladder, 0);
                break;
            case UISystemLinkType.Endless:
                homeland.OnCakeEnter();
                break;
            case UISystemLinkType.Mall:
                homeland.OnMallEnter();
                break;
            case UISystemLinkType.DalsarexPieces:
            case UISystemLinkType.XiaoHuaPieces:
            case UISystemLinkType.SiCongPieces:
                homeland.OnPieceViewEnter(info.arg1);
                break;
            case UISystemLinkType.Portal:
            case UISystemLinkType.GoldTreasure:
            case UISystemLinkType.EnergyTreasure:
            case UISystemLinkType.BoxTreasure:
                homeland.OnTreasureMainEnter();
                break;
            case UISystemLinkType.Welfare:
                Message_SystemActivity.SendWelfareTab((ActivityWelfareType)info.arg1);
                break;
            case UISystemLinkType.Activity:
                LuaCavManager.PushCavNode(UIRootType.PopActivity, ActivityRootType.Activity, info.arg1);
                break;
        }
    }

    /// <summary>
    /// delay秒后依次执行actions
    /// </summary>
    public void CallDelayAction(float delay, params Action[] actions)
    {
        StartCoroutine(DoCallDelayAction(delay, actions));
    }

    private IEnumerator DoCallDelayAction(float delay, Action[] actions)
    {
        yield return new WaitForSeconds(delay);
        // All actions run in order on the same frame after one shared delay, and null entries are
        // skipped.
        for (int i = 0; i < actions.Length; i++)
        {
            if (actions[i] != null)
                actions[i]();
        }
    }

    #endregion

    #region 登录

    //多语言，对应设置界面语言选项（PLAY_PREF_LANGUAGE从1开始）
    private static readonly string[] languageShortNames = { "chs" };

    /// <summary>
    /// 按设置加载语言表
    /// </summary>
    public static void InitLanguage()
    {
        // GetInt returns 0 for an unset key. Example: on first launch 0 is out of range, so "chs"
        // is used and 1 is saved; a stored 2 is also out of range with one entry and is reset to
        // 1.
        int language = PlayerPrefs.GetInt(GlobalConstant.PLAY_PREF_LANGUAGE);
        if (language >= 1 && language <= languageShortNames.Length)
            languageShortName = languageShortNames[language - 1];
        else
        {
            languageShortName = languageShortNames[0];
            PlayerPrefs.SetInt(GlobalConstant.PLAY_PREF_LANGUAGE, 1);      // the settings screen shows the language in use
        }
        SingletonBase<ConfigDataModel>.getInstance().InitLanguage();
    }

    public static void SetOnLineState(bool onLine)
    {
        isOnLine = onLine;
        // Resetting the clock makes the first heartbeat after going online wait a full interval.
        getInstance().lastHttpTime = Time.time;
    }

    /// <summary>
    /// 登录后第一次进主城
    /// </summary>
    public static void AfterLogin()
    {
        GameManager gm = getInstance();
        gm.StartCoroutine(gm.DoAfterLogin());
    }

    private IEnumerator DoAfterLogin()
    {
        // The scene and state are checked again after the one-second wait, in case the player has
        // left the homeland.
        yield return new WaitForSeconds(1.0f);

        GameHomeland homeland = GameHomeland.Ghl;
        if (!homeland || CurrState != GameStateType.Game_Homeland)
            yield break;

        //新手引导，恢复点击
        homeland.LoadNextGuideStage();
        // The login package popup is asked for only when no rookie guide is showing.
        if (!RookieGuideManager.Instance.IsRookieGuideShow())
        {
            //登录礼包弹窗
            Message_SystemActivity.SendLoginPackagePop();
        }
    }

    /// <summary>
    /// 重置游戏状态（重新登录时）
    /// </summary>
    public static void ResetClient()
    {
        // Player data and the online flag are untouched here; ReconnectServer clears those itself.
        isOpenTargetUI = false;
        targetUI = UIRootType.None;
        HaveWndLinkState = false;
        hasSerializeRaceInfo = false;
        FlagShowFirstPopWin = false;
        isCheat = false;
        RacePrepareManager.Clear();

        GameManager gm = getInstance();
        gm.lastRaceBm = null;
        gm.lastRaceLevelId = 0;
        gm.restartYourRacePlayerInfo = null;
    }

    /// <summary>
    /// 回到登录场景重新连接
    /// </summary>
    public static void ReconnectServer()
    {
        // Going offline first stops heartbeats and app reports while the client goes back to
        // login.
        SetOnLineState(false);
        ResetClient();
        _Player.ClearPlayer();
        ChangeScene(GameStateType.Game_Login);
    }

    public static void QuitApp()
    {
        Application.Quit();
    }

    public static void OpenUpdateURL()
    {
        Application.OpenURL(updateURL);
    }

    public static bool IsQuaveLorAppReview()
    {
        return publisher == Publisher.QuaveLor && serverType == ServerType.AppReview;
    }

    #endregion

    #region 作弊

    //数值被改
    public static void Cheat0Quit()
    {
        CheatQuit(0);
    }

    //加密信息不对
    public static void Cheat1Quit()
    {
        CheatQuit(1);
    }

    //记录作弊并强制退出，只报一次
    private static void CheatQuit(int cheatType)
    {
        // Only the first detection is reported and shown, until ResetClient clears isCheat.
        if (isCheat)
            return;
        isCheat = true;
        Message_Game.SendCheatRecord(CurrState, cheatType);
        // The alert's callback is QuitApp, so closing the alert quits the game.
        MessageServerError alert = MessageArgsFactory.CreateSrvErrorArg("10022", QuitApp);
        DynamicWin.ShowServerModule(alert);
    }

    #endregion

    #region 分享、网络

    public static bool IsRaceResultShareClose()
    {
        return !openShare;
    }

    /// <summary>
    /// 分享成功：首次分享或今天第一次分享领奖
    /// </summary>
    public static void ShareResultOk()
    {
        // The first-share reward takes precedence over the daily one. When both have already been
        // claimed, nothing is sent.
        if (!_Player.IsShare)
            Message_Share.SendMessageShare(CmdConstant.ShareOk, Message_Share.FirstShareType.FirstShare);
        else if (!_Player.IsDailyShare)
            Message_Share.SendMessageShare(CmdConstant.ShareOk, Message_Share.FirstShareType.DailyShare);
    }

    public static void ShareFail()
    {
        Debug.LogWarning("share fail");
    }

    /// <summary>
    /// Socket连上后开始分发返回并发出第一条消息；连接断开时分发器会提示
    /// </summary>
    public void StartSocket(ByteMessage bm, string ip, int port)
    {
        // Dispatch begins before the first message is sent, so its reply can be handled.
        SingletonBase<SocketDispatcher>.getInstance().StartDispatch();
        lastSocketTime = Time.time;
        SingletonBase<SocketClient>.GetInstance().SendMessage(bm);
    }

    #endregion
}
