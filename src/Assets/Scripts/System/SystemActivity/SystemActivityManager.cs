/*
 * Keeps the client-side state behind the welfare and activity popups: check-in info, welfare and
 * activity tab lists, VIP states, an open flag per welfare type, and red-dot flags. The public
 * lists and flags are filled from outside this class. The Post methods record which panel is
 * current and then send a request through Message_SystemActivity or redraw the PopActivity canvas.
 * PackageBuyOk and SetVipBuy mark tabs as bought and redraw that canvas when it is the last
 * window. actTabs is the one store of activity tabs; targetPackageTabs and activityTargetTabs are
 * filtered views rebuilt on every read, and their elements are the same objects held in actTabs.
 */
using SimpleJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;


/// <summary>
/// 系统-活动管理器
/// </summary>
public class SystemActivityManager : SingletonBase<SystemActivityManager>
{
    /// <summary>
    /// Backing field for CheckInInfo; the property re-creates it whenever it has been set to null.
    /// </summary>
    private CheckInInfo checkInInfo = new CheckInInfo();    //签到信息

    /// <summary>
    /// Welfare tabs. GetWelfareTabInfo searches them when isWelfare is true, GetQuestTabs filters
    /// them for display, and PackageBuyOk marks them bought.
    /// </summary>
    public List<ActivityWelfareTabInfo> activityWelfareTabs = new List<ActivityWelfareTabInfo>();                           //福利-任务列表

    //活动
    public List<ActivityNoticeInfo> noticeList = new List<ActivityNoticeInfo>();                                           //公告
    /// <summary>
    /// Mixed list of tabs: ActivityWelfareTabInfo entries form the package tabs and
    /// ActivityTargetTabInfo entries form the target tabs, read through the two filtering
    /// properties below.
    /// </summary>
    public List<ActivityTabBase> actTabs = new List<ActivityTabBase>();    //活动页签       

    public ActivityVipInfo curVipInfo;

    //每日体力
    public List<ActivityVitInfo> dailyVitList = new List<ActivityVitInfo>();
    public ActivityWelfareTabInfo curWelfareTabInfo;

    public bool isVip;
    /// <summary>
    /// Indexed by (int)ActivityWelfareType and 8 long once created; null until first use, then
    /// filled with true by CheckInitActivityOpenState.
    /// </summary>
    bool[] activityOpenStateArr;                                                                    //活动开启状态 - 外部重置
    /// <summary>
    /// VIP state keyed by VIP id 1, 2 or 3, which PostGetQuestPanel and SetVipTabInfoBuy map to
    /// WeekVip, MonthVip and SuperVip; GetVipState inserts Cannot for unknown ids.
    /// </summary>
    private Dictionary<int, QuestState> vipDotDict = new Dictionary<int, QuestState>();             //VIP-小红点 - 外部重置
    public bool HasDailyVit;                                                                        //福利-每日体力红点
    public bool HasChapterGift;
    public bool HasTargetRwd;
    public bool HasPackageRedPoint;
    public ActivityRootType CurrentActRootType;
    public ActivityWelfareType CurrentQuestType;
    public ActivityNoticeType CurrentNoticeType;
    /// <summary>
    /// Matched against ActivityTargetTabInfo.id by GetCurrentTabInfo and RefreshCurTargetPanel; it
    /// is not a list index.
    /// </summary>
    public int ActivityTabId;
    public int CurrentPackageId;
    public bool isActivityInit;
    /// <summary>
    /// Both Post methods set this to true before sending their request.
    /// </summary>
    public bool isNeedRest;
    public bool popOthWin;


    /// <summary>
    /// 签到
    /// </summary>
    public CheckInInfo CheckInInfo
    {
        get
        {
            // Because of this lazy re-creation, the getter never returns null, even after
            // CheckInInfo has been set to null.
            if (checkInInfo == null)
            {
                checkInInfo = new CheckInInfo();
            }
            return checkInInfo;
        }
        set
        {
            checkInInfo = value;
        }
    }

