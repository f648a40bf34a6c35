/*
 * Runs the in-race heads-up display. UIRaceBtnPC sets the sprite and the bound-key caption for one
 * on-screen button. UIRacePlayerController publishes itself through the static Instance in Awake,
 * so other race code can show, hide, lock and update buttons, score, timers, progress, HP, QTE
 * results and dialogue through it. Start reads RaceManager's raceInfo once to lay out widgets for
 * the race type, so raceInfo must be filled before this component starts. Most methods forward to
 * child modules such as nitro, curve QTE, progress, target, buff and respawn. raceUIType and the
 * lock flags record state that ShowDefault and the unlock methods consult.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

/// <summary>
/// Sets the image and caption of one PC-style race button to match a key order.
/// </summary>
public class UIRaceBtnPC : MonoBehaviour {
    public Text txtBtn;
    public Image imgBtn;
    /// <summary>
    /// Picks a sprite by key order, then shows the localized name of the keyboard key bound to that
    /// order. isGray only matters for NitroKey, where it chooses between two nitro sprites and
    /// turns the caption shadow off or on. Key orders other than the five listed keep their current
    /// sprite but still get their caption refreshed.
    /// </summary>
    public void ShowPcKey(KeyOrder keyOrder, bool isGray = false) {
        var order = keyOrder;
        if (keyOrder == KeyOrder.JumpKey) {
            uGUIPlayTool.LoadTextruePrefab("QQGame/btn_jump", imgBtn);
        } else if (keyOrder == KeyOrder.StartKey) {
            uGUIPlayTool.LoadTextruePrefab("QQGame/btn_start_run", imgBtn);
            // The start button's sprite is its own, but its caption comes from the JumpKey
            // binding, because the same key starts the run.
            order = KeyOrder.JumpKey;
        } else if (keyOrder == KeyOrder.LeftKey) {
            uGUIPlayTool.LoadTextruePrefab("QQGame/btn_left", imgBtn);
        } else if (keyOrder == KeyOrder.RightKey) {
            uGUIPlayTool.LoadTextruePrefab("QQGame/btn_right", imgBtn);
        } else if (keyOrder == KeyOrder.NitroKey) {
            if (isGray) {
                uGUIPlayTool.LoadTextruePrefab("QQGame/btn_nitro_0", imgBtn);
                // This assumes a ShadowBP component sits on the caption's GameObject; the grey
                // variant just disables it.
                txtBtn.gameObject.GetComponent<ShadowBP>().enabled = false;
            } else {
                uGUIPlayTool.LoadTextruePrefab("QQGame/btn_nitro_1", imgBtn);
                var txtShadow = txtBtn.gameObject.GetComponent<ShadowBP>();
                txtShadow.enabled = true;
                // The enabled shadow gets a fixed RGB colour, with each channel given in 0–255 and
                // divided by 255.
                txtShadow.effectColor = new Color(8F / 255F, 110F / 255F, 175F / 255F);
            }
        }
        var key = SingletonBase<SetKeyManager>.getInstance().GetKeyboardKeyGlobal(order);
        // The language id is built from the key's integer value, so a key whose enum value is 32
        // looks up "KeyCode32". If no such entry exists, the enum name of the key is shown
        // instead.
        var lanKey = "KeyCode" + (int)key;
        var lanValue = SingletonBase<ConfigDataModel>.getInstance().CheckExsistLanguageById(lanKey) ? ExtensionFunction.GetLanguage(lanKey) : key.ToString();
        txtBtn.text = lanValue;
    }
}

/// <summary>
/// A scene-level race HUD controller that other race code calls, usually through Instance.
/// </summary>
public class UIRacePlayerController : MonoBehaviour {

    public UIButtonImage btnJump;
    public UIButtonImage btnStart;
    public UIButtonImage btnLookback;
    public UIButtonImage btnPause;

    public UIRaceProgress uiRaceProgress;
    public UIGVGRankBar uiGVGRankBar;

    public Text[] rankPlayerName;

    public UITextNumber score;
    public Text lbScoreFactor; //计分倍率文本
    public RectTransform scoreBar;

    public UIHpHeartBar hpHeartBar;

    public Image imgRunTime;
    public Text labelRunTime;

    public Image imgEndlessBox;
    public Text labelEndlessBox;

    public GameObject leftUpGo;
    public GameObject centerUpGo;
    public GameObject rightUpGo;

    public UIQTEResultGroup uiQTEResultGroup;

    /// <summary>
    /// Set to Default by ShowDefault, QTE_StartRun by ShowStartRun and QTE_Curve by ShowCurveQTEUI.
    /// HideCurveQTEUI goes back to Default through ShowDefault.
    /// </summary>
    private RaceUIType raceUIType;
    private bool isShowItemBtn;

    private UIRaceTalk _uiRaceTalk;

    private UIEye _uiEye;
    public UICurveModule curveQTE_Imp;

    public UINitroModule nitroModule_Imp;

    public UIPauseModule pauseModule;
    public UIRaceTargetModule raceTargetModule;

    public UIPVERespawn pveRespawn;
    public SingleUIResponse btnScreen;
    public Text textScreen;

    public UITotalCombo uiTotalCombo;

    public UIBuff uiBuff;

    public Animator speedUpAnimator;
    public EffectLife speedUpEffect;

    /// <summary>
    /// While true, ShowDefault leaves the jump button hidden. Only UnlockJumpBtn clears it.
    /// </summary>
    private bool _isLockJump;
    /// <summary>
    /// While true, ShowDefault shows nitro in its locked form. UnlockNitroBtn restores the trigger
    /// button and clears this flag.
    /// </summary>
    private bool _isLockNitro;
    /// <summary>
    /// Remembers a HideNitroBar call, so that ShowNitroBar and UnlockNitroBtn only re-show the
    /// slider when it was actually hidden.
    /// </summary>
    private bool _isHideNitroBar;
    /// <summary>
    /// Overwritten by every Awake, so it refers to the most recently awakened controller.
    /// </summary>
    public static UIRacePlayerController Instance;

    private bool imageChange;
    private bool hpChange;
    private Vector2 _imgComboOldPos;

    /// <summary>
    /// Wires the pointer handlers, caches the root rect and hides widgets that only appear on
    /// demand. Because this runs in Awake, the handlers exist before any Start code or external
    /// caller touches the buttons.
    /// </summary>
    void Awake() {
        UIRacePlayerController.Instance = this;
        this.raceUIType = RaceUIType.Default;
        btnLookback.AddEvent(this.OnBtnLookbackDown, EventTriggerType.PointerDown);
        btnLookback.AddEvent(this.OnBtnLookbackUp, EventTriggerType.PointerUp);

        btnPause.AddEvent(this.OnBtnPauseClick, EventTriggerType.PointerClick);
        btnScreen.AddEvent(this.OnBtnScreenClick, EventTriggerType.PointerDown);
        // ShowQTEResult needs this rect to turn viewport coordinates into local pixel positions.
        this._rootRect = this.transform.GetComponent<RectTransform>();
        this.pveRespawn.gameObject.SetActive(false);

        // The touch-to-start prompt uses a different language key for one publisher value.
        if (GameManager.publisher == Publisher.QQClient) {
            this.textScreen.text = ExtensionFunction.GetLanguage("touch_start_qq");
        } else {
            this.textScreen.text = ExtensionFunction.GetLanguage("touch_start");
        }
        this.speedUpAnimator.gameObject.SetActive(false);
        this.btnLookback.gameObject.SetActive(false);
    }

    private float hpBaseValue = 250f;
    /// <summary>
    /// Lays out the HUD for the current race type and creates the optional dialogue and eye
    /// overlays. It runs after every Awake, so the button handlers are already registered.
    /// </summary>
    void Start() {
        this.score.SetNumber(0);
        this.ClearQTEResult();
        // The curve QTE module is checked for presence before it is hidden.
        if (this.curveQTE_Imp) {
            this.curveQTE_Imp.HideQTECurve();
        }
        var raceInfo = SingletonBase<RaceManager>.getInstance().raceInfo;
        // PVP and Ladder get a quit image because OnBtnPauseClick does not pause those race types.
        if (raceInfo.raceType == RaceType.PVP ||
            raceInfo.raceType == RaceType.Ladder) {
            btnPause.SetImage("btn_quit");
        }

        // Endless races show the box counter starting at "0", hide the target module and run
        // timer, and put the score bar at (-35, -37).
        if (raceInfo.raceType == RaceType.Endless) {
            this.imgEndlessBox.gameObject.SetActive(true);
            this.labelEndlessBox.gameObject.SetActive(true);
            this.labelEndlessBox.text = "0";
            this.raceTargetModule.gameObject.SetActive(false);
            this.labelRunTime.gameObject.SetActive(false);
            this.imgRunTime.gameObject.SetActive(false);
            this.scoreBar.anchoredPosition = new Vector2(-35f, -37);
        } else if (raceInfo.raceType == RaceType.GVG) {
            this.imgEndlessBox.gameObject.SetActive(false);
            this.labelEndlessBox.gameObject.SetActive(false);
            this.UpdateRaceLap(1, raceInfo.loopCount);
            this.raceTargetModule.gameObject.SetActive(false);
            this.scoreBar.anchoredPosition = new Vector2(0f, -103f);
            this.labelRunTime.gameObject.SetActive(true);
            this.imgRunTime.gameObject.SetActive(true);

        } else {
            // All other race types show the target module and use the same score-bar position as
            // Endless.
            this.imgEndlessBox.gameObject.SetActive(false);
            this.labelEndlessBox.gameObject.SetActive(false);
            this.UpdateRaceLap(1, raceInfo.loopCount);
            this.raceTargetModule.gameObject.SetActive(true);
            this.scoreBar.anchoredPosition = new Vector2(-35f, -37);
        }

        #region 赛前赛后对话
        // Dialogue is set up only for QuestGoal races, and only when a start or end talk list
        // exists. Otherwise _uiRaceTalk stays null, which ShowRaceTalk allows for.
        if (raceInfo.raceType == RaceType.QuestGoal) {
            var startTalkList = SingletonBase<ConfigDataModel>.getInstance().GetStartTalkListByLevelId(raceInfo.dataLevel.levelId);
            var endTalkList = SingletonBase<ConfigDataModel>.getInstance().GetEndTalkListByLevelId(raceInfo.dataLevel.levelId);
            if (startTalkList != null || endTalkList != null) {
                var prefab = SingletonBase<GameAssetManager>.getInstance().LoadPrefab("2D/Cav_RaceTalk", true);
                var talkGo = Instantiate(prefab) as GameObject;
                this._uiRaceTalk = talkGo.GetComponent<UIRaceTalk>();
                this._uiRaceTalk.InitTalk(raceInfo.dataLevel.levelId, startTalkList, endTalkList);
                // The talk canvas is parented under this controller's parent, not under the
                // controller. HideAllRaceUI deactivates only this GameObject, so it leaves the
                // talk canvas alone.
                uGUIPlayTool.SetRectParentFrame(talkGo.transform, this.transform.parent);
            }
        }
        #endregion

        // Marked done here for every race type, before any race-target progress is reported.
        SingletonBase<RaceManager>.getInstance().raceInfo.isRaceTargetDone = true;

        // _uiEye is assigned only here, so ShowEyeMask, PlayEye, ShowEyeText and HideEyeText
        // depend on the race being ShowLevel. The eye overlay starts hidden, and the target and
        // timer widgets are hidden for this type.
        if (raceInfo.raceType == RaceType.ShowLevel) {
            var prefab = SingletonBase<GameAssetManager>.getInstance().LoadPrefab("2D/Cav_Eye", true);
            var go = Instantiate(prefab) as GameObject;
            this._uiEye = go.GetComponent<UIEye>();
            this._uiEye.Hide();
            uGUIPlayTool.SetRectParentFrame(go.transform, this.transform.parent);

            this.raceTargetModule.gameObject.SetActive(false);
            this.labelRunTime.gameObject.SetActive(false);
            this.imgRunTime.gameObject.SetActive(false);
        }

        // Shows the local player's combo straight away, so a resumed race does not start from an
        // empty combo display.
        this.uiTotalCombo.UpdateCombo(SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo);
        this.HideBuffIcon(null);
    }

    /// <summary>
    /// Jump and start handlers are attached with AddEvent. The curve and nitro handlers below go
    /// through ResetEvent on the child modules' own buttons.
    /// </summary>
    public void AddJumpButton_Up(UnityEngine.Events.UnityAction action) {
        this.btnJump.AddEvent(action, EventTriggerType.PointerUp);
    }
    public void AddJumpButton_Down(UnityEngine.Events.UnityAction action) {
        this.btnJump.AddEvent(action, EventTriggerType.PointerDown);
    }

    public void AddItemOption_PointClick(UnityEngine.Events.UnityAction action) {
    }


    public void AddStartButton_Down(UnityEngine.Events.UnityAction action) {
        this.btnStart.AddEvent(action, EventTriggerType.PointerDown);
    }
    public void AddLeftButton_Down(UnityEngine.Events.UnityAction action) {
        this.curveQTE_Imp.leftOptionBtn.ResetEvent(action, EventTriggerType.PointerDown);
    }
    public void AddLeftButton_Up(UnityEngine.Events.UnityAction action) {
        this.curveQTE_Imp.leftOptionBtn.ResetEvent(action, EventTriggerType.PointerUp);
    }
    public void AddRightButton_Down(UnityEngine.Events.UnityAction action) {
        this.curveQTE_Imp.rightOptionBtn.ResetEvent(action, EventTriggerType.PointerDown);
    }
    public void AddRightButton_Up(UnityEngine.Events.UnityAction action) {
        this.curveQTE_Imp.rightOptionBtn.ResetEvent(action, EventTriggerType.PointerUp);
    }

    public void AddNitroButton_Down(UnityEngine.Events.UnityAction action) {
        this.nitroModule_Imp.triggerBtn.ResetEvent(action, EventTriggerType.PointerDown);
    }

    public void AddNitroButton_Up(UnityEngine.Events.UnityAction action) {
        this.nitroModule_Imp.triggerBtn.ResetEvent(action, EventTriggerType.PointerUp);
    }

    /// <summary>
    /// Enters the start-run state. The start button is visible but disabled and its PC prompt
    /// hidden, until EnableStartRun activates both. The jump and nitro controls are hidden
    /// meanwhile.
    /// </summary>
    public void ShowStartRun() {
        this.btnStart.ShowButton();
        this.btnStart.DisableButton();
        // SendMessage calls HidePcButton on any component of the start button's GameObject that
        // defines it.
        this.btnStart.SendMessage("HidePcButton");

        this.HideDefault();

        this.raceUIType = RaceUIType.QTE_StartRun;
    }

    public void EnableStartRun() {
        this.btnStart.EnableButton();
        this.btnStart.SendMessage("ShowPcButton");
    }

    public void DisableStartRun() {
        this.btnStart.DisableButton();
        this.btnStart.SendMessage("HidePcButton");
    }

    /// <summary>
    /// Clears the HUD for a scene showcase: start button, the three top groups, jump and nitro.
    /// </summary>
    public void Hide4SceneShow() {
        this.btnStart.HideButton();

        this.rightUpGo.SetActive(false);
        this.leftUpGo.SetActive(false);
        this.centerUpGo.SetActive(false);
        HideDefault();
    }

    /// <summary>
    /// Restores the top groups and moves into the start-run state, not the default controls.
    /// </summary>
    public void Show4FinishSceneShow() {
        this.rightUpGo.SetActive(true);
        this.leftUpGo.SetActive(true);
        this.centerUpGo.SetActive(true);
        this.ShowStartRun();
    }

    /// <summary>
    /// Shows the normal driving controls unless they are locked. Jump appears only when unlocked.
    /// Nitro is skipped entirely when isHideNitroFunc is true; otherwise it is shown in locked or
    /// normal form depending on _isLockNitro.
    /// </summary>
    public void ShowDefault(bool isHideNitroFunc = false) {
        if (!this._isLockJump) {
            btnJump.ShowButton();
        }
        if (!isHideNitroFunc) {
            if (this._isLockNitro) {
                this.nitroModule_Imp.ShowNitroFunc(true);
            } else {
                this.nitroModule_Imp.ShowNitroFunc();
            }
        }

        btnStart.HideButton();

        this.raceUIType = RaceUIType.Default;
    }

    /// <summary>
    /// Hides jump and closes nitro without touching the lock flags, so a later ShowDefault restores
    /// the same locked or unlocked state.
    /// </summary>
    public void HideDefault() {
        btnJump.HideButton();
        this.nitroModule_Imp.CloseNitroFunc();
    }

    public void HideAllRaceUI() {
        this.gameObject.SetActive(false);
    }

    public void ShowAllRaceUI() {
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides jump and keeps it hidden through later ShowDefault calls until UnlockJumpBtn runs.
    /// </summary>
    public void LockJumpBtn() {
        btnJump.HideButton();
        this._isLockJump = true;
    }

    /// <summary>
    /// Stops any running nitro effect before hiding the trigger, so the effect does not keep
    /// playing while the button is hidden.
    /// </summary>
    public void LockNitroBtn() {
        this.nitroModule_Imp.StopNitroEffect();
        this.nitroModule_Imp.HideTriggerBtn();
        this._isLockNitro = true;
    }

    public void HideNitroBar() {
        this.nitroModule_Imp.HideNitroSliderBar();
        this._isHideNitroBar = true;
    }

    public void ShowNitroBar() {
        // Acts only after HideNitroBar, so repeated calls do nothing extra.
        if (this._isHideNitroBar) {
            this.nitroModule_Imp.ShowNitroSliderBar();
            this._isHideNitroBar = false;
        }
    }

    public void UnlockJumpBtn() {
        btnJump.ShowButton();
        this._isLockJump = false;
    }

    /// <summary>
    /// First makes sure the nitro module is active, then restores the trigger button and slider
    /// only if lock or hide calls had removed them.
    /// </summary>
    public void UnlockNitroBtn() {
        this.ShowNitroUI();
        if (this._isLockNitro) {
            this.nitroModule_Imp.ShowTriggerBtn();
            this._isLockNitro = false;
        }
        if (this._isHideNitroBar) {
            this.nitroModule_Imp.ShowNitroSliderBar();
            this._isHideNitroBar = false;
        }
    }

    /// <summary>
    /// Rebuilds the endless HUD from stored player data when a run resumes: score, progress fill
    /// and checkpoint count. The count is read under the checkpoint key and falls back to 0 when
    /// the player has not reached one yet.
    /// </summary>
    public void Init4ResumeEndless() {
        var racePlayInfo = SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo;
        this.UpdateScore(racePlayInfo.curScore.GetValue());

        // UpdateEndlessProgress can itself trigger a checkpoint when the stored distance is more
        // than 10 past the current target distance.
        this.UpdateEndlessProgress(racePlayInfo);

        if (racePlayInfo.eatObstacleDict.ContainsKey(DalsarexConstant.CHECKPOINT_KEY)) {
            var checkPoint = racePlayInfo.eatObstacleDict[DalsarexConstant.CHECKPOINT_KEY];
            this.UpdateEndlessBox(checkPoint.GetValue());
        } else {
            this.UpdateEndlessBox(0);
        }
    }

    public void HidePauseBtn() {
        this.btnPause.gameObject.SetActive(false);
    }

    public void ShowPauseBtn() {
        this.btnPause.gameObject.SetActive(true);
    }

    /// <summary>
    /// In PVP, GVG and Ladder races nothing is paused here. Other race types pause the race, push
    /// the pause panel node and show the pause UI. The publisher check runs separately, whatever
    /// the race type.
    /// </summary>
    public void OnBtnPauseClick() {
        var raceInfo = SingletonBase<RaceManager>.getInstance().raceInfo;
        if (raceInfo.raceType != RaceType.PVP &&
           raceInfo.raceType != RaceType.GVG &&
            raceInfo.raceType != RaceType.Ladder) {
            SingletonBase<RaceManager>.getInstance().PauseRace(true);
            LuaCavManager.PushCavNode(UIRootType.Quest, GlobalQuestPanelType.Pause);
            this.pauseModule.ShowPauseUI();
        }
        if (GameManager.publisher == Publisher.QuaveLor) {
            BpBridge.getInstance().PauseDS();
        }
    }

    public void ShowBtnItem() {
        this.isShowItemBtn = true;
    }

    public void HideBtnItem() {
        this.isShowItemBtn = false;
    }

    /// <summary>
    /// Switches to the curve QTE layout. Jump and nitro are hidden while the curve buttons are in
    /// use.
    /// </summary>
    public void ShowCurveQTEUI() {
        this.curveQTE_Imp.ShowQTECurve();
        this.HideDefault();
        this.ClearQTEResult();
        this.raceUIType = RaceUIType.QTE_Curve;
    }

    /// <summary>
    /// Leaves the curve QTE and goes back to the default controls, which still respect the jump and
    /// nitro locks.
    /// </summary>
    public void HideCurveQTEUI() {
        this.curveQTE_Imp.HideQTECurve();
        this.ShowDefault();
        this.ClearQTEResult();
    }

    public void StartCurveQTE(CurveInfo curveInfo) {
        this.curveQTE_Imp.StartCurve(curveInfo);
    }

    public void EndCurveQTE() {
        this.curveQTE_Imp.EndCurve();
    }

    public void CurveBtnUp4Guide() {
        this.curveQTE_Imp.Up4Guide();
    }

    public void ClearQTEResult() {
    }

    /// <summary>
    /// Applies the QTE result to the local player first, so the combo display reads the updated
    /// racePlayerInfo. The popup is then placed at the player's on-screen position.
    /// </summary>
    public void ShowQTEResult(QTEResult result, QTEInfoType qteInfo, int fruitType = 0) {
        var player = RaceScene.getInstance().GetYourPlayerController();
        player.ProcessQteResult(result);
        this.uiTotalCombo.UpdateCombo(player.racePlayerInfo);
        var pos = (Vector2)Camera.main.WorldToViewportPoint(player.transform.position);
        //#FIXED偏移
        var showPos = new Vector2(pos.x * this._rootRect.rect.width - 100, pos.y * this._rootRect.rect.height);
        this.uiQTEResultGroup.Show(result, fruitType, showPos);
    }

    public void InitNitroModule() {
        this.nitroModule_Imp.Initialize();
    }

    /// <summary>
    /// Shows nitro only when the module's GameObject is inactive, so an already visible module is
    /// not shown again.
    /// </summary>
    public void ShowNitroUI() {
        if (!this.nitroModule_Imp.gameObject.activeSelf) {
            this.nitroModule_Imp.ShowNitroFunc();
        }
    }

    public void StopPlayerNitro() {
        this.nitroModule_Imp.StopNitroEffect();
    }

    public void UpdateNitroMaxEffect() {
        this.nitroModule_Imp.UpdateNitroMaxEffect();
    }

    public void ShowReactionTime(float time) {
        var strSec = BpUtil.TimeToStringNoMin(time);
    }

    public void InitRank(int playerCount) {

    }

    public void UpdateRankName(int i, string playerName) {
    }

    /// <summary>
    /// 初始化无限模式跑道长度
    /// </summary>
    /// <param name="dist"></param>
    public void InitRaceProgress4Endless(float dist) {
        // The endless progress bar and the GVG rank bar are mutually exclusive. Each initializer
        // activates one and hides the other.
        this.uiRaceProgress.gameObject.SetActive(true);
        this.uiGVGRankBar.gameObject.SetActive(false);
        this.uiRaceProgress.Init4Endless(dist);
    }
    /// <summary>
    /// 更新当前无尽模式的长度
    /// </summary>
    /// <param name="dist"></param>
    public void UpdateEndlessDist(float dist) {
        this.uiRaceProgress.UpdateEndlessDist(dist);
    }
    /// <summary>
    /// Updates the endless progress.
    /// </summary>
    /// <param name="racePlayerInfo">P1</param>
    public void UpdateEndlessProgress(RacePlayerInfo racePlayerInfo) {
        this.uiRaceProgress.UpdateEndlessProgress(racePlayerInfo);
    }

    /// <summary>
    /// 初始化 竞速的进度条，增加了循环判断
    /// </summary>
    /// <param name="loop"></param>
    /// <param name="totalWpCount"></param>
    public void InitRaceProgress(int loop, int totalWpCount) {
        this.uiRaceProgress.gameObject.SetActive(true);
        this.uiGVGRankBar.gameObject.SetActive(false);
        this.uiRaceProgress.Init(loop, totalWpCount);
    }

    /// <summary>
    /// Updates the player progress.
    /// </summary>
    /// <param name="racePlayerInfo">Race player info.</param>
    /// <param name="curWpIndex">Current wp index.</param>
    /// <param name="wpLoopCount">Wp loop count.</param>
    public void UpdatePlayerProgress(RacePlayerInfo racePlayerInfo, int curWpIndex, int wpLoopCount) {
        // Skipped while the GVG rank bar has replaced the progress bar.
        if (this.uiRaceProgress.gameObject.activeSelf) {
            this.uiRaceProgress.UpdatePlayerProgress(racePlayerInfo, curWpIndex, wpLoopCount);
        }

    }

    /// <summary>
    /// Initializes the GVG rank bar.初始化GVG血条
    /// </summary>
    public void InitGVGRankBar() {
        // Hides the lap or distance progress bar, so later UpdatePlayerProgress calls do nothing.
        this.uiRaceProgress.gameObject.SetActive(false);
        this.uiGVGRankBar.gameObject.SetActive(true);
        this.uiGVGRankBar.InitGVGHead();
    }

    /// <summary>
    /// 初始化目标
    /// </summary>
    public void InitRaceTarget() {
        this.raceTargetModule.InitRaceTarget();
    }
    /// <summary>
    /// Shows the next target.更新下一个目标
    /// </summary>
    public void ShowNextTarget() {
        this.raceTargetModule.ShowNextTarget();
    }

    /// <summary>
    /// 更新当前目标进度
    /// </summary>
    /// <param name="index">Index.</param>
    public void SetCurTargetIndex(int index) {
        this.raceTargetModule.SetCurTargetIndex(index);
    }

    /// <summary>
    /// 更新UI面板，数字跳动
    /// </summary>
    /// <param name="value">Value.</param>
    public void UpdateScore(int value) {
        // Kills any running punch and resets the scale before starting a new one. Without this,
        // rapid score updates would stack tweens and leave the score scaled wrongly. The punch
        // grows by 0.15 for 0.25 seconds with vibrato 10 and elasticity 1.
        this.score.transform.DOKill(false);
        this.score.transform.localScale = Vector3.one;
        this.score.transform.DOPunchScale(new Vector3(0.15f, 0.15f, 0.15f), 0.25f, 10, 1);
        this.score.SetNumber(value);
    }

    public void UpdateEndlessBox(int value) {
        labelEndlessBox.text = value.ToString();
    }

    public void UpdateRaceLap(int curLap, int totalLap) {
    }

    private void OnBtnScreenClick() {
    }

    public void HideBtnScreen() {
        this.btnScreen.gameObject.SetActive(false);
    }

    public void ShowEffectWait(Vector3 pos) {
    }

    public void HideEffectWait() {
    }

    /// <summary>
    /// Guards PlayLessTimeEffect, so the infinite tweens and the pitch change start only once per
    /// warning.
    /// </summary>
    private bool _isLessTime = false;

    /// <summary>
    /// 最后一秒倒计时闪烁提示
    /// </summary>
    public void PlayLessTimeEffect() {
        // Starts two endless yoyo tweens on the timer: alpha from 0.3 to 1 and scale to 1.1, each
        // over 0.5 seconds. The background music pitch is raised to 1.2. Calling it again before
        // StopLessTimeEffect does nothing.
        if (!this._isLessTime) {
            this.labelRunTime.color = new Color(1, 0, 0, 0.3f);
            this.labelRunTime.DOFade(1, 0.5f).SetLoops(-1, LoopType.Yoyo);
            this.labelRunTime.rectTransform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.5f).SetLoops(-1, LoopType.Yoyo);
            SingletonBase<AudioManager>.GetInstance().DoPitchBgm(1.2f);
            this._isLessTime = true;
        }
    }
    /// <summary>
    /// 停止最后一秒倒计时闪烁
    /// </summary>
    public void StopLessTimeEffect() {
        // Kills both the text tween and the rect tween, then resets the colour to white and the
        // music pitch to 1. After this the next PlayLessTimeEffect can run again.
        this.labelRunTime.DOKill(false);
        this.labelRunTime.rectTransform.DOKill(false);
        this.labelRunTime.color = Color.white;
        SingletonBase<AudioManager>.GetInstance().DoPitchBgm(1);
        this._isLessTime = false;
    }

    public void UpdateRunTime(RacePlayerInfo racePlayerInfo) {
        // Reads the stored run time and passes it to the float overload below.
        this.UpdateRunTime(racePlayerInfo.runTime.GetValue());
    }
    /// <summary>
    /// 刷新UI 时间
    /// </summary>
    /// <param name="v">V.</param>
    public void UpdateRunTime(float v) {
        var strTime = BpUtil.TimeToString(v);
        this.labelRunTime.text = strTime;
    }

    public void AddEndlessRunTime(float v) {
    }

    private int _curHpLayer = 0;
    /// <summary>
    /// Inits the hp bar.初始换爱心血条总量
    /// </summary>
    /// <param name="curValue">Current value.</param>
    /// <param name="totalValue">Total value.</param>
    public void InitHpBar(float curValue, float totalValue) {
        this.hpHeartBar.InitHp(curValue, totalValue);
    }

    /// <summary>
    /// Updates the hp bar.爱心血条-=数值
    /// </summary>
    /// <param name="value">Value.</param>
    /// <param name="totalValue">Total value.</param>
    /// <param name="deltaValue">Delta value.</param>
    public void UpdateHpBar(float value, float totalValue, float deltaValue) {
        // Only the current and total values reach the heart bar.
        this.hpHeartBar.UpdateHp(value, totalValue);
    }


    /// <summary>
    /// 显示比赛中对白
    /// </summary>
    public void ShowRaceTalk(TalkType talkType) {
        // _uiRaceTalk is null outside QuestGoal races that have dialogue, so calls are ignored
        // then.
        if (this._uiRaceTalk != null) {
            this._uiRaceTalk.ShowTalk(talkType);
        }
    }

    /// <summary>
    /// Toggles on each lookback pointer-down. The first press begins the look-back and the next
    /// ends it. Pointer-up does nothing.
    /// </summary>
    private bool _isLookback;
    private RectTransform _rootRect;
    public void HideBtnLookback() {

    }

    public void OnBtnLookbackDown() {
        if (this._isLookback) {
            this._isLookback = false;
            RaceScene.getInstance().GetYourPlayerController().PlayerMarioEnd(false);
        } else {
            this._isLookback = true;
            RaceScene.getInstance().GetYourPlayerController().PlayerMarioBegin();
        }
    }

    public void OnBtnLookbackUp() {
    }

    /// <summary>
    /// The respawn panel is activated before Show, so it is visible when it sets itself up for the
    /// loss type.
    /// </summary>
    public void ShowPVERaiseUI(LoseType loseType) {
        this.pveRespawn.gameObject.SetActive(true);
        this.pveRespawn.Show(loseType);
    }

    public void UpdatePrice() {
        this.pveRespawn.UpdatePrice();
    }

    public void HidePVERaiseUI() {
        this.pveRespawn.gameObject.SetActive(false);
    }

    public void ShowSimpleRaceResult(RaceInfo raceInfo) {
    }

    /// <summary>
    /// 显示出现对战BOSS的遮罩
    /// </summary>
    public void ShowEyeMask() {
        this._uiEye.ShowMask();
    }

    /// <summary>
    /// 显示出现对战BOSS的眼睛
    /// </summary>
    public void PlayEye() {
        this._uiEye.PlayEye();
    }

    public void ShowEyeText(string langId) {
        this._uiEye.ShowEyeText(langId);
    }

    public void HideEyeText() {
        this._uiEye.HideEyeText();
    }

    /// <summary>
    /// Loads the named prefab, instantiates it under this controller rather than its parent, and
    /// returns the UIBubbleFollow component for the caller to position and dismiss. Because it is a
    /// child, HideAllRaceUI also hides these bubbles.
    /// </summary>
    public UIBubbleFollow ShowTalkBubble(string prefabName) {
        var prefab = SingletonBase<GameAssetManager>.getInstance().LoadPrefab(prefabName, true);
        var bubbleGo = Instantiate(prefab) as GameObject;
        var bubble = bubbleGo.GetComponent<UIBubbleFollow>();
        uGUIPlayTool.SetRectParentFrame(bubbleGo.transform, this.transform, false);
        return bubble;
    }

    public void UpdateTreasureSpaceValue(int value) {
    }

    public void UpdateGVGBar(int playerSideScore, int oppSideScore) {
        this.uiGVGRankBar.UpdateGvGBar(playerSideScore, oppSideScore);
    }

    /// <summary>
    /// 界面显示道具类型
    /// </summary>
    /// <param name="buffTask"></param>
    /// <param name="buff"></param>
    public void ShowBuffIcon(BuffTask buffTask, DataBuff buff) {
        this.uiBuff.ShowBuffIcon(buffTask, buff);
    }

    public void HideBuffIcon(BuffTask buffTask) {
        this.uiBuff.HideBuffIcon(buffTask);
    }

    /// <summary>
    /// The GameObject is activated before Play, and the state restarts at normalized time 0 on the
    /// default layer. A repeat call therefore replays from the start instead of continuing.
    /// </summary>
    public void PlaySpeedUpEffect() {
        this.speedUpAnimator.gameObject.SetActive(true);
        this.speedUpAnimator.Play("jiasuqianjing2", -1, 0);

        this.speedUpEffect.gameObject.SetActive(true);
        this.speedUpEffect.PlayEffect();
    }

    public void UpdateScoreFactor(float scoreFactor, bool needAnimation = false) {
        // The "0.#" format drops a trailing zero: 2 shows as "x2" and 1.5 as "x1.5".
        this.lbScoreFactor.text = "x" + scoreFactor.ToString("0.#");
        if (needAnimation) {
            // Kills any running punch and resets the scale first, so overlapping updates do not
            // leave the label enlarged.
            this.lbScoreFactor.rectTransform.DOKill();
            this.lbScoreFactor.rectTransform.localScale = Vector3.one;
            this.lbScoreFactor.rectTransform.DOPunchScale(new Vector3(0.3f, 0.3f, 0.3f), 0.3f, 10, 1);
        }
    }
}
