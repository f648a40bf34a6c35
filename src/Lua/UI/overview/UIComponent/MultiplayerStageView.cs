/*
 * Runs the multiplayer stage screen in one of three modes chosen by the open parameter:
 * matchmaking, match result, or replay of a stored record. Each render resets the slots and
 * avatars; Init then sets up the mode and Refresh fills it. Avatars are placed only once the view
 * is rendering, through a polling coroutine. Matchmaking drops avatars onto the slots, counts wait
 * time and starts a countdown once all players are ready. Results show team totals, the score bar
 * and per-player stats, and push the rank-up screen at most once. Closing shuts the socket
 * connection, stops the coroutines and restores the top bar.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class MultiplayerStageView : UIScriptBase
{
    public UIMultiplayerManager mg
    {
        get { return SingletonBase<UIMultiplayerManager>.getInstance(); }
    }

    public GameObject stageItemGo;
    /// <summary>
    /// Six podium slots, matched by index to the player arrays from the manager and to the
    /// positions from GetGvGRabbitPos.
    /// </summary>
    public MultiplayerStageItem[] stageItems = new MultiplayerStageItem[6];

    public GameObject waitTimeGo;
    public Text waitTime;
    public Text avgWaitTime;

    public Text blueScore;
    public Text redScore;

    public Text grayBlueScore;
    public Text grayRedScore;

    public GameObject matchLayer;
    public GameObject resultLayer;

    /// <summary>
    /// Each coroutine handle is stopped before it is restarted and again on close, so at most one
    /// of each kind runs.
    /// </summary>
    private Coroutine waitTimeCor;
    private Coroutine waitShowAvCor;
    private Coroutine guideCor;
  
    public GameObject scoreBar;
    public GameObject winGo;
    public GameObject loseGo;

    public UICountDown countDown;
    private MultiplayerStageType curStageType;

    public GameObject notFinishGo;

    /// <summary>
    /// Seconds shown by the countdown. Init overwrites this with 4.5 before each use.
    /// </summary>
    private float countTime = 3f;
    private bool doCountDown = false;
    private bool update = false;
    /// <summary>
    /// Set the first time the rank-up screen is pushed, and not cleared anywhere in this class, so
    /// it is pushed at most once per component.
    /// </summary>
    private bool isShowRwd = false;

    protected override void ImplentOnRender()
    {
        update = false;
        this.Visible(stageItemGo, false);
        MainScene.getInstance().home3D.RestGvgStageEfx();
        MainScene.getInstance().ChangeToRight(true);
        LuaCavManager.TopBar.HideTopBarExcludeBack();
        // Without a parameter, the last stage type is kept. Matches mode hides the back button,
        // and IeStopWatch can show it again at 30 seconds.
        object type = GetPara();
        if(type != null)
        {
            MultiplayerStageType stage = (MultiplayerStageType)type;
            curStageType = stage;
            if (stage == MultiplayerStageType.Matches)
            {
                LuaCavManager.TopBar.HideBtnBack();
                BpBridge.getInstance().DlogUIEnterEvent("多人对战开始匹配", string.Empty);
            }
            else if(stage == MultiplayerStageType.Result)
            {
                ShowRankUp();
            }
        }
        // Init must run before Refresh, because it resets the slots and starts the mode-specific
        // state that Refresh then fills.
        Init();
        Refresh();
        GuideEventSender.SendCanvasOpenEvt(UIRootType.MultiplayerStage);
        base.ImplentOnRender();
    }
    protected override void Awake()
    {   
        base.Awake();
    }

    protected override void CloseOnRender()
    {
        update = false;
        MainScene.getInstance().home3D.RestGvgStageEfx();
        // The connection is torn down whenever the screen closes, whatever the mode.
        SocketDispatcher.getInstance().StopDispatch();
        SocketClient.GetInstance().Close();
        UI3dModelManager.GetInstance().InactiveRepeatedRbtAV();
        ExtensionFunction.StopCor(waitTimeCor, this);
        ExtensionFunction.StopCor(waitShowAvCor, this);
        ExtensionFunction.StopCor(guideCor, this);
        doCountDown = false;
        LuaCavManager.TopBar.ShowTopBar();
        switch (curStageType)
        {
            case MultiplayerStageType.Matches:            
                break;
            case MultiplayerStageType.Result:
                SocketDispatcher.getInstance().StopDispatch();
                SocketClient.getInstance().Close();
                break;
            case MultiplayerStageType.Record:
                break;
        }
        GuideEventSender.SendCanvasCloseEvt(UIRootType.MultiplayerStage);
        base.CloseOnRender();
    }

    protected override void OnUpdata(int param = 0)
    {
        ShowRankUp();
        // Update code 2, after the match has finished, re-places all avatars with their win or
        // lose animation.
        if(param == 2 && mg.isFinish)
        {
            ShowAv(mg.GetReadyUser(), false, mg.isFinish);
        }
        Refresh();
        base.OnUpdata(param);
    }
    private void Init()
    {
        this.Visible(countDown, false);
        // With 4.5, the first value shown is CeilToInt(4.5) = 5. After one second of frames the
        // time is 3.5, which shows 4.
        countTime = 3f + 1.5f;
        doCountDown = false;
        InitPos();      
        RestStageItem();
        UI3dModelManager.GetInstance().InactiveRepeatedRbtAV();
        ExtensionFunction.StopCor(waitTimeCor, this);
        this.Visible(avgWaitTime, false);
        this.Visible(matchLayer, false); 
        this.Visible(resultLayer, false);
        this.Visible(notFinishGo, false);
        switch (curStageType)
        {
            case MultiplayerStageType.Matches:
                update = true;
                this.Visible(blueScore, false);
                this.Visible(redScore, false);
                this.Visible(matchLayer, true);
                this.Visible(avgWaitTime, true);
                avgWaitTime.text = string.Format(ExtensionFunction.GetLanguage("gvg_ui_12"), mg.AvgWaitTime());
                ExtensionFunction.StopCor(waitTimeCor, this);
                waitTimeCor = StartCoroutine(IeStopWatch());
                this.Visible(stageItemGo, true);
                ShowScoreBar(false);
                break;
            case MultiplayerStageType.Result:
                this.Visible(blueScore, true);
                this.Visible(redScore, true);
                this.Visible(resultLayer, true);
                ExtensionFunction.StopCor(waitShowAvCor, this);
                // Result mode defers the avatars, per-player stats, rank-up check and slot
                // container until the view renders.
                waitShowAvCor = StartCoroutine(IeWaitSecondShowAv(() => 
                {
                    ShowAv(mg.GetReadyUser(), false, mg.isFinish);
                    ShowUserResult();
                    ShowRankUp();
                    this.Visible(stageItemGo, true);
                }));
                
                break;
            case MultiplayerStageType.Record:
                this.Visible(resultLayer, true);
                ShowUserRecord();
                break;
        }
    }

    /// <summary>
    /// While matchmaking, polls until the game starts and then stops polling.
    /// </summary>
    private void Update()
    {
        if(update)
        {
            if (mg.isGameStart)
            {
                update = false;               
            }
        }      
    }

    /// <summary>
    /// The countdown ticks only while doCountDown is set, which happens when all players are ready
    /// or after the guide drop sequence. The displayed value is rounded up.
    /// </summary>
    private void LateUpdate()
    {
        if(doCountDown)
        {
            this.Visible(countDown, true);
            countDown.UpdateCountDown(Mathf.CeilToInt(countTime));
            countTime -= Time.deltaTime;            
        }
    }

    private void InitPos()
    {        
        // Each slot takes the scene position with the same index, so the returned array needs at
        // least as many entries as there are slots.
        for (int i = 0; i < stageItems.Length; i++)
        {
            Transform[] rbtPos = MainScene.getInstance().GetGvGRabbitPos();
            stageItems[i].InitAvPos(rbtPos[i]);
        }
       
    }
    private void Refresh()
    {
        switch (curStageType)
        {
            case MultiplayerStageType.Matches:
                // In the guide state, the scripted drop sequence replaces the normal matchmaking
                // display.
                if (mg.IsGuideState())
                {
                    ExtensionFunction.StopCor(guideCor, this);
                    guideCor = StartCoroutine(IeGuideAni());
                }
                else
                {
                    ShowUserMatches();
                }
                break;
            case MultiplayerStageType.Result:
                ShowUserResult();
                break;
            case MultiplayerStageType.Record:
                break;
        }
    }
    private void RestStageItem()
    {
        for (int i = 0; i < stageItems.Length; i++)
        {
            this.Visible(stageItems[i], false);
        }
    }
    private void ShowUserMatches()
    {
        MultiplayerUserInfo[] playerList = mg.GetReadyUser();
        // Slots are filled by array index, so the manager must return no more players than there
        // are slots. A null entry hides its slot.
        for (int i = 0; i < playerList.Length; i++)
        {
            stageItems[i].MatchesInit(playerList[i]);
        }
        ExtensionFunction.StopCor(waitShowAvCor, this);
        waitShowAvCor = StartCoroutine(IeWaitSecondShowAv(() =>
        {
            ShowAv(playerList, true, false);
        }));
        // Once everyone is ready, the countdown starts in LateUpdate.
        if(mg.allReady())
        {
            doCountDown = true;
        }
    }
   
    private void ShowUserResult()
    {
        blueScore.text = grayBlueScore.text = mg.BlueTotalScore.ToString();
        redScore.text = grayRedScore.text  = mg.RedTotalScore.ToString();
        ShowScoreBar(mg.isFinish, mg.IsBlue(), mg.isWin);
        // The not-finished marker stays visible until the manager reports the match finished.
        if (mg.isFinish)
        {
            this.Visible(notFinishGo, false);
        }
        else
        {
            this.Visible(notFinishGo, true);
        }
        MultiplayerUserInfo[] infos = mg.GetReadyUser();
        ShowPlayerScore(infos, mg.isFinish);
    }

    private void ShowUserRecord()
    {
        this.Visible(blueScore, true);
        this.Visible(redScore, true);
        object para = GetUIPara();
        if(para != null)
        {
            // The record's own totals and players are used instead of the live manager state, and
            // every player is treated as finished.
            MultiplayerRecordInfo infos = para as MultiplayerRecordInfo;
            blueScore.text = grayBlueScore.text = infos.blueTotalScore.ToString();
            redScore.text = grayRedScore.text = infos.redTotalScore.ToString();

            ExtensionFunction.StopCor(waitShowAvCor, this);
            waitShowAvCor = StartCoroutine(IeWaitSecondShowAv(() =>
            {
                ShowAv(infos.userInfos, false, true);
                ShowScoreBar(true, infos.GetMyInfo().IsBlue(), infos.isWin);
                ShowPlayerScore(infos.userInfos, true);
                this.Visible(stageItemGo, true);
            }));
        }
    }
    private void ShowPlayerScore(MultiplayerUserInfo[] userInfos, bool allFinish)
    {
        for (int i = 0; i < userInfos.Length; i++)
        {
            stageItems[i].ResultInit(userInfos[i], allFinish);
        }
    }
    private void ShowScoreBar(bool isFinish, bool isBlue = false, bool isWin = false)
    {
        this.Visible(scoreBar, isFinish);
        // True when the blue side won, meaning blue and won, or red and lost. For example, a red
        // player who lost gives true, so the bright blue and gray red scores show. When only
        // isFinish is passed, both defaults are false, so this is also true.
        bool myScore = (isBlue && isWin) || (!isBlue && !isWin);
        this.Visible(blueScore, myScore);
        this.Visible(grayRedScore, myScore);
        this.Visible(grayBlueScore, !myScore);
        this.Visible(redScore, !myScore);
        this.Visible(winGo, isWin);
        this.Visible(loseGo, !isWin);
    }
    private void ShowAv(MultiplayerUserInfo[] infos, bool needFall, bool isFinish)
    {
        // Avatars match slots by index. Only as many as both lists hold are handled, and null
        // entries are skipped.
        List<PlayerControllerSimple> rbtList = mg.GetReadyUserAvList(infos);     
        for (int i = 0; i < stageItems.Length && i < rbtList.Count; i++)
        {
            PlayerControllerSimple rbtPsc = rbtList[i];
            if(rbtPsc != null)
            {
                // Scale and local position are reset before the avatar is either dropped or
                // placed.
                rbtPsc.transform.localScale = Vector3.one * 1.5f;
                rbtPsc.transform.localPosition = new Vector3(0, -100, 0);
                this.Visible(rbtPsc, true);             
                if (needFall && !stageItems[i].isFall)
                {
                    // The loop variable is copied so that each drop callback reveals its own slot
                    // rather than the final index.
                    int tempI = i;
                    rbtPsc.Fall2TargetPos(stageItems[i].avPoint.position, 0f, ()=>
                    {
                        this.Visible(stageItems[tempI], true);
                    });
                    // Marking the slot as fallen keeps later refreshes from replaying the drop;
                    // InitAvPos clears it.
                    stageItems[i].isFall = true;
                }
                else
                {
                    rbtPsc.transform.position = stageItems[i].avPoint.position;
                    this.Visible(stageItems[i], true);
                    // Win and lose animations play only in finished displays, and a null player
                    // gets the lose animation.
                    if (isFinish)
                    {
                        MultiplayerUserInfo playerInfo = infos[i];
                        if (playerInfo != null && playerInfo.isWin)
                        {
                            rbtPsc.ShowWinAction();
                        }
                        else
                        {
                            rbtPsc.ShowLoseAction();
                        }
                    }                   
                }
                rbtPsc.transform.eulerAngles = stageItems[i].avPoint.eulerAngles;
            }
        }
    }
    /// <summary>
    /// Checks every 0.1 seconds until the view is rendering, then runs the action once and ends.
    /// </summary>
    IEnumerator IeWaitSecondShowAv(UnityAction displayOkAction)
    {
        while (true)
        {   
            if (RenderView)
            {
                BpUtil.DoAction(displayOkAction);
                yield break;
            }
            yield return new WaitForSeconds(0.1f);
        }
    }
    /// <summary>
    /// Counts up by one each second, starting from the manager's wait time. The back button
    /// reappears only when the count reaches exactly 30 before the game starts. At 60, a server
    /// error dialog is shown whose callback closes this screen. For example, a start of 25 shows
    /// the back button after 5 seconds and the error after 35.
    /// </summary>
    IEnumerator IeStopWatch()
    {
        long curWaitTime = mg.GetWaitTime();
        while (true)
        {
            waitTime.text = string.Format(ExtensionFunction.GetLanguage("gvg_ui_11"), curWaitTime);
            
            yield return new WaitForSeconds(1f);
            curWaitTime += 1;
            if(curWaitTime == 30 && !mg.isGameStart)
            {
                LuaCavManager.TopBar.ShowTopBarBackOnly();
            }
            if (curWaitTime >= 60)
            {
                MessageServerError errorArg = MessageArgsFactory.CreateSrvErrorArg("10008",()=> { LuaCavManager.PopCavNode(UIRootType.MultiplayerStage); });
                GameManager.DynamicWin.ShowServerModule(errorArg);
                yield break;
            }
        }
    }
    IEnumerator IeGuideAni()
    {
        while (true)
        {
            if (RenderView)
            {
                break;
            }
            yield return new WaitForSeconds(0.1f);
        }

        MultiplayerUserInfo[] playerList = mg.GetReadyUser();
        if(playerList.Length > 0)
        {
            List<PlayerControllerSimple> rbtList = mg.GetReadyUserAvList(mg.GetReadyUser());
            // Avatars drop in the order 0, 3, 1, 4, 2, 5, with a pause of 0.8 to 1.2 seconds after
            // each of the first five.
            int[] indexList = new int[] { 0, 3, 1, 4, 2, 5 };           
            for (int i = 0; i < stageItems.Length && i < rbtList.Count; i++)
            {
                // index is declared inside the loop, so each drop callback fills its own slot when
                // its avatar lands.
                int index = indexList[i];
                PlayerControllerSimple rbtPsc = rbtList[index];
                if (rbtPsc)
                {
                    rbtPsc.transform.localScale = Vector3.one * 1.5f;
                    this.Visible(rbtPsc, true);
                    rbtPsc.Fall2TargetPos(stageItems[index].avPoint.position, 0f, () =>
                    {
                        stageItems[index].MatchesInit(playerList[index]);
                          
                    });
                    rbtPsc.transform.eulerAngles = stageItems[index].avPoint.eulerAngles;                    
                }
                if(i < 5)
                {
                    yield return new WaitForSeconds(UnityEngine.Random.Range(0.8f, 1.2f));
                }
            }
            // After the last drop, the countdown starts and the race is requested from the
            // manager.
            doCountDown = true;
            mg.GoRace();
        }
        yield break;
    }

    /// <summary>
    /// Runs only after the match has finished, and only until the screen has been shown once. When
    /// HasEfx reports true, it pushes the rank-up screen in Result mode, whose close runs the
    /// reward check. Otherwise the reward check runs here at once.
    /// </summary>
    public void ShowRankUp()
    {
        if(mg.isFinish && !isShowRwd)
        {
            if (mg.HasEfx())
            {
                LuaCavManager.PushCavNode(UIRootType.MultiplayerRankUp, MultiplayerRankUpType.Result);
                isShowRwd = true;
            }
            else
            {
                mg.CheckReward();
            }
        } 
    }
}