    /// <summary>
    /// 目标-活动包集合
    /// </summary>
    /// <value>The target package tabs.</value>
    public List<ActivityWelfareTabInfo> targetPackageTabs
    {
        get
        {
            // A new list is built on every read, so a loop on targetPackageTabs.Count rebuilds it
            // at each step. Changes to element fields still reach the shared objects in actTabs.
            List<ActivityWelfareTabInfo> list = new List<ActivityWelfareTabInfo>();

            for (int i = 0; i < actTabs.Count; i++)
            {
                // The as-cast gives null for tabs of other types, and those are skipped.
                ActivityWelfareTabInfo itemInfo = actTabs[i] as ActivityWelfareTabInfo;
                if (itemInfo != null)
                {
                    list.Add(itemInfo);
                }
            }

            return list;
        }
    }

    /// <summary>
    /// 活动相关
    /// </summary>
    public List<ActivityTargetTabInfo> activityTargetTabs
    {
        get
        {
            // Same pattern as targetPackageTabs, selecting ActivityTargetTabInfo entries; the list
            // is fresh on each read but its elements are shared.
            List<ActivityTargetTabInfo> list = new List<ActivityTargetTabInfo>();

            for (int i = 0; i < actTabs.Count; i++)
            {
                ActivityTargetTabInfo itemInfo = actTabs[i] as ActivityTargetTabInfo;
                if (itemInfo != null)
                {
                    list.Add(itemInfo);
                }
            }

            return list;
        }
    }

    /// <summary>
    /// 检测初始化 活动开启状态
    /// </summary>
    void CheckInitActivityOpenState()
    {
        // The array is created only once, so states set earlier survive later calls.
        if (activityOpenStateArr == null)
        {
            // Length 8 bounds every ActivityWelfareType value used as an index here and in
            // HasActivityRedPoint; a value of 8 or more would throw IndexOutOfRangeException.
            activityOpenStateArr = new bool[8];
            //默认都为开启状态
            for (int i = 0; i < activityOpenStateArr.Length; i++)
            {
                activityOpenStateArr[i] = true;
            }
        }
    }

    /// <summary>
    /// 设置 活动开启状态
    /// </summary>
    /// <param name="type">Type.</param>
    /// <param name="state">If set to <c>true</c> state.</param>
    public void SetActivityOpenState(ActivityWelfareType type, bool state)
    {
        CheckInitActivityOpenState();
        // Creates the array first, so a set before any get does not hit null.
        activityOpenStateArr[(int)type] = state;
    }

    /// <summary>
    /// 获取活动开启状态
    /// </summary>
    /// <returns><c>true</c>, if activity open state was gotten, <c>false</c> otherwise.</returns>
    /// <param name="type">Type.</param>
    public bool GetActivityOpenState(ActivityWelfareType type)
    {
        CheckInitActivityOpenState();

        int index = (int)type;
        return activityOpenStateArr[index];
    }

    /// <summary>
    /// 获取-活动包开启状态
    /// </summary>
    /// <returns><c>true</c>, if active package open state was gotten, <c>false</c> otherwise.</returns>
    /// <param name="type">Type.</param>
    public bool GetActPackageOpenState(ActivityNoticeType type)
    {
        // Notice, Activity and Package are always open. The three VIP notice types reuse the
        // welfare open flag of the same VIP tier, and any other value counts as closed.
        switch (type)
        {
            case ActivityNoticeType.Notice:
            case ActivityNoticeType.Activity:
            case ActivityNoticeType.Package:
                return true;

            case ActivityNoticeType.WeekVip:
                return GetActivityOpenState(ActivityWelfareType.WeekVip);

            case ActivityNoticeType.MonthVip:
                return GetActivityOpenState(ActivityWelfareType.MonthVip);

            case ActivityNoticeType.SuperVip:
                return GetActivityOpenState(ActivityWelfareType.SuperVip);


            default:
                return false;
        }
    }

