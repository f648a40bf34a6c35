/*
 * Main window for the welfare and activity screens. It builds a column of SystemActivityTabItem
 * tabs for the chosen root type and opens a tab on render. It shows one content panel at a time,
 * chosen from the manager's current root, welfare and notice types. Tab clicks post requests
 * through the manager. OnUpdata then rebuilds tabs or reselects a tab, depending on its parameter,
 * and always ends in RefreshPanel, which closes every panel before opening the matching one.
 * Closing the window resets manager flags and tab toggles and stops panel coroutines.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Events;
using BpCsv;

public class SystemActivityView : UIScriptBase
{
    public UnityEngine.UI.Text title;

    public GameObject tabPrefab;
    public ItemsGrid tabItems;

    public RectTransform tabGridTrans;

    public ActivityNoticePanel noticePanel;
    public ActivityTargetPanel targetPanel;

    public ActivityCheckInPanel checkInPanel;
    public ActivityQuestPanel questPanel;
    public ActivityVitPanel vitPanel;
    public ActivityPackagePanel packagePanel;
    public ActivityVipAlreadyPanel vipPanel;
    public GameObject cutLine;
    public SingleUIResponse backBtn;
    public GameObject activiTitle;

    private bool init = false;

    SystemActivityManager mgr { get { return SystemActivityManager.getInstance(); } }

    /// <summary>
    /// End-of-frame scroll pending from ShowWelfareTab. It is stopped before a new one starts, so
    /// only the latest tab selection scrolls.
    /// </summary>
    Coroutine setGridCor;
    /// <summary>
    /// Tab items in display order. InitTab resizes the list to the tab count and reconfigures each
    /// entry.
    /// </summary>
    List<SystemActivityTabItem> tabs = new List<SystemActivityTabItem>();

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void ImplentOnRender()
    {
        // GetPara carries the root type, and GetUIPara carries an optional tab to open: a welfare
        // type for the welfare root or a notice type for the activity root.
        object actRootType = GetPara();
        object para = GetUIPara();
        if (actRootType != null)
        {
            // Either check can feed the (int) unbox, since a boxed enum whose underlying type is
            // int unboxes to int.
            if (actRootType is int || actRootType is ActivityRootType)
            {
                ActivityRootType tt = (ActivityRootType)(int)actRootType;
                mgr.CurrentActRootType = tt;
                // The tabs must exist before any of them is clicked below.
                InitTab(tt);
                // With no requested tab the first tab opens; otherwise the switch below opens the
                // requested one.
                if (para == null)
                {
                    HandleClickFirstTab();
                }
                init = true;
                // Scrolls the tab column back to the top.
                tabGridTrans.anchoredPosition = Vector2.zero;
                base.ImplentOnRender();
                switch (tt)
                {
                    case ActivityRootType.Welfare:
                        //弹窗界面的福利通过主UI点击进入
                        GameManager.FlagShowFirstPopWin = false;

                        if (para != null)
                        {
                            // Here para must hold a welfare type; the matching tab is clicked and
                            // scrolled into view.
                            ActivityWelfareType type = (ActivityWelfareType)(int)para;
                            ShowWelfareTab(type, true);
                        }
                        BpBridge.getInstance().DlogUIEnterEvent("福利", string.Empty);
                        break;
                    case ActivityRootType.Activity:
                        if (para != null)
                        {
                            ActivityNoticeType type = (ActivityNoticeType)(int)para;

                            // Only the three VIP notice types lead to a tab. Any other para leaves
                            // no tab clicked, because the first-tab click was skipped.
                            if (type == ActivityNoticeType.WeekVip)
                            {
                                ShowWelfareTab(ActivityWelfareType.WeekVip, true);
                            }
                            else if (type == ActivityNoticeType.MonthVip)
                            {
                                ShowWelfareTab(ActivityWelfareType.MonthVip, true);
                            }
                            else if (type == ActivityNoticeType.SuperVip)
                            {
                                ShowWelfareTab(ActivityWelfareType.SuperVip, true);
                            }
                        }
                        BpBridge.getInstance().DlogUIEnterEvent("活动", string.Empty);
                        break;
                    default:
                        break;
                }
            }
        }

        GameManager.DynamicWin.CloseInfoPopModule();
    }

    /// <summary>
    /// Opens the first tab whose welfare type equals type by firing its click handler; tabs without
    /// a welfare role report None and never match. With needRestPos, it scrolls the tab column at
    /// end of frame, after layout has settled, so the tab sits at the top. For example, a tab at y
    /// -240 sets the grid y to 240, keeping the x from before the wait.
    /// </summary>
    void ShowWelfareTab(ActivityWelfareType type, bool needRestPos)
    {
        for (int k = 0; k < tabs.Count; k++)
        {
            if (tabs[k].GetQuestType() == type)
            {
                tabs[k].HandleSetOpen();
                // Drops any scroll still pending from an earlier call.
                ExtensionFunction.StopCor(setGridCor, this);
                if (needRestPos)
                {
                    RectTransform tabTrans = tabs[k].transform as RectTransform;
                    Vector2 gridAPos = tabGridTrans.anchoredPosition;
                    setGridCor = StartCoroutine(WaitRender(delegate
                    {
                        tabGridTrans.anchoredPosition = new Vector2(gridAPos.x, Mathf.Abs(tabTrans.anchoredPosition.y));
                    }));
                }
                break;
            }
        }
    }

    protected override void CloseOnRender()
    {
        // Clearing isActivityInit makes the next OnUpdata on the activity root rebuild its tabs.
        mgr.isActivityInit = false;
        mgr.isNeedRest = true;
        if (mgr.CurrentActRootType == ActivityRootType.Activity)
        {
            mgr.RefreshActivityRedPoint();
        }
        
        CloseAll();
        StopAll();
        // Resets each tab toggle's state before the window closes.
        ResetTabState();
        GameManager.DynamicWin.CloseInfoPopModule();
        UI3dModelManager.GetInstance().InactivePopUpRbtAv();
        // Closes the PopUI 3D camera here, while CloseAll closes the HomeUI one.
        GameManager.HomelandWin.CloseUI3DCamera(UICamera3DType.PopUI);
        base.CloseOnRender();
    }

    /*
     * 0 刷新面板
     * 1 刷新Tab*/
    protected override void OnUpdata(int param)
    {
        // 1 rebuilds the tabs of the current root. 2 rebuilds the welfare tabs and reselects the
        // last welfare tab if it is always shown, else the Package tab. 3 does the same for
        // activity tabs, but only ever selects Package, and refreshes VIP data when a VIP notice
        // type is current. Any other value only refreshes.
        if (param == 1)
        {
            InitTab(mgr.CurrentActRootType);
        }
        else if (param == 2) 
        {
            InitTab(ActivityRootType.Welfare);
            ActivityWelfareTabInfo info = mgr.curWelfareTabInfo;
            if (info != null && info.isAlwaysShow)
            {
                // Reselecting an always-shown tab keeps the scroll position; falling back to
                // Package scrolls to that tab.
                ShowWelfareTab(info.type, false);
            }
            else
            {
                ShowWelfareTab(ActivityWelfareType.Package, true);
            }
        }
        else if (param == 3)
        {
            InitTab(ActivityRootType.Activity);
            ActivityWelfareTabInfo info = mgr.curWelfareTabInfo;
            // An always-shown tab keeps its selection and position without a new click.
            if (info != null && info.isAlwaysShow)
            {
            }
            else
            {
                ShowWelfareTab(ActivityWelfareType.Package, true);
            }

            if (mgr.CurrentNoticeType == ActivityNoticeType.WeekVip ||
                mgr.CurrentNoticeType == ActivityNoticeType.MonthVip || 
                mgr.CurrentNoticeType == ActivityNoticeType.SuperVip)
            {
                mgr.PostRefreshCurVip();
            }
        }
        
        // Rebuilds the activity tabs once after the manager's flags were reset, whatever param was
        // given.
        if (mgr.CurrentActRootType == ActivityRootType.Activity && !mgr.isActivityInit)
        {
            InitTab(ActivityRootType.Activity);
        }
        // Every param ends with a panel refresh.
        RefreshPanel();
        base.OnUpdata(0);
    }

    /// <summary>
    /// Waits until the end of the current frame, after layout and rendering, and then runs act
    /// through BpUtil.DoAction.
    /// </summary>
    IEnumerator WaitRender(UnityAction act)
    {
        yield return new WaitForEndOfFrame();
        BpUtil.DoAction(act);
    }

    public void ChangeTitle(string str)
    {
        title.text = str;
    }

    public void RefreshPanel()
    {
        // Closing everything first keeps at most one panel open.
        CloseAll();
        RefreshTabRedPoint();
        
        SystemActivityManager mgr = SystemActivityManager.getInstance();
        // Picks the panel from the root type, then from CurrentQuestType for welfare or
        // CurrentNoticeType for activity. Unknown types leave all panels closed.
        switch (mgr.CurrentActRootType)
        {
            case ActivityRootType.Welfare:
                ActivityWelfareType questType = mgr.CurrentQuestType;
                switch (questType)
                {
                    case ActivityWelfareType.CheckIn:
                        checkInPanel.RefreshPanel(mgr.CheckInInfo);
                        ExtensionFunction.Visible(cutLine, true);
                        break;
                    case ActivityWelfareType.DailyQuest:
                        // Daily quest leaves cutLine as an earlier refresh set it, since CloseAll
                        // does not touch it.
                        questPanel.RefreshPanel(ExtensionFunction.ReplaceSymbol(ExtensionFunction.GetLanguage("activity_tip6")), QuestManager.Instance.GetDaylyQuest());
                        break;
                    case ActivityWelfareType.DailyVit:
                        vitPanel.RefreshPanel();
                        ExtensionFunction.Visible(cutLine, true);
                        break;
                    case ActivityWelfareType.WeekVip:
                    case ActivityWelfareType.MonthVip:
                    case ActivityWelfareType.SuperVip:
                        ExtensionFunction.Visible(cutLine, false);
                        // VIP panels open only while the manager reports that VIP activity as
                        // open.
                        if (mgr.GetActivityOpenState(questType))
                        {
                            RefreshVip();
                        }
                        break;
                    case ActivityWelfareType.AchievementQuest:
                        questPanel.RefreshPanel(ExtensionFunction.ReplaceSymbol(ExtensionFunction.GetLanguage("activity_tip7")), QuestManager.Instance.GetAchieveList());
                        ExtensionFunction.Visible(cutLine, false);
                        break;
                    case ActivityWelfareType.Package:
                        DataPackage package = ConfigDataModel.getInstance().GetPackage(mgr.CurrentPackageId);
                        // The package panel reads the id and tab info that the tab click stored in
                        // the manager, so curWelfareTabInfo must already be set.
                        packagePanel.RefreshPackagePanel(package, mgr.curWelfareTabInfo.isBuy);
                        ExtensionFunction.Visible(cutLine, false);
                        break;
                    default:
                        break;
                }
                break;
            case ActivityRootType.Activity:
                ActivityNoticeType noticeType = mgr.CurrentNoticeType;
                switch (noticeType)
                {
                    case ActivityNoticeType.Notice:
                        noticePanel.RefreshPanel(mgr.noticeList);
                        break;
                    case ActivityNoticeType.Activity:
                        targetPanel.RefreshPanel(mgr.GetCurrentTabInfo());
                        break;
                    case ActivityNoticeType.Package:
                        DataPackage package = ConfigDataModel.getInstance().GetPackage(mgr.CurrentPackageId);
                        // In the activity list, the window title becomes the package title.
                        title.text = ExtensionFunction.GetLanguage(package.title);
                        packagePanel.RefreshPackagePanel(package, mgr.curWelfareTabInfo.isBuy);
                        break;
                    case ActivityNoticeType.WeekVip:
                    case ActivityNoticeType.MonthVip:
                    case ActivityNoticeType.SuperVip:
                        // Activity VIP tabs check the package open state rather than the welfare
                        // activity open state.
                        if (mgr.GetActPackageOpenState(noticeType))
                        {
                            RefreshVip();
                        }
                        break;
                    default:
                        break;
                }
                break;
            default:
                break;
        }
    }

    public void RefreshTabRedPoint()
    {
        // Does nothing before any tab exists.
        if (tabs.Count < 1) return;
        switch (mgr.CurrentActRootType)
        {
            case ActivityRootType.Welfare:
                for (int i = 0; i < tabs.Count; i++)
                {
                    // Inactive tabs are skipped.
                    if (tabs[i].gameObject.activeSelf)
                    {
                        tabs[i].SetQuestRedPoint();
                    }
                }
                break;
            case ActivityRootType.Activity:
                // Starts at 1 because tab 0 is the notice tab, which never shows a red point.
                for (int i = 1; i < tabs.Count; i++)
                {
                    if (tabs[i].gameObject.activeSelf)
                    {
                        tabs[i].SetTargetRedPoint();
                    }
                }
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Closes every content panel along with the shared 3D avatar, the HomeUI camera and the info
    /// popup, so panels never stack.
    /// </summary>
    void CloseAll()
    {
        noticePanel.Close();
        targetPanel.Close();

        checkInPanel.Close();
        questPanel.Close();
        vitPanel.Close();
        packagePanel.Close();
        vipPanel.Close();
        UI3dModelManager.GetInstance().InactivePopUpRbtAv();
        GameManager.HomelandWin.CloseUI3DCamera(UICamera3DType.HomeUI);
        GameManager.DynamicWin.CloseInfoPopModule();
    }
    /// <summary>
    /// Stops only the notice and stamina panels; the stamina panel's Stop ends its polling
    /// coroutine.
    /// </summary>
    void StopAll()
    {
        noticePanel.Stop();
        vitPanel.Stop();
    }

    /// <summary>
    /// Sizes the tab list and gives each tab its role. In the activity layout, tab 0 is the notice
    /// tab, then come the target tabs, then the package tabs. With 3 target tabs and a length of 6,
    /// tabs 1 to 3 get target indices 0 to 2, and tabs 4 and 5 get package indices 0 and 1.
    /// </summary>
    public void InitTab(ActivityRootType actRootType)
    {
        SystemActivityManager mgr = SystemActivityManager.getInstance();
        switch (actRootType)
        {
            case ActivityRootType.Welfare:
                List<ActivityWelfareTabInfo> infos = mgr.GetQuestTabs();
                TabsLengthSetter(infos.Count);
                for (int i = 0; i < infos.Count; i++)
                {
                    tabs[i].SetWelfareTab(infos[i], i, true, ChangeTitle);
                }
                break;
            case ActivityRootType.Activity:
                int tabLength = mgr.GetActivityTabLength();
                TabsLengthSetter(tabLength);
                // Assumes the activity tab length is at least 1, since tab 0 is always the notice
                // tab.
                tabs[0].SetNoticeTab(ChangeTitle);
                for (int i = 1; i < tabLength; i++)
                {
                    int tabCommCount = mgr.activityTargetTabs.Count;
                    // i runs from 1, so i - 1 is the zero-based target index and i - tabCommCount
                    // - 1 is the zero-based package index.
                    if (i <= tabCommCount)
                    {
                        tabs[i].SetTargetTab(i - 1, ChangeTitle);
                    }
                    else
                    {
                        List<ActivityWelfareTabInfo> pInfos = mgr.GetTargetPackageTabs();
                        int index = i - tabCommCount - 1;
                        tabs[i].SetWelfareTab(pInfos[index], i, false, ChangeTitle);
                    }
                }
                break;
            default:
                break;
        }
    }

    public void HandleClickFirstTab()
    {
        // Opens the first tab only if one exists.
        if (tabs != null && tabs.Count != 0 && tabs[0] != null)
        {
            tabs[0].HandleSetOpen();
        }
    }

    void TabsLengthSetter(int length)
    {
        // InitTab relies on tabs holding at least length items afterwards.
        tabItems.SyncDynamicItemList(tabs, tabPrefab, length);
    }

    /// <summary>
    /// A player who owns the current VIP sees its status panel; anyone else sees the purchase view
    /// of its package with the avatar.
    /// </summary>
    void RefreshVip()
    {
        ActivityVipInfo info = mgr.curVipInfo;
        if (info.HasVip())
        {
            vipPanel.Refresh(info);
        }
        else
        {
            packagePanel.RefreshPanelForVip(info);
            packagePanel.ShowAvAction(info.GetPackage());
        }
    }

    void ResetTabState()
    {
        for (int i = 0; i < tabs.Count; i++)
        {
            tabs[i].toggle.ResetState();
        }
    }
}
