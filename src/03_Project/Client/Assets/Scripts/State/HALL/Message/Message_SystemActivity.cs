/*
 * Request and reply handlers for the activity, welfare, check-in, daily vitality, achievement and
 * redeem-code screens. Each SendX posts a request keyed by a command id, often with an extra
 * parameter. The matching handler checks the reply with PackNormalMessage and reads fields in the
 * order the server writes them. It then rebuilds state in SystemActivityManager, QuestManager or
 * CheckInManager and refreshes the UI. Handlers that need the request's parameter fetch it with
 * GetParas, which works only while that command is pending. Claim replies usually re-send the
 * matching info request so the screen shows fresh state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public static class Message_SystemActivity
{
    private static int tempDailyVitId = 0; //记录领取的活力奖励

    #region 所有红点

    /// <summary>
    /// doneAct is stored as the request parameter; RcvRedPointList fetches it back and runs it once
    /// every flag is applied.
    /// </summary>
    public static void SendRedPointList(UnityAction doneAct = null)
    {
        Hashtable hs = MessageUtil.PackHashMessageBase(1507);
        
        HttpClient.getInstance().post(hs, (short)1507, doneAct);
    }

    /// <summary>
    /// Reads fourteen single bytes in wire order; a failed reply changes no state and runs no
    /// callback.
    /// </summary>
    public static void RcvRedPointList(Notification notify)
    {
        ByteMessage b;
        if (!MessageUtil.PackNormalMessage(out b, notify)) return;

        object p = ServerLoadingManager.getInstance().GetParas(1507);
        UnityAction onDone = null;
        if (p != null)
        {
            onDone = p as UnityAction;
        }

        byte checkInReward = b.readByte();
        byte dailyVitReward = b.readByte();
        
        byte week = b.readByte();
        byte month = b.readByte();
        byte super = b.readByte();

        byte targetReward = b.readByte();
        
        byte weekGain = b.readByte();
        byte monthGain = b.readByte();
        byte superGain = b.readByte();
        
        // These three bytes are not used here but must be read so the last two land on the right
        // fields.
        b.readByte();
        b.readByte();
        b.readByte();

        byte isVip = b.readByte();
        byte activityPackageRedPoint = b.readByte();
        
        //由于充值卡还未开放, 假如上述变量有info, 则充值卡会出现红点的提示, 因此 这里需要控制一下
        if (!GameManager.openWeekCard)
        {
            week = 0;
            weekGain = 0;
        }
        if (!GameManager.openMonthCard)
        {
            month = 0;
            monthGain = 0;
        }
        if (!GameManager.openPermentCard)
        {
            super = 0;
            superGain = 0;
        }
        

        SystemActivityManager tmpSystemActivityMgr = SystemActivityManager.getInstance();

        //签到数据
        tmpSystemActivityMgr.CheckInInfo.SetGainState(checkInReward);
        tmpSystemActivityMgr.HasDailyVit = dailyVitReward.ToBool();
        // Slots 1, 2 and 3 are the week, month and permanent cards. Each raw byte is cast to
        // QuestState, and cards zeroed above pass 0.
        tmpSystemActivityMgr.SetVipState(1, (QuestState)week);
        tmpSystemActivityMgr.SetVipState(2, (QuestState)month);
        tmpSystemActivityMgr.SetVipState(3, (QuestState)super);
        tmpSystemActivityMgr.HasTargetRwd = targetReward.ToBool();
        tmpSystemActivityMgr.HasPackageRedPoint = activityPackageRedPoint.ToBool();

        tmpSystemActivityMgr.SetActivityOpenState(ActivityWelfareType.WeekVip, weekGain.ToBool());
        tmpSystemActivityMgr.SetActivityOpenState(ActivityWelfareType.MonthVip, monthGain.ToBool());
        tmpSystemActivityMgr.SetActivityOpenState(ActivityWelfareType.SuperVip, superGain.ToBool());

        tmpSystemActivityMgr.isVip = isVip.ToBool();

        // Runs the caller's callback only after all red-point state is in place, then redraws red
        // points.
        BpUtil.DoAction(onDone);
        LuaCavManager.BgRedPointRefresh();
    }

    #endregion
    
    #region 礼包
    
    /// <summary>
    /// The tab to open travels as the request parameter, CheckIn when none is given.
    /// </summary>
    public static void SendWelfareTab(ActivityWelfareType type = ActivityWelfareType.CheckIn)
    {
        MessageUtil.Post(1515, null, type);
    }

    public static void RcvWelfareTab(Notification notify)
    {
        ByteMessage b;
        object p = ServerLoadingManager.getInstance().GetParas(1515);
        
        if (!MessageUtil.PackNormalMessage(out b, notify)) return;
        
        List<ActivityWelfareTabInfo> temp = SystemActivityManager.getInstance().activityWelfareTabs;
        // The shared tab list is cleared and refilled from a short count, then ordered with the
        // element type's default comparison.
        temp.Clear();

        short actNum = b.readShort();

        for (int i = 0; i < actNum; i++)
        {
            temp.Add(new ActivityWelfareTabInfo(b));
        }

        temp.Sort();

        // With a parameter the welfare page opens on that tab; without one it opens on its default
        // tab.
        if (p != null)
        {
            LuaCavManager.PushCavNode(UIRootType.PopActivity, ActivityRootType.Welfare,
                (ActivityWelfareType) p);
        }
        else
        {
            LuaCavManager.PushCavNode(UIRootType.PopActivity, ActivityRootType.Welfare);
        }
    }
    
    #endregion
    

    #region 福利活动类

    /// <summary>
    /// 获取活动tab页数据
    /// </summary>
    public static void SendTargetTab()
    {
        Hashtable hs = MessageUtil.PackHashMessageBase(1502);
        HttpClient.getInstance().post(hs, (short)1502);
    }

    /// <summary>
    /// The reply has two sections, each led by a short count: target tabs, each prefixed by an int
    /// tab id, then welfare tabs. Both go into the one actTabs list and are sorted together.
    /// Setting isActivityInit stops RcvActivityNotice from requesting this again.
    /// </summary>
    public static void RcvTargetTab(Notification notify)
    {
        ByteMessage b;
        if (!MessageUtil.PackNormalMessage(out b, notify)) return;

        short num = b.readShort();
        List<ActivityTabBase> temp = SystemActivityManager.getInstance().actTabs;
        temp.Clear();

        //活动部分数据
        for (int i = 0; i < num; i++)
        {
            int tabId = b.readInt();
            temp.Add(new ActivityTargetTabInfo(tabId, b));
        }
        
        //礼包部分数据
        num = b.readShort();

        for (int i = 0; i < num; i++)
        {
            temp.Add(new ActivityWelfareTabInfo(b));
        }

        temp.Sort();

        LuaCavManager.RefreshCanvas(UIRootType.PopActivity);

        SystemActivityManager.getInstance().isActivityInit = true;
    }

    /// <summary>
    /// 获取活动详细信息
    /// </summary>
    /// <param name="id"></param>
    public static void SendActivityTargetInfo(int id)
    {
        Hashtable hs = MessageUtil.PackHashMessageBase(1500);
        // The tab id is sent as titleGroup and also kept as the parameter, so
        // RcvActivityTargetInfo knows which tab the list belongs to.
        hs.Add("titleGroup", id);

        HttpClient.getInstance().post(hs, (short)1500, id);
    }

    public static void RcvActivityTargetInfo(Notification notify)
    {
        ByteMessage b;
        if (!MessageUtil.PackNormalMessage(out b, notify)) return;

        // The int cast needs the 1500 request to still be pending, since GetParas returns null
        // once it is removed.
        int tabId = (int) ServerLoadingManager.getInstance().GetParas(1500);
        short num = b.readShort();
        ActivityTargetTabInfo tabInfo = SystemActivityManager.getInstance().GetTabInfoById(tabId);
       
        List<ActivityTargetInfo> temp = tabInfo.activityList;
        temp.Clear();

        for (int i = 0; i < num; i++)
        {
            temp.Add(new ActivityTargetInfo(b));
        }

        // Entries are rebuilt in place on the tab object and sorted with CompareCmd.DoCompare.
        temp.Sort(CompareCmd.DoCompare);
        
        bool hasActDone = tabInfo.hasActDone;
        
        LuaCavManager.RefreshCanvas(UIRootType.PopActivity);
    }

    /// <summary>
    /// 领取
    /// </summary>
    /// <param name="info"></param>
    public static void SendTargetGain(ActivityTargetInfo info)
    {
        Hashtable hs = MessageUtil.PackHashMessageBase(1510);
        hs.Add("activeId", info.id);
        hs.Add("seasonId", info.seasonId);
        HttpClient.getInstance().post(hs, (short)1510, info);
    }

    public static void RcvTargetGain(Notification notify)
    {
        ByteMessage b;
        if (!MessageUtil.PackNormalMessage(out b, notify)) return;

        // The ActivityTargetInfo passed to SendTargetGain is marked Already in place, so the
        // refreshed panel shows it claimed without another request.
        object p = ServerLoadingManager.getInstance().GetParas(1510);
        if (p != null)
        {
            ActivityTargetInfo info = p as ActivityTargetInfo;
            info.status = ActivityStatus.Already;
        }

        GameManager.RegisterRwdPanel(ExtensionFunction.GetLanguage("activity_tip11"));
        SystemActivityManager.getInstance().RefreshCurTargetPanel();
    }

    #endregion

    #region 公告类

    public static void SendActivityNotice()
    {
        Hashtable hs = MessageUtil.PackHashMessageBase(1503);
        HttpClient.getInstance().post(hs, (short)1503);
    }

    public static void RcvActivityNotice(Notification notify)
    {
        ByteMessage b;
        // The list is rebuilt only for a valid reply. The canvas refresh and the first-time
        // SendTargetTab run either way, so activity tabs still load after a failed notice reply.
        if (MessageUtil.PackNormalMessage(out b, notify))
        {
            List<ActivityNoticeInfo> temp = SystemActivityManager.getInstance().noticeList;
            temp.Clear();

            short num = b.readShort();
            for (int i = 0; i < num; i++)
            {
                temp.Add(new ActivityNoticeInfo(b));
            }
            temp.Sort(CompareCmd.DoActivityNoticeInfoCompare);
            
        }

        LuaCavManager.RefreshCanvas(UIRootType.PopActivity);

        if (!SystemActivityManager.getInstance().isActivityInit)
        {
            SendTargetTab();
        }
    }

    #endregion

    #region 豪华礼包

    public static void SendVipInfo(int id)
    {
        Hashtable hs = MessageUtil.PackHashMessageBase(1540);
        // productId goes out as a string here, while SendVipGain sends it as an int.
        hs.Add("productId", id.ToString());
        HttpClient.getInstance().post(hs, (short)1540);
    }

    /// <summary>
    /// Layout: a check-in supply flag byte, then one ActivityVipInfo. Both the activity popup and
    /// the VIP view are redrawn, the VIP view with the new info's id.
    /// </summary>
    public static void RcvVipInfo(Notification notify)
    {
        ByteMessage b;
        if (!MessageUtil.PackNormalMessage(out b, notify)) return;

        byte hasCheckInSupply = b.readByte();
        SystemActivityManager.getInstance().SetCheckInSupply(hasCheckInSupply.ToBool());

        SystemActivityManager.getInstance().curVipInfo = new ActivityVipInfo(b);

        LuaCavManager.RefreshCanvas(UIRootType.PopActivity);
        LuaCavManager.RefreshCanvas(UIRootType.VipFirstView, SystemActivityManager.getInstance().curVipInfo.id);
    }

    public static void SendVipGain(int id)
    {
        Hashtable hs = MessageUtil.PackHashMessageBase(1545);
        hs.Add("productId", id);
        HttpClient.getInstance().post(hs, (short)1545, id);
    }

    public static void RcvVipGain(Notification notify)
    {
        ByteMessage b;
        if (!MessageUtil.PackNormalMessage(out b, notify)) return;

        GameManager.RegisterRwdPanel(ExtensionFunction.GetLanguage("tw_50"));

        // The claimed product id comes back as the request parameter. Its state is set to Already
        // at once, and full info for the same id is requested again.
        int id = (int) ServerLoadingManager.getInstance().GetParas(1545);
        SystemActivityManager.getInstance().SetVipState(id, QuestState.Already);
        SendVipInfo(id);
    }

    #endregion


    #region 每日签到

    public static void SendQuestCheckIn()
    {
        Hashtable hs = MessageUtil.PackHashMessageBase(1520);
        HttpClient.getInstance().post(hs, (short)1520);
    }

    /// <summary>
    /// Layout: short current day, byte claim state, then a short count of reward entries. The
    /// reward list is cleared before the refill, so a count of 0 leaves it empty.
    /// </summary>
    public static void RcvQuestCheckIn(Notification notify)
    {
        ByteMessage b;
        if (!MessageUtil.PackNormalMessage(out b, notify)) return;

        CheckInInfo checkInInfo = SystemActivityManager.getInstance().CheckInInfo;
        checkInInfo.currentDay = b.readShort();
        byte state = b.readByte();

        checkInInfo.SetGainState(state);

        List<CheckInRewardInfo> checkInInfos = checkInInfo.checkInInfos;
        checkInInfos.Clear();

        short num = b.readShort();
        for (int i = 0; i < num; i++)
        {
            checkInInfos.Add(new CheckInRewardInfo(b));
        }

        LuaCavManager.RefreshCanvas(UIRootType.PopActivity);
    }

    public static void SendCheckInGain()
    {
        Hashtable hs = MessageUtil.PackHashMessageBase(1525);
        HttpClient.getInstance().post(hs, (short)1525);
    }

    public static void RcvCheckInGain(Notification notify)
    {
        ByteMessage b;
        if (!MessageUtil.PackNormalMessage(out b, notify)) return;

        GameManager.RegisterRwdPanel(ExtensionFunction.GetLanguage("tip_get_reward3"));
        // Re-requests check-in data so the claimed day shows its new state.
        SendQuestCheckIn();
    }

    #endregion

    #region 关卡宝绘

    public static void SendChapterPackageGain(int id)
    {
        Hashtable hs = MessageUtil.PackHashMessageBase(CmdConstant.QuestChapterPackageGain);
        hs.Add("chapterId", id);
        HttpClient.getInstance().post(hs, CmdConstant.QuestChapterPackageGain, id);
    }

    public static void RcvChapterPackageGain(Notification notify)
    {
        ByteMessage b;
        if (!MessageUtil.PackNormalMessage(out b, notify)) return;

        GameManager.RegisterRwdPanel(ExtensionFunction.GetLanguage("activity_tip11"));
    }

    #endregion

    #region 每日活力

    public static void SendQuestDailyVit()
    {
        Hashtable hs = MessageUtil.PackHashMessageBase(1530);
        HttpClient.getInstance().post(hs, (short)1530);
    }

    /// <summary>
    /// The reply holds exactly three entries with no count, built with indices 0 to 2. HasDailyVit
    /// is true if any of them can be gained, so one claimable entry out of three is enough.
    /// </summary>
    public static void RcvQuestDailyVit(Notification notify)
    {
        ByteMessage b;
        if (!MessageUtil.PackNormalMessage(out b, notify)) return;

        List<ActivityVitInfo> dailyVitList = SystemActivityManager.getInstance().dailyVitList;
        dailyVitList.Clear();

        for (int i = 0; i < 3; i++)
        {
            dailyVitList.Add(new ActivityVitInfo(i, b));
        }

        bool hasDailyVit = false;
        foreach (var info in dailyVitList)
        {
            if (info.IsCanGain())
                hasDailyVit = true;
        }

        SystemActivityManager.getInstance().HasDailyVit = hasDailyVit;

        LuaCavManager.RefreshCanvas(UIRootType.PopActivity);
    }

    public static void SendQuestDailyVitGain(int id)
    {
        Hashtable hs = MessageUtil.PackHashMessageBase(1535);
        hs.Add("id", id);
        HttpClient.getInstance().post(hs, (short)1535);
        tempDailyVitId = id;
    }

    public static void RcvQuestDailyVitGain(Notification notify)
    {
        ByteMessage b;
        if (!MessageUtil.PackNormalMessage(out b, notify)) return;

        GameManager.RegisterRwdPanel(ExtensionFunction.GetLanguage("activity_tip10"));
        // Re-requesting all three entries recomputes HasDailyVit.
        SendQuestDailyVit();
    }

    #endregion

    #region 每日成就

    /// <summary>
    /// 成就领取
    /// </summary>
    /// <param name="questId"></param>
    public static void SendQuestReceiveMessage(int questId)
    {
        // Built by hand rather than with PackHashMessageBase: actId as a string, the player id and
        // taskCode. questId is also kept as the parameter for the reply.
        Hashtable hs = new Hashtable();
        hs.Add("actId", CmdConstant.AchieveReceive.ToString());
        hs.Add("userId", GameManager._Player.PlayerId);
        hs.Add("taskCode", questId);

        HttpClient.getInstance().post(hs, CmdConstant.AchieveReceive, questId);
    }

    public static void OnQuestReceiveRcvMessage(Notification notify)
    {
        ByteMessage b;
        if (MessageUtil.PackNormalMessage(out b, notify))
        {
            int questId =
                (int) ServerLoadingManager.getInstance().GetParas(CmdConstant.AchieveReceive);

            // Nothing is read from the reply. A local QuestServerInfo with param int.MaxValue and
            // status 3 goes through the same UpdateQuestProcess path that server pushes use.
            QuestServerInfo sInfo = new QuestServerInfo();
            sInfo.id = questId;
            sInfo.param = int.MaxValue;
            sInfo.status = 3;
            
            QuestManager.Instance.UpdateQuestProcess(sInfo);
            LuaCavManager.RefreshCanvas(UIRootType.PopActivity);
            // Only achievement quests are logged as a custom event.
            if (QuestManager.Instance.isAchieveQuest(questId))
            {
                BpBridge.getInstance().DlogCustomEvent("每日成就", questId.ToString(), string.Empty, string.Empty);
            }
        }
    }

    /// <summary>
    /// 成就数据更新
    /// </summary>
    public static void OnQuestProcessBitchUpdate(Notification notify)
    {
        ByteMessage b = notify.GetBm();

        short num = b.readArrLength();

        QuestManager ins = QuestManager.Instance;
        for (short i = 0; i < num; i++)
        {
            QuestServerInfo sInfo = MessagePackFactory.SynaQuestInfoBase(b);

            if (SingletonBase<ConfigDataModel>.getInstance().IsEvoluteQuest(sInfo.id))
            {
                RabbitMergeHelper.UpdateEvoluteQuest(sInfo);
            }
            else
            {
                ins.UpdateQuestProcess(sInfo);
            }
        }
        ins.ResortAchieveContent();
        LuaCavManager.RefreshCanvas(UIRootType.PopActivity);
    }

    #endregion

    #region 签到系统

    public static void OnCheckInDataPushRcv(Notification notify)
    {
        ByteMessage b = notify.GetBm();
        // The whole push body is parsed by CheckInManager.
        CheckInManager.Mgr.InitCheckInData(b);
    }

    public static void SendCheckInRewardMessage()
    {
        Hashtable hs = MessageUtil.PackHashMessageBase(CmdConstant.CheckInReward);
        HttpClient.getInstance().post(hs, CmdConstant.CheckInReward);
    }

    public static void OnCheckInRewardRcv(Notification notify)
    {
        ByteMessage b;
        if (!MessageUtil.PackNormalMessage(out b, notify)) return;

        // Both acknowledgements are set before the current canvas is redrawn.
        CheckInManager.Mgr.SetCurrAck();
        CheckInManager.Mgr.SetRewardAck();
        LuaCavManager.RefreshCurrCanvas();
    }

    #endregion

    #region 兑换码

    public static void SendInvtCodeMessage(string code)
    {
        Hashtable hs = MessageUtil.PackHashMessageBase(CmdConstant.InvtCode);
        hs.Add("exchangeCode", code);
        HttpClient.getInstance().post(hs, CmdConstant.InvtCode);
    }

    public static void OnInvtCodeRcv(Notification notify)
    {
        ByteMessage b;
        // On success a one-shot listener waits for the reward event. On failure the reply holds an
        // int error code whose decimal text is the word id for the tip.
        if (MessageUtil.PackNormalMessage(out b, notify))
        {
            ResourceManager.ResisterRewardEvt(OnInvtRewardRcv);
        }
        else
        {
            string tip = b.readInt().ToString();
            GameManager.DynamicWin.ShowTips(ConfigDataModel.getInstance().GetBpWordById(tip));
        }
    }

    /// <summary>
    ///     兑换奖励
    /// </summary>
    /// <param name="clt"></param>
    private static void OnInvtRewardRcv(RewardLocalCollection clt)
    {
        // Unregisters itself first so each redeemed code shows its rewards once.
        ResourceManager.UnResisterRewardEvt(OnInvtRewardRcv);
        DalsarexEventController.AddRewardInfoToPlan(clt, LanguageConstantType.tip_get_reward_6);
    }


    #endregion

    #region 登录礼包弹窗

    //登录之后发送请求
    public static void SendLoginPackagePop()
    {
        MessageUtil.Post(1517);
    }

    public static void RcvLoginPackagePop(Notification notify)
    {
        ByteMessage b;
        if (!MessageUtil.PackNormalMessage(out b, notify)) return;
        // An id of 0 means no package to recommend; the popup also needs openRecommendBuyPop.
        int id = b.readInt();
        if (id != 0&&GameManager.openRecommendBuyPop)
        {
            LuaCavManager.PushCavNode(UIRootType.RecommendPackage,id);
        }

    }

    #endregion

}