    /// <summary>
    /// 充值成功后都会修改状态
    /// </summary>
    /// <param name="packageId">Package identifier.</param>
    public void PackageBuyOk(int packageId)
    {
        // Ids of zero or below are ignored, so a purchase without a package id changes nothing.
        if (packageId <= 0)
        {
            return;
        }

        // Every welfare tab with a matching packageId is marked, not just the first one.
        for (int i = 0; i < activityWelfareTabs.Count; i++)//福利
        {
            if (activityWelfareTabs[i].packageId == packageId)
            {
                activityWelfareTabs[i].isBuy = true;
            }
        }

        // Marks the matching tab objects in actTabs through the rebuilt view; GetTargetPackageTabs
        // then hides them unless isAlwaysShow is set.
        for (int i = 0; i < targetPackageTabs.Count; i++)//目标
        {
            if (targetPackageTabs[i].packageId == packageId)
            {
                targetPackageTabs[i].isBuy = true;
            }
        }

        // Redraws only when CheckLastWinExceptReward reports PopActivity; the argument passed to
        // RefreshCanvas depends on whether the welfare root is showing.
        if (LuaCavManager.CheckLastWinExceptReward(UIRootType.PopActivity))
        {
            if (CurrentActRootType == ActivityRootType.Welfare)
            {
                LuaCavManager.RefreshCanvas(UIRootType.PopActivity, 2);
            }
            else
            {
                LuaCavManager.RefreshCanvas(UIRootType.PopActivity, 3);
            }
        }
    }

    /// <summary>
    /// 打开福利面板
    /// </summary>
    /// <param name="panelType">Panel type.</param>
    public void OpenWelfarePanel(ActivityWelfareType panelType)
    {
        // Routes through GameManager.GoToByItemFrom with the welfare link type and the enum value
        // as its int argument.
        ItemOriginArgInfo arg = new ItemOriginArgInfo(UISystemLinkType.Welfare, (int)panelType);
        SingletonBase<GameManager>.getInstance().GoToByItemFrom(arg);
    }

    /// <summary>
    /// 打开活动面板
    /// </summary>
    /// <param name="panelType">Panel type.</param>
    public void OpenActPanel(ActivityNoticeType panelType)
    {
        // Same route as OpenWelfarePanel, but with the activity link type.
        ItemOriginArgInfo arg = new ItemOriginArgInfo(UISystemLinkType.Activity, (int)panelType);
        SingletonBase<GameManager>.getInstance().GoToByItemFrom(arg);
    }

    #region 福利-签到

    /// <summary>
    /// 设置-签到补领
    /// </summary>
    /// <param name="isSupply">If set to <c>true</c> is supply.</param>
    public void SetCheckInSupply(bool isSupply)
    {
        // Only true has an effect; false leaves the gain state unchanged. This writes through the
        // field, not the lazily created property.
        if (isSupply)
        {
            checkInInfo.SetGainState(2);
        }
    }

    #endregion

    #region VIP
    /// <summary>
    /// VIP-购买
    /// </summary>
    /// <param name="id">Identifier.</param>
    public void SetVipBuy(int id)
    {
        //VIP-该月卡是第一次买 可领取
        var s = GetVipState(id);
        // The state moves to Gain only when the recorded state is None. An id never recorded reads
        // as Cannot through GetVipState and is left unchanged.
        if (s == QuestState.None)
        {
            SetVipState(id, QuestState.Gain);
        }

        // This is the only place in this class that sets isVip, and it only ever sets it to true.
        isVip = true;

        // Marks the matching package tab so that GetVipIsBuy and the tab filters see the purchase.
        SetVipTabInfoBuy(id);

        // Same conditional redraw as in PackageBuyOk.
        if (LuaCavManager.CheckLastWinExceptReward(UIRootType.PopActivity))
        {
            if (CurrentActRootType == ActivityRootType.Welfare)
            {
                LuaCavManager.RefreshCanvas(UIRootType.PopActivity, 2);
            }
            else
            {
                LuaCavManager.RefreshCanvas(UIRootType.PopActivity, 3);
            }
        }
    }

    /// <summary>
    /// 设置-VIP状态
    /// </summary>
    /// <param name="id">Identifier.</param>
    /// <param name="state">State.</param>
    public void SetVipState(int id, QuestState state)
    {
        vipDotDict[id] = state;
    }

