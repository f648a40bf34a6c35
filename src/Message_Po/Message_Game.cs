/*
 * Handles game-level protocol traffic. Static handlers take a Notification, read its ByteMessage
 * field by field and push the values into GameManager, SystemInfoManager, the player, the login
 * scene and popup windows. Send methods build a Hashtable of fields and post it through the
 * HttpClient singleton. Every handler must read fields in the exact order the server writes them,
 * because each read consumes the next bytes and one added, dropped or reordered read shifts every
 * later value. The prewarm reply sets the update URL, server list and server type, then starts the
 * login scene's patch step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using DalsaRexO;
using MyMeta;

/// <summary>
/// 游戏本身的协议通讯 
/// 处理关于本地游戏以及功能的部分
/// </summary>
public class Message_Game : MonoBehaviour
{
    private static UnityAction ok;

    public static void OnGameUnlock(Notification notify)
    {
        // The reply is an array. Each entry starts with a type byte, and ResourceManager reads the
        // rest of that entry from the same message. The handler therefore depends on that call
        // consuming exactly one entry's bytes before the next type byte is read.
        ByteMessage bm = notify.GetBm();

        int count = bm.readArrLength();
        for (int i = 0; i < count; i++)
        {
            byte rewardType = bm.readByte();
            ResourceManager.HanlderUnlockContentFromSrv(rewardType, bm);
        }
    }

    public static void OnSystemUnlockRcv(Notification notify)
    {
        //清除登入前的信息
        SystemInfoManager.Clear();
        if (GameManager.isSkipGuide)
        {
            for (int i = 1; i <= 17; ++i)
            {
                SystemInfoManager.Instance.AddToSystemOpenStatus(i);
            }
        }
        else
        {
            ByteMessage bm = notify.GetBm();
            short counter = bm.readArrLength();
            PlayerManager player = GameManager._Player;
            //系统解锁
            for (short i = 0; i < counter; i++)
            {
                int sysId = bm.readInt();
                SystemInfoManager.Instance.AddToSystemOpenStatus(sysId);
            }

            // A second length-prefixed int array follows the system ids; its elements are read in
            // order after the first array.
            counter = bm.readArrLength();
            for (short i = 0; i < counter; i++)
            {
                int dailySignId = bm.readInt();
            }				
		}
        // Both branches run after the unlock data is stored. During character creation, only the
        // creation scene is flagged; otherwise the game moves on to the homeland scene.
        if(GameManager.CurrState == GameStateType.Create_Player)
        {
            //创建人物通知
            CreatePlayerScene.getInstance().isLoginDataDone = true;
        }
        else
        { 
            //正常登入
            GameManager.ChangeScene(GameStateType.Game_Homeland);
        }
    }

    public static void RcvSystemLockFromQuest(Notification notify)
    {
        ByteMessage bm = notify.GetBm();
        // The list is the manager's own instance and is cleared in place, so any code holding this
        // reference sees the new contents rather than a stale copy.
        List<SystemUnlockFromQuestInfo> systemUnlockFromQuestList = SystemInfoManager.Instance.systemUnlockFromQuestList;
        systemUnlockFromQuestList.Clear();

        QuestManager.Instance.GlobalQuestLv = bm.readInt();
        // The count is a short. Each SystemUnlockFromQuestInfo constructor reads its own fields
        // from the message.
        short sysCount = bm.readShort();
        //系统
        for(int i = 0; i < sysCount; i++)
        {
            systemUnlockFromQuestList.Add(new SystemUnlockFromQuestInfo(bm));
        }
    }

    public static void OnGameAlert(Notification notify)
    {
        ByteMessage bm = notify.GetBm();
        String alertID = bm.readString(); //提示ID

        ConfigDataModel configData = SingletonBase<ConfigDataModel>.getInstance();
        // The alert ID is read before this check, so an alert arriving during loading is consumed,
        // only logged, and never shown.
        if (GameManager.CurrState == GameStateType.Game_Loading)
        {
            //加载场景中的提示 都应当是在 跨过场景后开始启用
            DebugUtils.WLog("Game Alert Come in loading:{0}", alertID);
            return;
        }

        // Alert "10022" gets a server dialog whose action is GameManager.QuitApp, and CurrEvent is
        // re-enabled. Any other ID is looked up in the config word table and shown as plain text.
        if(alertID == "10022")
        {
            UnityAction toDoSth = GameManager.QuitApp;
            MessageServerError alert = MessageArgsFactory.CreateSrvErrorArg(alertID, toDoSth); //默认强制退出
            GameManager.DynamicWin.ShowServerModule(alert);
            GameManager.CurrEvent.enabled = true;
        }
        else
        {
            String alertWord = configData.GetBpWordById(alertID);
            MessageServerError alert = MessageArgsFactory.CreateSrvErrorArg1(alertWord);
            GameManager.DynamicWin.ShowServerModule(alert);
        }
    }

    public static void OnGameAlertPay(Notification notify)
    {
        ByteMessage bm = notify.GetBm();
        int storeCode = bm.readInt();
        int alertID = bm.readInt(); 

        if (GameManager.CurrState == GameStateType.Game_Loading)
        {
            return;
        }
    }


    //同步部分

    //校对互相的时间差
    public static void OnServerTimeRefresh(Notification notify)
    {
        ByteMessage bm = notify.GetBm();
        long serverTick = bm.readLong();
        // The stamina resync runs after the timer has taken the new server tick.
        GameManager._Timer.SyncServerLongTime(serverTick);
        GameManager._Player.GetStamina().SyncStaminaFromClt();
        //同步QQ在线会员
        QQBP.SyncQQOnLine();
    }


    //购买区域

    public static void SendStorePurchase(int id)
    {
        Hashtable des = MessageUtil.PackHashMessageBase(CmdConstant.StorePurchase);
        des.Add("storeCode", id);
        // The store code goes along as the post's extra argument. OnStorePurchaseReceive reads it
        // back through ServerLoadingManager.GetParas under the same command.
        SingletonBase<HttpClient>.getInstance().post(des, CmdConstant.StorePurchase, id);
    }
    public static void OnStorePurchaseReceive(Notification notify)
    {
        ByteMessage bm = null;
        if(MessageUtil.PackNormalMessage(out bm,notify))
        {
            // OnStorePurchaseRewardShow unregisters itself on its first call, so the registration
            // covers one reward event per successful purchase.
            ResourceManager.ResisterRewardEvt(OnStorePurchaseRewardShow);

            int funId = (int)SingletonBase<ServerLoadingManager>.getInstance().GetParas(CmdConstant.StorePurchase);
            DataStore store = SingletonBase<ConfigDataModel>.getInstance().GetSotreInfo(funId);
            int curr = GameManager._Player.GetDiamond();
            if (GameManager.publisher == Publisher.QuaveLor)
            {
                //统计信息
                BpBridge.getInstance().DlogBuy(3, funId, 1, 1, store.price.para, GameManager._Player.GetDiamond() - store.price.para, " ");
            }
        }
    }

    private static void OnStorePurchaseRewardShow(RewardLocalCollection collection)
    {
        ResourceManager.UnResisterRewardEvt(OnStorePurchaseRewardShow);
        //显示奖励
        DalsarexEventController.AddRewardInfoToPlan(collection, LanguageConstantType.tip_buy_success);
    }

    /// <summary>
    ///   请求钻石
    /// </summary>
    public static void SendDiamondListMsg(object luaFunc = null)
    {
        Hashtable des = MessageUtil.PackHashMessageBase(CmdConstant.DiamondStore);
        // luaFunc defaults to null and is passed as the post's extra argument.
        SingletonBase<HttpClient>.getInstance().post(des, CmdConstant.DiamondStore, luaFunc);
    }

    public static void OnDimaondListRcv(Notification notify)
    {
        ByteMessage bm = null;
        if(MessageUtil.PackNormalMessage(out bm, notify))
        {
            GameManager._Player.InitDiamondStoreList(bm);
            GameManager.isRefreshStoreView = true;
            // The store page type held by the GameManager instance is cast to int to select the
            // canvas to refresh.
            LuaCavManager.RefreshCurrCanvas((int)SingletonBase<GameManager>.getInstance().currentStorePageType);
        }
    }
    
    public static void SendGamePrewarm()
    {
        Hashtable des = new Hashtable();
        des.Add("actId", CmdConstant.GamePrewarm);
        des.Add("deviceId", BpBridge.getInstance().GetUUID());
        des.Add("loginType", (int)GameManager.publisher);
        des.Add("buildVer", GlobalConstant.CLIENT_BUILD);
        des.Add("smallChannel", BpBridge.getInstance().GetChannelId());
        // osType is 1 on iOS and 2 on every other platform.
        des.Add("osType", GameManager.isIOS?1:2);
        des.Add("carrier", BpBridge.getInstance().GetCarrier());
        SingletonBase<HttpClient>.getInstance().post(des);
    }

    public static void OnGamePrewarm(Notification notify)
    {
        ByteMessage bm = notify.GetBm();
        int result = bm.readByte();
        // On success the fields are patchRandom, the minimum build, the update URL, the server
        // list and a review byte. On failure, only an alert ID string follows.
        if (result == CmdConstant.CMD_RESULT_SUCCESS)
        {
            GameManager.patchRandom = bm.readInt();
            int lowVer = bm.readInt();
            GameManager.updateURL = bm.readString();

            // The client is blocked only when its build is strictly lower. For example, build 120
            // against a minimum of 121 shows the update dialog, while build 121 passes. The return
            // skips the server list and patching.
            if (GlobalConstant.CLIENT_BUILD < lowVer)
            {
                if (GameManager.publisher == Publisher.QQClient)
                {
                    string toShow = SingletonBase<ConfigDataModel>.getInstance().GetBpWordById("mission_tip_8");
                    // For one publisher the dialog's action is an empty delegate. Every other
                    // publisher gets GameManager.OpenUpdateURL as the action.
                    MessageServerError alert = MessageArgsFactory.CreateSrvErrorArg("ver_fix_qq", toShow, delegate () {
                        //do nothing...
                    });
                    GameManager.DynamicWin.ShowServerModule(alert);
                }
                else
                { 
                    //需要更新重新启动服务器
                    string toShow = SingletonBase<ConfigDataModel>.getInstance().GetBpWordById("tip_btn_update");
                    MessageServerError alert = MessageArgsFactory.CreateSrvErrorArg("10018", toShow, GameManager.OpenUpdateURL);
                    GameManager.DynamicWin.ShowServerModule(alert);
                }
                return;
            }

            List<ServerInfo> loginServerList = new List<ServerInfo>();
            int serverCount = bm.readArrLength();
            // With no servers the handler shows a reconnect dialog and returns before the review
            // byte is read or patching starts.
            if (serverCount == 0)
            {
                MessageServerError alert = MessageArgsFactory.CreateSrvErrorArg("tip_no_server", GameManager.ReconnectServer);
                GameManager.DynamicWin.ShowServerModule(alert);
                return;
            }
            for (int i = 0; i < serverCount; i++)
            {
                ServerInfo serverInfo = new ServerInfo();
                // InitWithBm consumes one server's fields, so the review byte is read only after
                // all servers.
                serverInfo.InitWithBm(bm);
                loginServerList.Add(serverInfo);
            }
            bool isReview = bm.readByte() == 1 ? true : false; //读取的状态信息

            //接下来开始准备补丁
            LoginScene.getInstance().UpdateServerList(loginServerList);

            // A review byte of 1 selects the review server type and sets serverTypeLua to 1. Any
            // other value gives the normal type and 0.
            if (isReview)
            {
                GameManager.serverType = ServerType.AppReview;
                GameManager.serverTypeLua = 1;
            }
            else
            {
                GameManager.serverType = ServerType.Normal;
                GameManager.serverTypeLua = 0;
            }

            //预热之后才开始准备补丁
            LoginScene.getInstance().StartPatch();

        }
        else
        {
            string alertID = bm.readString(); //提示ID
            MessageServerError alert = MessageArgsFactory.CreateSrvErrorArg(alertID, GameManager.ReconnectServer);
            GameManager.DynamicWin.ShowServerModule(alert);
        }
    }

    //App暂停发起
    public static void SendAppPause(GameStateType curr)
    {
        // With no player id yet, no pause report is sent.
        if (GameManager._Player.PlayerId == null)
            return;

        Hashtable des = new Hashtable();
        des.Add("actId", CmdConstant.APP_PAUSE.ToString());
        des.Add("userId", GameManager._Player.PlayerId);
        des.Add("sceneId", (int)curr);


        // Only fight scenes add race details. Endless races report levelId 999 and Ladder races
        // 998 instead of the level's id, followed by the race id and the local player's waypoint
        // group and index. SendAppResume, SendAppQuit and SendCheatRecord build the same block, so
        // a change here has to be repeated there.
        if (curr == GameStateType.GameFight)
        {
            RaceInfo raceInfo = SingletonBase<RaceManager>.getInstance().raceInfo;
            PlayerController yourController = RaceScene.getInstance().GetYourPlayerController();
            if (raceInfo.raceType == RaceType.Endless)
                des.Add("levelId", 999);
            else if (raceInfo.raceType == RaceType.Ladder)
                des.Add("levelId", 998);
            else
                des.Add("levelId", raceInfo.dataLevel.levelId);

            des.Add("levelSeq", raceInfo.raceId); //记录当前的随机种子
            des.Add("wpName", yourController.GetWaypointsName()); //兔兔的路点组ID
            des.Add("wpIndex", yourController.GetCurrentWaypointIndex()); //兔兔所在的索引
        }

        SingletonBase<HttpClient>.getInstance().post(des);
    }

    //App重新恢复启动
    public static void SendAppResume(GameStateType curr)
    {

        if (GameManager._Player.PlayerId == null)
            return;

        Hashtable des = new Hashtable();
        des.Add("actId", CmdConstant.APP_RESUME.ToString());
        des.Add("userId", GameManager._Player.PlayerId);
        des.Add("sceneId", (int)curr);

        //战斗场景进一步获取信息
        if (curr == GameStateType.GameFight)
        {
            RaceInfo raceInfo = SingletonBase<RaceManager>.getInstance().raceInfo;
            PlayerController yourController = RaceScene.getInstance().GetYourPlayerController();
            if (raceInfo.raceType == RaceType.Endless)
                des.Add("levelId", 999);
            else if (raceInfo.raceType == RaceType.Ladder)
                des.Add("levelId", 998);
            else
                des.Add("levelId", raceInfo.dataLevel.levelId);

            des.Add("levelSeq", raceInfo.raceId); //记录当前的随机种子
            des.Add("wpName", yourController.GetWaypointsName()); //兔兔的路点组ID
            des.Add("wpIndex", yourController.GetCurrentWaypointIndex()); //兔兔所在的索引
        }
        SingletonBase<HttpClient>.getInstance().post(des);
    }

    //App关闭
    public static void SendAppQuit(GameStateType curr)
    {
        if (GameManager._Player.PlayerId == null)
            return;

        Hashtable des = new Hashtable();
        des.Add("actId", CmdConstant.APP_QUIT.ToString());
        des.Add("userId", GameManager._Player.PlayerId);
        des.Add("sceneId", (int)curr);

        if (curr == GameStateType.GameFight)
        {
            RaceInfo raceInfo = SingletonBase<RaceManager>.getInstance().raceInfo;
            PlayerController yourController = RaceScene.getInstance().GetYourPlayerController();
            if (raceInfo.raceType == RaceType.Endless)
                des.Add("levelId", 999);
            else if (raceInfo.raceType == RaceType.Ladder)
                des.Add("levelId", 998);
            else
                des.Add("levelId", raceInfo.dataLevel.levelId);

            des.Add("levelSeq", raceInfo.raceId); //记录当前的种子
            des.Add("wpName", yourController.GetWaypointsName()); //兔兔的路点组ID
            des.Add("wpIndex", yourController.GetCurrentWaypointIndex()); //兔兔所在的索引
        }

        SingletonBase<HttpClient>.getInstance().post(des);
    }

    //战斗作弊记录
    public static void SendCheatRecord(GameStateType curr, int type)
    {
        if (GameManager._Player.PlayerId == null)
            return;

        Hashtable des = new Hashtable();
        des.Add("actId", CmdConstant.CHEAT_RECORD.ToString());
        des.Add("userId", GameManager._Player.PlayerId);
        des.Add("sceneId", (int)curr);
        // Apart from cheatType, the record carries the same fields as the pause, resume and quit
        // reports.
        des.Add("cheatType", type);

        if (curr == GameStateType.GameFight)
        {
            RaceInfo raceInfo = SingletonBase<RaceManager>.getInstance().raceInfo;
            PlayerController yourController = RaceScene.getInstance().GetYourPlayerController();
            if (raceInfo.raceType == RaceType.Endless)
                des.Add("levelId", 999);
            else if (raceInfo.raceType == RaceType.Ladder)
                des.Add("levelId", 998);
            else
                des.Add("levelId", raceInfo.dataLevel.levelId);


            des.Add("levelSeq", raceInfo.raceId); //记录当前的种子
            des.Add("wpName", yourController.GetWaypointsName()); //兔兔的路点组ID
            des.Add("wpIndex", yourController.GetCurrentWaypointIndex()); //兔兔所在的索引
        }

        SingletonBase<HttpClient>.getInstance().post(des);
    }

    //加密情况
    public static void OnEncryptInfo(Notification notify)
    {
        ByteMessage bm = notify.GetBm();
        // The key string comes first and the IV second, matching the server's write order.
        GameManager.encKey = bm.readString();
        GameManager.encIV = bm.readString();
    }

    /// <summary>
    /// 发送游戏异常信息
    /// </summary>
    /// <param name="exception"></param>
    /// <param name="data"></param>
    public static void SendGameException(string exception, byte[] data = null)
    {
        Hashtable des = new Hashtable();
        des.Add("actId", CmdConstant.GameException.ToString());

        // Missing or empty login and user ids are sent as the literal "empty", so both keys are
        // always present.
        if (string.IsNullOrEmpty(GameManager._Player.SdkUserId))
            des.Add("loginId" , "empty");
        else
            des.Add("loginId", GameManager._Player.SdkUserId);

        if (string.IsNullOrEmpty(GameManager._Player.PlayerId))
            des.Add("userId", "empty");
        else
            des.Add("userId", GameManager._Player.PlayerId);

        des.Add("exception", exception);
        //收集的dump信息
        if (data != null)
        {
            String base64Str = Convert.ToBase64String(data);
            des.Add("exception_bmdata", base64Str);
        }
        
        SingletonBase<HttpClient>.getInstance().post(des);
    }


    public static void SendADHome(string adId)
    {
        Hashtable des = new Hashtable();
        des.Add("actId", CmdConstant.AD_HOME.ToString());
        des.Add("userId", GameManager._Player.PlayerId);
        des.Add("adId", adId);

        // Passing AD_HOME as the command routes the reply to OnADHome, which shows a reward panel
        // with the "ad_tip_3" text.
        SingletonBase<HttpClient>.getInstance().post(des, CmdConstant.AD_HOME);
    }

    public static void OnADHome(Notification notify)
    {
        ByteMessage bm = null;
        if(MessageUtil.PackNormalMessage(out bm, notify))
        {
            //刷新数据
            GameManager.RegisterRwdPanel(ExtensionFunction.GetLanguage("ad_tip_3"));
        }
    }
    
    //特别功能 => 
    public static void OnSpecialMenuItem(Notification notify)
    {
        ByteMessage bm = notify.GetBm();
        // The flags are read strictly in order: eleven open flags, the home card type byte, one
        // further bool, then the three popup and button-state flags. Inserting or reordering a
        // field shifts every flag after it.
        GameManager.openWechatLogin = bm.readBool();
        GameManager.openWeekCard = bm.readBool();
        GameManager.openMonthCard = bm.readBool();
        GameManager.openPermentCard = bm.readBool();
        GameManager.openRank = bm.readBool();
        GameManager.openSurvey = bm.readBool();
        GameManager.openPack1 = bm.readBool();
        GameManager.openPack2 = bm.readBool();
        GameManager.openForum = bm.readBool();
        GameManager.openCoupon = bm.readBool();
        GameManager.openShare = bm.readBool();
        GameManager.homeCardType = bm.readByte();
        bool novice_contract = bm.readBool();

        GameManager.OneClickUpgradePop = bm.readBool();      //一键强化弹窗
        GameManager.openRecommendBuyPop = bm.readBool();     //礼包第一次弹出推荐弹窗标识
        GameManager.packageBuyBtnState = bm.readBool();      //礼包  部分按钮状态

    }

}
