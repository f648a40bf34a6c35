/*
 * Runs the cake contest screen. On each render it closes its popups, starts a one-second
 * countdown, and picks the world or friends tab from the passed parameter or from
 * CakeReadyManager's current match type. It then fills the rank grid and board texts from that
 * manager and opens the rank-up or invitation popups when they apply. Tab clicks request data
 * through Message_Cake, and OnUpdata re-selects the tab from the manager's type. The back button
 * closes the topmost visible popup first and leaves the screen only when none is open.
 * CloseOnRender stops the countdown and restores the default back action.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// 蛋糕大赛view,负责显示UI，响应添加按钮
/// </summary>
public class CakeView : UIScriptBase
{
    public LoopItemsGrid RankGrid;                      // 排名滚动区域
    public UIToggleSelect[] tabs;                       // 世界好友分组 (0:世界 1:好友)
    public SingleUIResponse ruleBtn;                     // 规则按钮
    public Text historyBestScore;                       // 历史最高分
    public Text boardTitle;                             // 板块标题 - 轮次&组别
    public Image boardTitleBg;                          // 板块标题背景
    public Text boardContent;                           // 板块副标题 - 对战对象
    public Text boardDescription;                       // 板块描述 - 占位才可进入下一轮 
    public SingleUIResponse goBtn;                       // 前往对战
    public Text timeLeft;                               // 战斗剩余时间
    public GameObject[] decorates;                      // 装饰物
    public TabsRuleView ruleView;                       // 规则界面
    public CakeInvitationView invitationView;           // 邀请战界面
    public CakeRankUpView rankUpView;                   // 超越好友界面

    /// <summary>
    /// Handle to the running countdown, shared by StartRefreshTime and StopRefreshTime so a new
    /// render can stop the previous timer before starting another.
    /// </summary>
    private Coroutine timeCoroutine;                                    // 倒计时协程

    protected override void Awake()
    {
        // The go button pushes the Endless canvas node onto the navigation stack.
        goBtn.ResetEvent((UnityAction)(() => { LuaCavManager.PushCavNode(UIRootType.Endless); }));

        // Tab clicks only send a data request for the match type; the highlighted tab is set
        // separately by ToggleTab.
        this.tabs[0].AddPointClickEvent((UnityAction)(() => { Message_Cake.TrySend(RaceMatchType.League); }));
        this.tabs[1].AddPointClickEvent((UnityAction)(() => { Message_Cake.TrySend(RaceMatchType.Friend); }));

        ruleBtn.ResetEvent((UnityAction)(() => { ruleView.ShowPanel(0); }));
        base.Awake();
    }

    /// <summary>
    /// 界面的初始化与刷新
    /// </summary>
    protected override void ImplentOnRender()
    {
        MainScene.getInstance().ChangeToCenter();
        GuideEventSender.SendCanvasOpenEvt(UIRootType.CakeReady);
        this.CloseAllPop();
        this.StartRefreshTime();

        //切换标签
        var type = GetPara();
        // A render parameter, when present, is cast to int and then to RaceMatchType; otherwise
        // the manager's current type chooses the tab.
        if (type != null)
        {
            var matchType = (RaceMatchType)(int)type;
            this.ToggleTab(matchType);
        }
        else
        {
            this.ToggleTab(CakeReadyManager.getInstance().GetMatchType);
        }

        // The board is filled after the tab is chosen, entirely from data already held by
        // CakeReadyManager.
        this.Init();

        if (CakeReadyManager.getInstance().haveExceedInfo)
        {
            rankUpView.ShowRankUp(CakeReadyManager.getInstance().GetExceedInfo());
        }

        invitationView.CheckPop();

        // Back is routed here while the screen is open and restored both in CloseOnRender and when
        // CloseBtnEvent leaves the screen.
        LuaCavManager.TopBar.SetBtnBackAction((UnityAction)CloseBtnEvent);

        base.ImplentOnRender();
    }

    public void CloseBtnEvent()
    {
        // Popups are closed one per press in the order rank-up, invitation, rule.
        if (rankUpView && rankUpView.gameObject.activeSelf)
        {
            rankUpView.Visible(false);
        }
        else if (invitationView && invitationView.gameObject.activeSelf)
        {
            invitationView.Visible(false);
        }
        else if (ruleView && ruleView.gameObject.activeSelf)
        {
            ruleView.Visible(false);
            ruleView.CloseGo(false);
        }
        else
        {
            // Only when no popup is visible does back pop one canvas node.
            LuaCavManager.PopCavNode(1);
            LuaCavManager.TopBar.ResetBtnBackAction();
        }
    }

    protected override void CloseOnRender()
    {
        this.StopRefreshTime();
        LuaCavManager.TopBar.ResetBtnBackAction();
        base.CloseOnRender();
    }

    protected override void OnUpdata(int param)
    {
        // The int parameter is unused; the tab is always re-synced from the manager.
        ToggleTab(CakeReadyManager.getInstance().GetMatchType);
        base.OnUpdata();
    }

    /// <summary>
    /// 切换标签
    /// </summary>
    /// <param name="matchType"></param>
    public void ToggleTab(RaceMatchType matchType)
    {
        if (matchType == RaceMatchType.None)
        {
            Debug.Log("CakeMatchType error!");
            return;
        }
        // Tabs are zero-based, so enum value 1 selects tabs[0] and value 2 selects tabs[1]; None
        // is rejected above because it would give no valid index.
        int selectIndex = (int)matchType - 1;
        tabs.choseOne(selectIndex, false);
    }

    private void Init()
    {
        this.RankGrid.Create(CakeReadyManager.getInstance().GetListCount());
        historyBestScore.text = CakeReadyManager.getInstance().MyRankInfo.historyBestScore.ToString();
        // The title background prefab name ends with the round number; for example, round 2 loads
        // "Main_title_smll2".
        uGUIPlayTool.LoadTextruePrefab("Main_title_smll" + CakeReadyManager.getInstance().GetGroupRound(), boardTitleBg, true);
        boardTitle.text = CakeReadyManager.getInstance().GetGroupTitleStr();
        boardContent.text = CakeReadyManager.getInstance().GetGroupContent();
        boardDescription.text = CakeReadyManager.getInstance().GetGroupDescription();
        this.ShowDecorate(CakeReadyManager.getInstance().GetGroupRound());
    }

    /// <summary>
    /// 按组别显示菜单装饰图片
    /// </summary>
    private void ShowDecorate(int group)
    {
        // Groups are one-based, and -1 maps to the first decoration. Group 3 shows only
        // decorates[2], while 0 or a value past the array length hides them all.
        int select = group - 1;
        if (group == -1) select = 0;
        for (int i = 0; i < this.decorates.Length; i++ )
        {
            this.decorates[i].Visible(i == select);
        }
    }

    /// <summary>
    /// 关闭所有弹出窗
    /// </summary>
    private void CloseAllPop()
    {
        ruleView.Visible(false);
        invitationView.Visible(false);
        rankUpView.Visible(false);
    }

    /// <summary>
    /// 开始刷新时间
    /// </summary>
    private void StartRefreshTime()
    {
        // Stopping first keeps repeated renders from running several countdowns at once.
        StopRefreshTime();
        timeCoroutine = StartCoroutine(IeRefreshTime());
    }

    /// <summary>
    /// 停止刷新时间
    /// </summary>
    private void StopRefreshTime()
    {
        if (timeCoroutine != null)
        {
            StopCoroutine(timeCoroutine);
        }
    }

    private IEnumerator IeRefreshTime()
    {
        while (true)
        {
            string timeStr = CakeReadyManager.getInstance().GetTimeLeftString();
            // An empty time string clears the label; otherwise the value fills the localized
            // template. This repeats every second until the coroutine is stopped.
            timeLeft.text = string.IsNullOrEmpty(timeStr) ? string.Empty : string.Format(ExtensionFunction.GetLanguage("trophy_title_24"), timeStr);
            yield return new WaitForSeconds(1f);
        }
    }
}