    /// <summary>
    /// 获取-VIP状态
    /// </summary>
    /// <returns>The state.</returns>
    /// <param name="id">Identifier.</param>
    public QuestState GetVipState(int id)
    {
        // Reading an unknown id stores Cannot, so lookups also add entries to the dictionary.
        if (!vipDotDict.ContainsKey(id))
        {
            vipDotDict[id] = QuestState.Cannot;
        }
        return vipDotDict[id];
    }

    /// <summary>
    /// VIP-是否已购买
    /// </summary>
    /// <returns><c>true</c>, if is buy was viped, <c>false</c> otherwise.</returns>
    /// <param name="id">Identifier.</param>
    public bool VipIsBuy(int id)
    {
        // Any recorded state other than Cannot, including Gain and None, counts as bought. For
        // example, after SetVipState(2, QuestState.Gain), VipIsBuy(2) is true.
        return GetVipState(id) == QuestState.Cannot ? false : true;
    }

    /// <summary>
    /// VIP-年/月/周-是否已购买标识
    /// </summary>
    /// <param name="id">Identifier.</param>
    public void SetVipTabInfoBuy(int id)
    {
        // Ids 1, 2 and 3 map to the WeekVip, MonthVip and SuperVip package tabs. Any other id, or
        // a tab that is not found, changes nothing.
        switch (id)
        {
            case 1:
                ActivityWelfareTabInfo info1 = GetActPackageTabInfo(ActivityWelfareType.WeekVip);

                if (info1 != null)
                {
                    info1.isBuy = true;
                }
                break;

            case 2:
                ActivityWelfareTabInfo info2 = GetActPackageTabInfo(ActivityWelfareType.MonthVip);

                if (info2 != null)
                {
                    info2.isBuy = true;
                }
                break;

            case 3:
                ActivityWelfareTabInfo info3 = GetActPackageTabInfo(ActivityWelfareType.SuperVip);

                if (info3 != null)
                {
                    info3.isBuy = true;
                }
                break;
        }
    }
    #endregion

