/*
 * Static handlers for the aircraft core ("飞行器") commands: each Send method builds a Hashtable
 * holding actId, userId and the command's own fields and posts it with a context object. The
 * matching Rcv method unpacks the reply and reads that context back through
 * ServerLoadingManager.GetParas, keyed by the same command id. Replies are read field by field
 * from one ByteMessage, so each handler's read order has to match the server's layout exactly.
 * Results go into the shared NitroCoreInfoController singleton and the player object, after which
 * the open Lua canvases are refreshed and, for one publisher value, analytics events are logged.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using ColorTool = BpColorTool;
/// <summary>
/// 重设过后的服务器消息分发
/// </summary>
public static class Message_Core
{
    #region 飞行器
    public static void OnNitroCoreListRcv(Notification notify)
    {
        // The controller is cleared before the list is parsed, so a resent list replaces the old
        // data instead of merging with it.
        NitroCoreInfoController.Clear();

        ByteMessage msgRcv = notify.GetBm();

        NitroCoreInfoController.Instance.ConstrucstCoreData(msgRcv);
    }

    #region 飞行器升级
    public static void SendNitroUpgradeMessage(int coreId, byte isOneKey = 0, object luaFunc = null)
    {
        Hashtable hashtable = new Hashtable();
        hashtable.Add("actId", CmdConstant.CoreUpgrade.ToString());
        hashtable.Add("userId", GameManager._Player.PlayerId);
        hashtable.Add("isOneKeyUpgrade", isOneKey);//是否一键升级
        hashtable.Add("nitroCoreCode", coreId);

        // The array {coreId, luaFunc} is the context that OnNitroUpgradeRcv reads back, and it
        // expects the callback at index 1.
        HttpClient.getInstance().post(hashtable, CmdConstant.CoreUpgrade, new object[] { coreId, luaFunc });
    }
    public static void OnNitroUpgradeRcv(Notification notify)
    {
        ByteMessage msgRcv;
        if (MessageUtil.PackNormalMessage(out msgRcv, notify))
        {
            // Only the callback is taken from the stored context; the core id comes from the reply
            // itself.
            object[] args = ServerLoadingManager.getInstance().GetParas(CmdConstant.CoreUpgrade) as object[];
            int coreId = msgRcv.readInt();
            var info = NitroCoreInfoController.Instance.GetCoreInfo(coreId);
            info.IsHas = true;

            // Black-tech data and level data come next in the stream, in that order, and both have
            // to be read before the rabbit array that follows.
            MessagePackFactory.SyncCoreBlackTec(msgRcv);
            MessagePackFactory.SyncCoreLv(msgRcv, info);

            GuideEventSender.SendCoreUpgradeEvt(info.Id, info.NowLevel);

            //箭靶的服务器主动发消息
            short luckRabbitNum = msgRcv.readArrLength();
            for (short i = 0; i < luckRabbitNum; i++)
            {
                MessagePackFactory.SyncRabbitProp(msgRcv);
            }

            // Next comes a short count of newly unlocked core ids, each one an int, and each is
            // unlocked as a gold purchase.
            var shortNum = msgRcv.readShort();
            for (int i = 0; i < shortNum; i++)
            {
                int cId = msgRcv.readInt();
                NitroCoreInfoController.Instance.CoreUnlock(cId, CoreBuyType.Gold);
            }

            MessagePackFactory.SyncGlobalInfo(msgRcv);

            AudioManager.GetInstance().Play2DEffect(AudioOriginType.sound_ui_upgrade_2);

            LuaCavManager.RefreshCurrCanvas(0);
            LuaCavManager.RefreshCanvas(UIRootType.Core, 0);
            // The callback is only run if it was passed as a UnityAction; any other object at
            // index 1, or a missing entry, makes func null and the callback is skipped.
            UnityAction func = (args != null && args.Length > 1) ? args[1] as UnityAction : null;
            if (func != null)
            {
                func();
            }
            #region
            if (GameManager.publisher == Publisher.QuaveLor)
            {
                // Builds a spec with empty first and last fields, for example level 5 gives " ,5,
                // ".
                string Lv_Spec = " ," + info.NowLevel + ", ";
                BpBridge.getInstance().DlogCustomEvent("飞行器操作", info.Id.ToString(), "升级", Lv_Spec);
            }
            #endregion
        }
    }
    #endregion
    #region 飞行器装备
    public static void SendNitroWearMessage(int coreId)
    {
        Hashtable hashtable = new Hashtable();
        hashtable.Add("actId", CmdConstant.CoreWear.ToString());
        hashtable.Add("userId", GameManager._Player.PlayerId);
        hashtable.Add("nitroCoreCode", coreId);

        // The core id is saved as the context because the wear reply does not repeat it.
        HttpClient.getInstance().post(hashtable, CmdConstant.CoreWear, new object[] { coreId });
    }

    /// <summary>
    /// 装备时的检查
    /// </summary>
    public static void OnNitroWearRcv(Notification notify)
    {
        // The id is taken from the saved context, not from the reply, and then becomes the worn
        // core once the reply succeeds.
        object[] g = ServerLoadingManager.getInstance().GetParas(CmdConstant.CoreWear) as object[];
        int coreId = (int)g[0];

        ByteMessage msgRcv;
        if (MessageUtil.PackNormalMessage(out msgRcv, notify))
        {
            NitroCoreInfoController.Instance.OnWearedCore = coreId;

            //箭靶的服务器主动发消息
            short luckRabbitNum = msgRcv.readArrLength();
            for (short i = 0; i < luckRabbitNum; i++)
            {
                MessagePackFactory.SyncRabbitProp(msgRcv);
            }

            GuideEventSender.SendCoreWeardEvt(coreId);

            LuaCavManager.RefreshCurrCanvas(0);
            #region
            if (GameManager.publisher == Publisher.QuaveLor)
            {
                string equipment_Spec = " , , ";
                BpBridge.getInstance().DlogCustomEvent("飞行器操作", coreId.ToString(), "装备", equipment_Spec);
            }
            #endregion
        }
    }

    #endregion
    #region 飞行器-体力
    public static void SendNitroEnergyPurchaseMessage()
    {
        Hashtable hashtable = new Hashtable();
        hashtable.Add("actId", CmdConstant.CoreEnergyPurchase.ToString());
        hashtable.Add("userId", GameManager._Player.PlayerId);

        HttpClient.getInstance().post(hashtable, CmdConstant.CoreEnergyPurchase, null);
    }
    public static void OnNitroEnergyPurchaseRcv(Notification notify)
    {
        ByteMessage msgRcv;
        if (MessageUtil.PackNormalMessage(out msgRcv, notify))
        {
            GameManager._Player.GetEnergyInfo().FullEnergyAfterPurchase();
            LuaCavManager.RefreshCurrCanvas(0);
        }
    }
    #endregion
    #region 飞行器-锻造
    public static void SendNitroForgeMessage(int coreId)
    {
        Hashtable hashtable = new Hashtable();
        hashtable.Add("actId", CmdConstant.CoreForge.ToString());
        hashtable.Add("userId", GameManager._Player.PlayerId);
        hashtable.Add("nitroCoreCode", coreId);

        // No context is stored because the forge reply starts with the core id itself.
        HttpClient.getInstance().post(hashtable, CmdConstant.CoreForge, null);
    }
    public static void OnNitroForgeRcv(Notification notify)
    {
        ByteMessage msgRcv;
        if (MessageUtil.PackNormalMessage(out msgRcv, notify))
        {
            int coreId = msgRcv.readInt();
            NitroCoreInfo info = NitroCoreInfoController.Instance.GetCoreInfo(coreId);
            // The summon cost is spent locally and the core is flagged unlocked before its level
            // data is read from the reply.
            info.SpendForSummon();
            info.IsUnlocked = true;

            MessagePackFactory.SyncCoreLv(msgRcv, info);

            GuideEventSender.SendCoreForgeEvt(info.Id);
            LuaCavManager.RefreshCurrCanvas(0);

            // Queues the core's reward display once the UI refresh has run.
            DalsarexEventController.AddCoreRewardInfoToPlan(info.Id);
        }
    }
    #endregion
    #region 飞行器修理
    public static void SendNitroRepairMessage(int coreId)
    {
        Hashtable hashtable = new Hashtable();
        hashtable.Add("actId", CmdConstant.CoreRepair.ToString());
        hashtable.Add("userId", GameManager._Player.PlayerId);
        hashtable.Add("nitroCoreCode", coreId);

        // Here the context is a boxed int, and OnNitroRepairRcv casts it straight back with (int).
        HttpClient.getInstance().post(hashtable, CmdConstant.CoreRepair, coreId);
        // Each post overwrites the player's onResRcvComplete, so the callback from the most recent
        // send is the one kept.
        GameManager._Player.onResRcvComplete = () =>
        {
            LuaCavManager.RefreshCurrCanvas(UIRootType.Rabbit);
        };
    }
    /// <summary>
    /// Same request as SendNitroRepairMessage, except that the completion callback comes from the
    /// caller instead of a Rabbit canvas refresh.
    /// </summary>
    public static void SendNitroRepairMessage1(int coreId, UnityAction onComplete)
    {
        Hashtable hashtable = new Hashtable();
        hashtable.Add("actId", CmdConstant.CoreRepair.ToString());
        hashtable.Add("userId", GameManager._Player.PlayerId);
        hashtable.Add("nitroCoreCode", coreId);

        HttpClient.getInstance().post(hashtable, CmdConstant.CoreRepair, coreId);
        GameManager._Player.onResRcvComplete = onComplete;
    }
    public static void OnNitroRepairRcv(Notification notify)
    {
        ByteMessage msgRcv;
        if (MessageUtil.PackNormalMessage(out msgRcv, notify))
        {
            int coreId = (int)ServerLoadingManager.getInstance().GetParas(CmdConstant.CoreRepair);
            NitroCoreInfo info = NitroCoreInfoController.Instance.GetCoreInfo(coreId);
            // Fatigue is restored locally as soon as the reply succeeds; the reply body only
            // carries rabbit props.
            info.FullFatigueAfterPurchase();

            //箭靶的服务器主动发消息
            short luckRabbitNum = msgRcv.readArrLength();
            for (short i = 0; i < luckRabbitNum; i++)
            {
                MessagePackFactory.SyncRabbitProp(msgRcv);
            }
        }
    }
    #endregion
    #region 飞行器升星
    public static void SendNitroEvoluteMessage(int coreId, UnityAction func)
    {
        Hashtable hashtable = new Hashtable();
        hashtable.Add("actId", CmdConstant.CoreEvolute.ToString());
        hashtable.Add("userId", GameManager._Player.PlayerId);
        hashtable.Add("nitroCoreCode", coreId);

        HttpClient.getInstance().post(hashtable, CmdConstant.CoreEvolute, new object[] { coreId, func });
    }
    public static void OnNitroEvoluteRcv(Notification notify)
    {
        ByteMessage msgRcv;
        if (MessageUtil.PackNormalMessage(out msgRcv, notify))
        {
            object[] p = ServerLoadingManager.getInstance().GetParas(CmdConstant.CoreEvolute) as object[];
            int coreId = (int)p[0];
            UnityAction func = p[1] as UnityAction;

            var info = NitroCoreInfoController.Instance.GetCoreInfo(coreId);
            info.SpendForEvolute();
            // The current star's attribute addition is stored before NowStar is incremented, so
            // LastStarAddition holds the value from the previous star.
            info.LastStarAddition = info.StarInfo.attAddition;
            info.NowStar++;

            MessagePackFactory.SyncCoreLv(msgRcv, info);
            // After the level data come two ints, the dark-matter id and then its property value.
            int btStarID = msgRcv.readInt();
            info.btStarID = btStarID;//暗物质ID
            int btStarProperty = msgRcv.readInt();
            info.btStarProperty = btStarProperty;//暗物质属性数值

            //箭靶的服务器主动发消息
            short luckRabbitNum = msgRcv.readArrLength();
            for (short i = 0; i < luckRabbitNum; i++)
            {
                MessagePackFactory.SyncRabbitProp(msgRcv);
            }

            //协议里直接汇报解锁 是否有**体力 普通结算的时候会汇报解锁
            var shortNum = msgRcv.readShort();
            for (int i = 0; i < shortNum; i++)
            {
                int cId = msgRcv.readInt();
                NitroCoreInfoController.Instance.CoreUnlock(cId, CoreBuyType.Gold);
            }

            if (func != null)
            {
                func();
            }
            #region
            if (GameManager.publisher == Publisher.QuaveLor)
            {
                // Example: reaching star 3 gives the spec " , ,3".
                string NewStar_Spec = " , ," + info.NowStar;
                BpBridge.getInstance().DlogCustomEvent("飞行器操作", info.Id.ToString(), "升星", NewStar_Spec);
            }
            #endregion
            // The property value read earlier is applied to the star black-tech entry after
            // logging.
            NitroCoreInfoController.Instance.UpdateBlackTec(CoreBlackTecType.StarPropertry, btStarProperty);
        }
    }
    #endregion
    #region 体力不足发消息
    public static void SendNitroBrokenAsk(UnityAction onCoreFull)
    {
        onCoreFull();
    }
    #endregion
    #region 除比赛场景外的体力不足消息
    public static void OnNitroBrokenRcv(Notification notify)
    {
        ByteMessage msgRcv;
        if (MessageUtil.PackNormalMessage(out msgRcv, notify))
        {
            // The callback stored under OnRaceCoreAsk is run whenever play can go on: when no core
            // is worn, when the fatigue check returns true, or when the player chooses ignore.
            UnityAction func = ServerLoadingManager.getInstance().GetParas(CmdConstant.OnRaceCoreAsk) as UnityAction;
            NitroCoreInfoController instance = NitroCoreInfoController.Instance;

            // An OnWearedCore of zero or less means no core is worn, so there is no fatigue to
            // check.
            if(instance.OnWearedCore <= 0){
                func();
                return;
            }
            CoreFatigueInfo info = instance.GetCoreInfo(instance.OnWearedCore).FatigueInfo;
            // SyncFatigueBroken reads the fatigue data from the reply; a false result leads to the
            // repair prompt.
            bool result = info.SyncFatigueBroken(msgRcv);

            if (result)
            {
                func();
            }
            else
            {
                int cost = instance.GetCoreInfo(instance.OnWearedCore).GoldRepairCost;
                // The core's gold repair cost is inserted into the localized tip_repair_core text.
                string msg = string.Format(ConfigDataModel.getInstance().GetBpWord(LanguageConstantType.tip_repair_core), cost);
                // During a fight the prompt goes onto the race UI stack and repair calls
                // FixOnWearCore with false; elsewhere it uses the normal stack and passes true.
                if (GameManager.CurrState == GameStateType.GameFight)
                {//比赛场景来话
                    LuaCavManager.PushCavNodeInRace(UIRootType.TipMessage, MessageArgsFactory.CreateNormalConfirmArg(
                        msg, "btn_repair".GetLanguage(), "btn_ignore".GetLanguage(),
                        () =>
                        {
                            instance.FixOnWearCore(func, false);
                        }, func));
                }
                else
                {
                    LuaCavManager.PushCavNode(UIRootType.TipMessage, MessageArgsFactory.CreateNormalConfirmArg(
                        msg, "btn_repair".GetLanguage(), "btn_ignore".GetLanguage(),
                        () =>
                        {
                            instance.FixOnWearCore(func, true);
                        }, func));
                }
            }
        }
    }
    #endregion

    #region 购买飞行器
    public static void SendBuyCore(int id)
    {
        short cmdId = 8109;
        Hashtable hashtable = new Hashtable();
        // The buy command uses its own id 8109 instead of a CmdConstant value, and the same id is
        // passed to post.
        hashtable.Add("actId", cmdId.ToString());
        hashtable.Add("userId", GameManager._Player.PlayerId);
        hashtable.Add("nitroCoreCode", id);

        HttpClient.getInstance().post(hashtable, cmdId, null);
    }
    public static void OnCoreBuy(Notification notify)
    {
        ByteMessage msgRcv;
        if (MessageUtil.PackNormalMessage(out msgRcv, notify))
        {
            //偷一下上次的钻石数
            int coreId = msgRcv.readInt();
            NitroCoreInfo info = NitroCoreInfoController.Instance.GetCoreInfo(coreId);
            // The diamond cost is captured before CoreGot changes the core's state, because the
            // logging at the end needs it.
            int costDiamond = 0;
            if (info.BuyType == CoreBuyType.Diamond)
            {
                costDiamond = info.BaseInfo.diamonCost;
            }

            NitroCoreInfoController.Instance.CoreGot(coreId);

            MessagePackFactory.SyncCoreBlackTec(msgRcv);
            MessagePackFactory.SyncCoreLv(msgRcv, info);

            //协议里直接汇报解锁 是否有**体力 普通结算的时候会汇报
            short shortNum = msgRcv.readShort();
            // Unlock entries in this reply carry a byte after each id, and the byte is cast to
            // CoreBuyType; in the upgrade and star handlers every entry is unlocked as gold.
            for (int i = 0; i < shortNum; i++)
            {
                int cId = msgRcv.readInt();
                byte cBuy = msgRcv.readByte();
                NitroCoreInfoController.Instance.CoreUnlock(cId, (CoreBuyType)cBuy);
            }

            MessagePackFactory.SyncGlobalInfo(msgRcv);

            // The bought core is wrapped in a reward item and queued with the purchase-success
            // tip.
            RewardLocalBase reward = ResourceManager.PackRewardBasePara(new RewardItem(coreId, 13));

            RewardLocalCollection nrl = new RewardLocalCollection(reward);
            DalsarexEventController.AddRewardInfoToPlan(nrl, LanguageConstantType.tip_buy_success);

            LuaCavManager.RefreshCurrCanvas(0);
            #region
            if (GameManager.publisher == Publisher.QuaveLor)
            {
                string equipment_Spec = string.Empty;
                if (costDiamond > 0)
                {
                    // The remaining balance passed is the current diamonds minus the cost; for
                    // example 300 diamonds and a cost of 50 logs 250.
                    BpBridge.getInstance().DlogBuy(8, info.Id, 1, 1, costDiamond, GameManager._Player.GetDiamond() - costDiamond, " ");
                    // The spec starts with "2" for a diamond purchase and "1" otherwise, so a gold
                    // buy logs "1, , ".
                    equipment_Spec += "2";
                }
                else
                {
                    equipment_Spec += "1";
                }
                equipment_Spec += ", , ";
                BpBridge.getInstance().DlogCustomEvent("飞行器操作", info.Id.ToString(), "购买", equipment_Spec);
            }
            #endregion
        }
    }
    #endregion
    #endregion
}