    /// <summary>
    /// 请求-任务面板
    /// </summary>
    /// <param name="type">Type.</param>
    public void PostGetQuestPanel(ActivityWelfareType type)
    {
        // Records the type and sets isNeedRest before the dispatch below.
        SystemActivityManager.getInstance().CurrentQuestType = type;
        SystemActivityManager.getInstance().isNeedRest = true;
        // Check-in, daily stamina and the three VIP tiers send a request; daily quest, achievement
        // and package only redraw the canvas; any other type stops after the two fields set above.
        switch (type)
        {

            case ActivityWelfareType.CheckIn:
                Message_SystemActivity.SendQuestCheckIn();
                break;

            case ActivityWelfareType.DailyQuest:
                LuaCavManager.RefreshCanvas(UIRootType.PopActivity, 0);
                break;

            case ActivityWelfareType.DailyVit:
                Message_SystemActivity.SendQuestDailyVit();
                break;

            case ActivityWelfareType.AchievementQuest:
                LuaCavManager.RefreshCanvas(UIRootType.PopActivity, 0);
                break;

            case ActivityWelfareType.WeekVip:
                // The VIP ids sent here are the same 1/2/3 keys used by GetVipState and
                // SetVipTabInfoBuy.
                Message_SystemActivity.SendVipInfo(1);
                break;

            case ActivityWelfareType.MonthVip:
                Message_SystemActivity.SendVipInfo(2);
                break;

            case ActivityWelfareType.SuperVip:
                Message_SystemActivity.SendVipInfo(3);
                break;
            case ActivityWelfareType.Package:
                LuaCavManager.RefreshCanvas(UIRootType.PopActivity, 0);
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// 请求-活动面板
    /// </summary>
    public void PostActivityPanel()
    {
        SystemActivityManager.getInstance().isNeedRest = true;
        // The activity panel always reopens on the notice page.
        CurrentNoticeType = ActivityNoticeType.Notice;
        Message_SystemActivity.SendActivityNotice();
    }

    #region 小红点

    /// <summary>
    /// 刷新 活动 小红点状态
    /// </summary>
    public void RefreshActivityRedPoint()
    {
        // Cleared first, so the flag drops when no target tab has a finished activity; the loop
        // stops at the first tab with hasActDone.
        HasTargetRwd = false;
        for (int i = 0; i < activityTargetTabs.Count; i++)
        {
            if (activityTargetTabs[i].hasActDone)
            {
                HasTargetRwd = true;
                return;
            }
        }
    }

    /// <summary>
    /// 重置指定VIP状态
    /// </summary>
    public void PostRefreshCurVip()
    {
        // Re-requests only when the current welfare page is a VIP tier, and then clears popOthWin;
        // other pages leave both untouched.
        if (CurrentQuestType == ActivityWelfareType.WeekVip
            || CurrentQuestType == ActivityWelfareType.MonthVip
            || CurrentQuestType == ActivityWelfareType.SuperVip)
        {
            SystemActivityManager.getInstance().PostGetQuestPanel(CurrentQuestType);
            popOthWin = false;
        }

    }

    /// <summary>
    /// 福利小红点状态
    /// </summary>
    /// <returns><c>true</c>, if activity red point was hased, <c>false</c> otherwise.</returns>
    public bool HasActivityRedPoint()
    {
        bool state = false;
        // Checks every index from 0 to 7 as an ActivityWelfareType and returns at the first one
        // with a red dot.
        for (int i = 0; i < 8; i++)
        {
            if (GetRedPointState((ActivityWelfareType)i))
            {
                return true;
            }
        }
        return state;
    }

    /// <summary>
    /// 活动小红点状态
    /// </summary>
    /// <returns><c>true</c>, if notice red point was hased, <c>false</c> otherwise.</returns>
    public bool HasNoticeRedPoint()
    {
        // The conditional operator binds after ||, so the result is true when HasTargetRwd,
        // HasPackageRedPoint or any VIP tier's red dot is true.
        return HasTargetRwd || HasPackageRedPoint ? true : GetRedPointState(ActivityWelfareType.WeekVip) 
            || GetRedPointState(ActivityWelfareType.MonthVip) || GetRedPointState(ActivityWelfareType.SuperVip);
    }

    /// <summary>
    /// 获取启动对应功能的小红点状态
    /// </summary>
    /// <returns><c>true</c>, if red point state was gotten, <c>false</c> otherwise.</returns>
    /// <param name="type">Type.</param>
    public bool GetRedPointState(ActivityWelfareType type)
    {
        switch (type)
        {
            case ActivityWelfareType.CheckIn:
                // Goes through the property, so a null checkInInfo is replaced rather than
                // dereferenced.
                return CheckInInfo.CanGain;

            case ActivityWelfareType.DailyQuest:
                return false;

            case ActivityWelfareType.DailyVit:
                return HasDailyVit;

            case ActivityWelfareType.WeekVip:
                // A VIP tier shows a dot when its state is Gain or its package tab is not bought.
                // GetVipIsBuy also returns false when no tab exists for the tier, so a missing tab
                // shows the dot too.
                return GetVipState(1) == QuestState.Gain || GetVipIsBuy(ActivityWelfareType.WeekVip) == false;

            case ActivityWelfareType.MonthVip:
                return GetVipState(2) == QuestState.Gain || GetVipIsBuy(ActivityWelfareType.MonthVip) == false;

            case ActivityWelfareType.SuperVip:
                return GetVipState(3) == QuestState.Gain || GetVipIsBuy(ActivityWelfareType.SuperVip) == false;

            case ActivityWelfareType.AchievementQuest:
                // The achievement dot comes straight from QuestManager.
                return QuestManager.Instance.GetQuestStatus(QuestInfo.QuestType.Achievement);

            default:
                break;
        }
        return false;
    }
    #endregion

    /// <summary>
    /// 购买活动包
    /// </summary>
    /// <param name="dt">Dt.</param>
    public void BuyPakcage(DataPackage dt)
    {
        // Recharge packages pay through Message_Pay with the product code and the price truncated
        // to int. The three VIP tiers send no package id; other packages add packageId.
        if (dt.IsRecharge())
        {
            string code = dt.payProductCode;

            if (dt.packageUIType == PackageUIType.WeekVip
                || dt.packageUIType == PackageUIType.MonthVip
                || dt.packageUIType == PackageUIType.SuperVip)
            {
                Message_Pay.SendRMBPayMsg(null, code, (int)dt.price);
            }
            else
            {
                Message_Pay.SendRMBPayMsg(null, code, (int)dt.price, 0, 0, dt.packageId);
            }

        }
        else
        {
            // Non-recharge packages are bought with items; the amount comes from
            // ResourceManager.GetItemNeedNum for itemId and ItemNeedNum.
            Message_Item.SendBuyResPacket(dt.packageId, ResourceManager.GetItemNeedNum(dt.itemId, dt.ItemNeedNum));
        }
    }

    /// <summary>
    /// 活动页签数量
    /// </summary>
    /// <returns>The tab length.</returns>
    public int GetActivityTabLength()
    {
        // One fixed tab, plus every target tab, plus only the visible package tabs. For example, 2
        // target tabs and 3 package tabs, one of them bought and hidden, give 1 + 2 + 2 = 5.
        return 1 + activityTargetTabs.Count + GetTargetPackageTabs().Count;
    }

    /// <summary>
    /// 获取-显示的任务页签
    /// </summary>
    /// <returns>The quest tabs.</returns>
    public List<ActivityWelfareTabInfo> GetQuestTabs()
    {
        var list = new List<ActivityWelfareTabInfo>();
        for (int i = 0; i < activityWelfareTabs.Count; i++)
        {
            // A tab is shown only if its type is open and it is either always shown or not yet
            // bought.
            if (GetActivityOpenState(activityWelfareTabs[i].type))
            {
                //福利包类型 只要购买后 就不显示
                if (activityWelfareTabs[i].isAlwaysShow ||
                    !activityWelfareTabs[i].isBuy)
                {
                    list.Add(activityWelfareTabs[i]);
                }
            }
        }

        return list;
    }

    /// <summary>
    /// 获取-显示出来的目标和活动包
    /// </summary>
    /// <returns>The target package tabs.</returns>
    public List<ActivityWelfareTabInfo> GetTargetPackageTabs()
    {
        var list = new List<ActivityWelfareTabInfo>();
        // Same visibility rule as GetQuestTabs, applied to the package tabs taken from actTabs.
        for (int i = 0; i < targetPackageTabs.Count; i++)
        {
            if (GetActivityOpenState(targetPackageTabs[i].type))
            {
                //福利包类型 只要购买后 就不显示
                if (targetPackageTabs[i].isAlwaysShow ||
                    !targetPackageTabs[i].isBuy)
                {
                    list.Add(targetPackageTabs[i]);
                }
            }
        }

        return list;
    }

    /// <summary>
    /// 是否已购买过 周/月/年 不显示,则表示在活动或福利包显示则购买 否则表示已购
    /// </summary>
    /// <returns><c>true</c>, if vip is buy was gotten, <c>false</c> otherwise.</returns>
    /// <param name="type">Type.</param>
    public bool GetVipIsBuy(ActivityWelfareType type)
    {
        // Searches the package tabs from actTabs, not the welfare list; if no tab is found, the
        // result is false.
        ActivityWelfareTabInfo info = GetWelfareTabInfo(type, false);
        if (info != null)
        {
            return info.isBuy;
        }

        return false;
    }

    /// <summary>
    /// 获取活动/福利信息
    /// </summary>
    /// <returns>The package quest info.</returns>
    /// <param name="type">Type.</param>
    /// <param name="isWelfare">If set to <c>true</c> is welfare.</param>
    public ActivityWelfareTabInfo GetWelfareTabInfo(ActivityWelfareType type, bool isWelfare = true)
    {
        List<ActivityWelfareTabInfo> activityList = new List<ActivityWelfareTabInfo>();

        // true searches activityWelfareTabs and false searches the package tabs built from
        // actTabs; the first tab of the type wins, and null is returned when there is none.
        if (isWelfare)
        {
            activityList = activityWelfareTabs;
        }
        else
        {
            activityList = targetPackageTabs;
        }

        for (int i = 0; i < activityList.Count; i++)
        {
            if (activityList[i].type == type)
            {
                return activityList[i];
            }
        }

        return null;
    }

    /// <summary>
    /// 获取 活动包Tab数据
    /// </summary>
    /// <returns>The active package tab info.</returns>
    /// <param name="type">Type.</param>
    public ActivityWelfareTabInfo GetActPackageTabInfo(ActivityWelfareType type)
    {
        // Same lookup as GetWelfareTabInfo with isWelfare set to false.
        List<ActivityWelfareTabInfo> activityList = targetPackageTabs;

        for (int i = 0; i < activityList.Count; i++)
        {
            if (activityList[i].type == type)
            {
                return activityList[i];
            }
        }

        return null;
    }

    /// <summary>
    /// 获取当前选中页面
    /// </summary>
    /// <returns>The current tab info.</returns>
    public ActivityTargetTabInfo GetCurrentTabInfo()
    {
        return GetTabInfoById(ActivityTabId);
    }

    /// <summary>
    /// 页面信息
    /// </summary>
    /// <returns>The tab info.</returns>
    /// <param name="id">Identifier.</param>
    public ActivityTargetTabInfo GetTabInfoByIndex(int id)
    {
        // Here id is a position in the target-tab view, unlike GetTabInfoById, which matches the
        // id field.
        if (activityTargetTabs.ContianIndex(id))
        {
            return activityTargetTabs[id];
        }

        return null;
    }

    public ActivityTargetTabInfo GetTabInfoById(int id)
    {
        // Returns the first tab whose id matches, or null when none does.
        foreach (ActivityTargetTabInfo info in activityTargetTabs)
        {
            if (info.id == id)
                return info;
        }

        return null;
    }

    /// <summary>
    /// 获取目标列表
    /// </summary>
    /// <returns>The tab info.</returns>
    /// <param name="id">Identifier.</param>
    public List<ActivityTargetInfo> GetTabInfo(int id)
    {
        // Returns the tab's own activityList rather than a copy, so callers change it in place.
        foreach (ActivityTargetTabInfo info in activityTargetTabs)
        {
            if (info.id == id)
                return info.activityList;
        }

        return null;
    }
    #region 返回刷新
    /// <summary>
    /// 刷新页面
    /// </summary>
    public void RefreshCurTargetPanel()
    {
        ActivityTargetTabInfo tabInfo = SystemActivityManager.getInstance().GetTabInfoById(ActivityTabId);
        // Sorts in place, using the default comparer of the element type, before the redraw so the
        // page shows the new order.
        tabInfo.activityList.Sort();
        LuaCavManager.RefreshCanvas(UIRootType.PopActivity);
    }

    /// <summary>
    /// 刷新每日体力
    /// </summary>
    public void RefreshVit()
    {
        // Acts only while PopActivity is the current canvas with the welfare root on the daily
        // stamina page; otherwise nothing is sent.
        if (LuaCavManager.GetCurrentCavType() == UIRootType.PopActivity &&
          SystemActivityManager.getInstance().CurrentActRootType == ActivityRootType.Welfare &&
          SystemActivityManager.getInstance().CurrentQuestType == ActivityWelfareType.DailyVit)
        {
            // The redraw happens in the callback, after the red point list reply arrives.
            Message_SystemActivity.SendRedPointList(() =>
            {
                LuaCavManager.RefreshCanvas(UIRootType.PopActivity);
            });
        }
    }

    /// <summary>
    /// 刷新后台活动的响应
    /// </summary>
    public void RefreshBgActivityRedPoint()
    {
        // Requests the red point list, with no callback, only while the Backgroud canvas is
        // current.
        if (LuaCavManager.GetCurrentCavType() == UIRootType.Backgroud)
        {
            Message_SystemActivity.SendRedPointList(null);
        }
    }
    #endregion
}
