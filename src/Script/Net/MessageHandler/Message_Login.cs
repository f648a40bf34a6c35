/*
 * Builds login, relogin, role-creation, rename and account-bind requests as Hashtables posted
 * through HttpClient, and decodes the server's binary replies into GameManager._Player and the
 * other managers. Each On/Rcv handler pulls fields from the notification's ByteMessage strictly in
 * sequence, so the read order in every handler is the wire layout and must match the server
 * exactly. Shared helpers (RcvDataVip, RcvDataMail, AnalyzeRabits and the MessagePackFactory sync
 * calls) consume sub-blocks that are reused by both OnRoleLogin and OnReloginRcv. Role creation
 * loops back into login: a successful create reply triggers a fresh login request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class Message_Login
{
    #region Fields

    /// <summary>
    /// Callback run and then cleared by OnLuaFunc, so each assignment fires at most once.
    /// </summary>
    static Action onLuaCallback;
    #endregion

    #region Send Receive Message Functions

    // 快捷键登录
    // ===========
    public static void SendQQRoleLoginMsgOneKey(string qqOpendId)
    {
        // Sends a GameLogin request for the QQ one-key path; several fields are fixed literals
        // rather than device values, and the session id is stored as empty.
        Hashtable ht = new Hashtable();
        ht.Add("actId", CmdConstant.GameLogin.ToString());
        ht.Add("deviceId", "abc");
        ht.Add("loginType", ((int)GameManager.publisher));
        ht.Add("loginId", qqOpendId);
        ht.Add("token", "aaa");
        ht.Add("macId", "abc");
        ht.Add("buildVer", GlobalConstant.CLIENT_BUILD);
        ht.Add("osType", GameManager.isIOS ? 1 : 2);
        ht.Add("luaVer", "222");
        ht.Add("resVer", "333");
        ht.Add("deviceName", "aaa");
        ht.Add("latitude", 0.0f);
        ht.Add("longitude", 0.0f);
        ht.Add("androidVer", string.Empty);
        // The head URL is always sent with the "1|" prefix, taken from the QQBP user info.
        ht.Add("headUrl", "1|" + QQBP.getInstance().QQUserInfo.figureurl);
        GameManager._Player.SdkUserId = qqOpendId;
        GameManager._Player.SdkSessionId = string.Empty;
        HttpClient.getInstance().post(ht);
    }

    static void CreateQQRole()
    {
    }

    /// <summary>
    /// Main login request: adds publisher-specific fields first, then the common device and account
    /// fields, posts, and records the account locally.
    /// </summary>
    public static void SendRoleLoginMessage(string sdkUserId, string sessionId = "", bool isShowLoading = true, LoginSubType loginSubType = LoginSubType.None)
    {
        Hashtable ht = new Hashtable();
        ht.Add("actId", CmdConstant.GameLogin.ToString());

        // The Mi and APPSTORE_BP branches add nothing, so those publishers send only the common
        // fields below.
        if (GameManager.publisher == Publisher.Mi)
        {

        }
        else if (GameManager.publisher == Publisher.APPSTORE_BP)
        {

        }
        else if (GameManager.publisher == Publisher.TMGP)
        {
            ht.Add("headUrl", "1|" + BpBridge.getInstance().sdkHeadUrl);
            ht.Add("location", BpBridge.getInstance().sdkLocation);

            // TMGP stores the raw SDK head URL on the player, while the request gets it with the
            // "1|" prefix.
            GameManager._Player.SdkHeadUrl = BpBridge.getInstance().sdkHeadUrl;
        }
        else if (GameManager.publisher == Publisher.DreamSky)
        {
            // For DreamSky an empty SDK URL is replaced by the fixed value "0|5"; a non-empty one
            // gets the "1|" prefix. The player still stores the raw, possibly empty, string.
            string s = BpBridge.getInstance().sdkHeadUrl;
            string out_headUrl = string.Empty;
            if (!string.IsNullOrEmpty(s))
            {
                out_headUrl = "1|" + s;
            }
            else
            {
                out_headUrl = "0|5";
            }

            ht.Add("headUrl", out_headUrl);
            GameManager._Player.SdkHeadUrl = s;
            ht.Add("location", BpBridge.getInstance().sdkLocation);
            ht.Add("dsOpenId", BpBridge.getInstance().sdkDsOpenId);
        }

        ht.Add("deviceId", BpBridge.getInstance().GetUUID());
        ht.Add("loginType", ((int)GameManager.publisher));
        // loginSubType defaults to LoginSubType.None and is sent as its integer value.
        ht.Add("loginSubType", ((int)loginSubType));
        ht.Add("loginId", sdkUserId);
        ht.Add("token", sessionId);
        ht.Add("macId", BpBridge.getInstance().GetMac());
        ht.Add("buildVer", GlobalConstant.CLIENT_BUILD);
        ht.Add("smallChannel", BpBridge.getInstance().GetChannelId());

        ht.Add("osType", GameManager.isIOS ? 1 : 2);
        ht.Add("carrier", BpBridge.getInstance().GetCarrier());  // 运营商
        ht.Add("latitude", 0);
        ht.Add("longitude", 0);

        // When isShowLoading is true, the post overload that also takes CmdConstant.GameLogin is
        // used; otherwise only the table is posted.
        if (isShowLoading)
        {
            HttpClient.getInstance().post(ht, CmdConstant.GameLogin);
        }
        else
        {
            HttpClient.getInstance().post(ht);
        }

        // The UID saved here is read back by CreateRoleRcvNoromal to log in again after a role is
        // created.
        PlayerPrefs.SetString(GlobalConstant.PLAY_PREF_LOGIN_UID, sdkUserId);
        GameManager._Player.SdkUserId = sdkUserId;
        GameManager._Player.SdkSessionId = sessionId;
        // Marks when the login request went out, using Unity's scene time.
        GameManager.startLoadTime = Time.time;
    }


    /// <summary>
    /// Asks the server for a random role name, using the SDK user id that the last login call
    /// stored.
    /// </summary>
    public static void SendRoleNameRandomMessage()
    {
        Hashtable ht = new Hashtable();
        ht.Add("actId", CmdConstant.RandomRoleName.ToString());
        ht.Add("loginType", ((int)GameManager.publisher));
        ht.Add("loginId", GameManager._Player.SdkUserId);
        HttpClient.getInstance().post(ht);
    }

    public static void OnRoleNameRandom(Notification notify)
    {
        ByteMessage _bm = notify.GetBm();
        // A leading byte of 1 means a name string follows; any other value leaves RandomName
        // unchanged and reads nothing more.
        byte nowCount = _bm.readByte();
        if (nowCount == 1)
        {
            GameManager._Player.RandomName = _bm.readString();
            // The create-player UI is refreshed only if it currently exists.
            if (UICreatePlayer.getInstance() != null)
            {
                UICreatePlayer.getInstance().UpdatePlayerNameInput();
            }
        }
    }

    /// <summary>
    /// Decodes the login reply by status byte: new player, login OK, or any other value, which
    /// reads nothing more.
    /// </summary>
    public static void OnRoleLogin(Notification notify)
    {
        var _bm = notify.GetBm();
        var loginStaus = _bm.readByte();
        if (loginStaus == GlobalConstant.LOGIN_NEW_PLAYER)
        {
            // The name string is always read to consume it, but QQClient replaces it with the QQ
            // nickname.
            string sName = _bm.readString();
            if(GameManager.publisher == Publisher.QQClient)
            {
                GameManager._Player.PlayerName = QQBP.getInstance().QQUserInfo.nickname;
                GameManager.ChangeScene(GameStateType.Create_Player);
            }
            else
            {
                GameManager._Player.PlayerName = sName;
                GameManager.ChangeScene(GameStateType.Create_Player);
            }
            // This early return skips the key-binding initialisation at the end, which runs only
            // for the OK and other-status cases.
            return;
        }
        else if (loginStaus == GlobalConstant.LOGIN_OK)
        {
            // login ok
            // ============================   
            GameManager.SetOnLineState(true);

            PlayerManager p = GameManager._Player;
            // Fields from here on are read in the exact order the server writes them; inserting,
            // removing or reordering a read shifts every later field.
            int level = _bm.readInt();
            string name = _bm.readString();
            string playerId = _bm.readString();
            string shortUserId = _bm.readString();
            string nationCode = _bm.readString();

            p.ShortUserId = shortUserId;
            p.NationCode = nationCode;

            // dlog
            if (GameManager.publisher == Publisher.DreamSky)
            {
                BpBridge.getInstance().DlogLoginGame(playerId, name);
            }

            // This byte becomes isFirstRecharge, and the first-pay block follows it directly in
            // the stream.
            byte isFirstRecharge = _bm.readByte();

            // 是否首冲
            p.flagInfo.isFirstRecharge = ExtensionFunction.ToBool(isFirstRecharge);
            // 首冲礼包信息
            p.flagInfo.UnpackLoginFirstPayMsg(_bm);

            GameManager._Player.FirstRechargePackageId = _bm.readInt();

            GameManager.FlagFirstLogin = true;
            GameManager.FirstLoginToday = _bm.readBool();

            GameManager._Player.RandomName = _bm.readString();
            // loginTime is applied later through SetPlayerInfo, after the rabbit and system data.
            var loginTime = _bm.readString();
            // The downgrade byte is read so the stream stays aligned.
            var downgrade = _bm.readByte();
            RcvDataVip(_bm);
            // The guide flag is read before the guide manager is cleared; the stage and completion
            // fields that follow are present only when this byte is 1.
            bool isGuide = _bm.readByte() == 1;

            RookieGuideManager.Clear();
            Debug.Log("isGuide:" + isGuide);
            if (isGuide)
			{
				int guideStage = _bm.readInt();
				bool isCompleted = RookieGuideManager.Instance.isCompleted = _bm.readByte() == 1;

				// Only stages 0 and 1 (or below) are accepted. For example, stage 2 forces isGuide
				// to false, although both guide fields have already been read so the stream stays
				// aligned.
				bool isValid = guideStage <= 1;
                if (isValid)
				{
					RookieGuideManager.Instance.InitGuideStage(guideStage, isCompleted);
                    Debug.Log("guideCurrentStage:" + guideStage + " complet:" + isCompleted);
                }
				else
				{
					isGuide = false;
				}
			}
            // Called in every case, so the guide state is false whenever the flag byte was not 1
            // or the stage was rejected.
            RookieGuideManager.Instance.SetGuideState(isGuide);

            // 邮件信息
            RcvDataMail(_bm);

            // The blue-VIP reward flag byte follows the mail block.
            byte isBlue = _bm.readByte();
            p.HaveBlueVipRwd = ExtensionFunction.ToBool(isBlue);

            bool haveBox = ExtensionFunction.ToBool(_bm.readByte());                // 是否有宝箱领取
            bool isShare = ExtensionFunction.ToBool(_bm.readByte());                // 是否分享
            bool isDailyShare = ExtensionFunction.ToBool(_bm.readByte());           // 是否每天分享
            int endlessKey = _bm.readInt();                                         // 是否双倍积分 int表示
            bool isEndlessAct = ExtensionFunction.ToBool(_bm.readByte());           // 无尽积分双倍活动结束

            // The endless-mode values are applied only after all five share/box/endless fields
            // have been read.
            p.SetEndlessKey(endlessKey);                            // 是否双倍积分 int表示
            p.SetEndlessAct(isEndlessAct);                          // 无尽积分双倍活动结束

            p.IsShare = isShare;
            p.IsDailyShare = isDailyShare;
            p.GetInvite().HasBox = haveBox;


            // Passed by ref so the sync can update the player reference directly.
            MessagePackFactory.SyncSystemConstant(_bm, ref p);

            // The racing avatar id comes before the rabbit-bless block in the stream, but it is
            // applied only after that block is read.
            int onRaceAvId = _bm.readInt();
            MessagePackFactory.SynceRabbitBlessInfo(_bm);
            p.SetOnRaceRabbit(onRaceAvId);
            
            p.SetPlayerInfo(playerId, name, loginTime, level);

            MessagePackFactory.SyncGlobalInfo(_bm);

            GameManager._Player.EndlessScore = _bm.readLong();   
            
            // The rabbit count is a short. Each entry is decoded by AnalyzeRabits, and the list is
            // sorted once after every rabbit has been added.
            int rabbitCount = _bm.readShort();
            for (int i = 0; i < rabbitCount; i++)
            {
                RabbitInfo rb = AnalyzeRabits(_bm);
                p.AddRabbit(rb);
            }
            p.SortRabbits();

            // The festival id is the last byte of the OK payload.
            GameManager.festivalId = _bm.readByte();
        }
        else
        {
        }
        // Initialises key codes from PlayerPrefs after a successful login and after an
        // unrecognised status.
        SingletonBase<SetKeyManager>.getInstance().FirstInitKeyCodeByPlayerPrefs();
    }

    /// <summary>
    /// Sends the chosen role name with the publisher and SDK login id; the reply is handled by
    /// OnRoleCreate.
    /// </summary>
    public static void SendCreatePlayerMessage(string sdkUserId, string playerName)
    {
        Hashtable ht = new Hashtable();
        ht.Add("actId", CmdConstant.RoleCreate.ToString());
        ht.Add("loginType", ((int)GameManager.publisher));
        ht.Add("loginId", sdkUserId);
        ht.Add("userName", playerName);

        if (GameManager.publisher == Publisher.APPSTORE_BP)
        {

        }

        HttpClient.getInstance().post(ht);
    }

    /// <summary>
    /// On success it reads the nation string, tells the scene the creation worked, and logs in
    /// again through the QQ one-key path with the stored openId; on failure it only reports failure
    /// to the scene.
    /// </summary>
    private static void CreateRoleRcvQQ(Notification notify)
    {
        ByteMessage bm;
        if (MessageUtil.PackNormalMessage(out bm, notify))
        {
            string nation = bm.readString();

            CreatePlayerScene.getInstance().DoCreatePlayer(true);

            SendQQRoleLoginMsgOneKey(QQBP.getInstance().OpenInfo.openId);
        }
        else
        {
            CreatePlayerScene.getInstance().DoCreatePlayer(false);
        }
    }

    /// <summary>
    /// Routes the create reply to the QQ handler or the normal handler, depending on the publisher.
    /// </summary>
    public static void OnRoleCreate(Notification notify)
    {
        if (GameManager.publisher == Publisher.QQClient)
        {
            CreateRoleRcvQQ(notify);
        }
        else
        {
            CreateRoleRcvNoromal(notify);
        }
    }

    /// <summary>
    /// After a successful create, it logs in again with the UID that SendRoleLoginMessage saved,
    /// with no loading indicator and the current GameManager.loginSubType.
    /// </summary>
    private static void CreateRoleRcvNoromal(Notification notify)
    {
        ByteMessage bm;
        if (MessageUtil.PackNormalMessage(out bm, notify))
        {
            string nation = bm.readString();

            CreatePlayerScene.getInstance().DoCreatePlayer(true);

            SendRoleLoginMessage(PlayerPrefs.GetString(GlobalConstant.PLAY_PREF_LOGIN_UID), string.Empty, false, GameManager.loginSubType);

            BpBridge.getInstance().DlogCustomEvent("完成注册", string.Empty, string.Empty, string.Empty);

            if (GameManager.publisher == Publisher.DreamSky)
            {
                // For DreamSky the login event is logged with the nation string in the player-id
                // position and a fixed name.
                BpBridge.getInstance().DlogLoginGame(nation, "playername");
            }
            
        }
        else
        {
            CreatePlayerScene.getInstance().DoCreatePlayer(false);
        }
    }

    /// <summary>
    /// Posts a GameStart request carrying only the role id.
    /// </summary>
    static void SendRoleStartMessage(string roleId)
    {
        Hashtable ht = new Hashtable();
        ht.Add("actId", CmdConstant.GameStart.ToString());
        ht.Add("roleId", roleId);
        HttpClient.getInstance().post(ht);
    }

    public static void OnGameStart(Notification notify)
    {

    }

    /// <summary>
    /// 玩家资源刷新
    /// 接收来自服务器更新玩家的数值资源
    /// </summary>
    public static void OnPlayerAssetReflesh(Notification notify)
    {
        // The payload is an array of (item id, count) int pairs, then stamina, core fatigue and
        // core energy blocks in that order.
        var _bm = notify.GetBm();
        int arrayLength = _bm.readArrLength();
        PlayerManager p = GameManager._Player;
        for (int i = 0; i < arrayLength; i++)
        {
            int itemID = _bm.readInt();
            int itemCount = _bm.readInt();
            p.HandlerPlayerAsset(itemID, itemCount);
        }
        MessagePackFactory.SyncStaminaData(_bm);
        MessagePackFactory.SyncCoreFatigueData(_bm);
        MessagePackFactory.SyncCoreEnergyData(_bm);
        // The background refresh and the player's resource-received completion run only after
        // every block has been read.
        LuaCavManager.OnBGRefresh();
        GameManager._Player.CompleteOnResRcv();
    }

    public static void OnPlayerInfoReflesh(Notification notify)
    {
    }

    /// <summary>
    /// Decodes one rabbit: its id, an avatar array, an owned flag, then a block whose layout
    /// depends on whether the rabbit is owned.
    /// </summary>
    static RabbitInfo AnalyzeRabits(ByteMessage bm)
    {
        int rabbitID = bm.readInt();

        int avCount = bm.readArrLength();
        RabbitInfo rb = new RabbitInfo();
        rb.Id = rabbitID;
        RabbitAvInfo[] avs = new RabbitAvInfo[avCount];
        for (int i = 0; i < avCount; i++)
        {
            avs[i].avId                 = bm.readInt();
            // Defaults before the branches: no time limit (-1) and unlocked. Owned avatars keep
            // isUnLocked true.
            avs[i].timeLeft             = -1;
            avs[i].isUnLocked           = true;

            avs[i].isOwn                = (bm.readByte() == 1);

            // canTicketBuy is true whenever the configured unlockTicketPrice for the avatar is
            // non-zero.
            avs[i].canTicketBuy         = SingletonBase<ConfigDataModel>.getInstance().GetRabbitAv(avs[i].avId).unlockTicketPrice == 0 ? false : true;

            if (avs[i].isOwn)
            {
                // For an owned avatar, a byte of 1 marks it as time-limited, and a long with the
                // remaining time follows.
                if (bm.readByte() == 1)
                {
                    avs[i].isTimeLimit = true;
                    avs[i].timeLeft = bm.readLong();
                }
            }
            else
            {
                // For an unowned avatar, a byte of 1 means a remaining-time long follows (without
                // setting isTimeLimit), then an unlocked byte, then a discount flag whose payload
                // follows only when the flag is set.
                if (bm.readByte() == 1)
                {
                    avs[i].timeLeft = bm.readLong();
                }
                avs[i].isUnLocked       = bm.readByte() == 1;
                avs[i].discount = new DiscountInfo();
                avs[i].discount.isDiscount = ExtensionFunction.ToBool(bm.readByte());
                if (avs[i].discount.isDiscount)
                {
                    avs[i].discount.UnpackMsg(bm);
                }
 
            }
        }

        rb.SetAvList(avs);

        // The rabbit's owned flag comes after the whole avatar list.
        rb.IsOwn = bm.readByte() == 1;

        if (rb.IsOwn)
        {
            // An owned rabbit has only the base, level and skill-unlock blocks.
            MessagePackFactory.SyncRabbitBase(rb, bm);
            MessagePackFactory.SyncRabbitLv(rb, bm);
            rb.SetSkillUnlockInfo(bm);
        }
        else
        {
            // An unowned rabbit has no current avatar. Its unlocked byte, money package,
            // free-after-days int and discount come before the same base, level and skill blocks.
            rb.NowAvId        = 0;
            rb.IsUnlocked     = bm.readByte() == 1;
            rb.SetMoneyPackage(bm);

            rb.FreeGetAfterDay  = bm.readInt();
            // A free-after-days value of 0 means it can be taken for free now; any other value,
            // such as 3, means it cannot.
            if (rb.FreeGetAfterDay == 0)
            {
                rb.CanFreeGet = true;
            }
            else
            {
                rb.CanFreeGet = false;
            }

            rb.discount = new DiscountInfo();
            rb.discount.isDiscount = ExtensionFunction.ToBool(bm.readByte());
            if (rb.discount.isDiscount)
            {
                rb.discount.UnpackMsg(bm);
            }
            MessagePackFactory.SyncRabbitBase(rb, bm);
            MessagePackFactory.SyncRabbitLv(rb, bm);
            rb.SetSkillUnlockInfo(bm);
        }
        return rb;
    }

    /// <summary>
    /// Rebuilds the chapter list: config chapters first, then a dummy chapter, then server data
    /// layered onto matching chapters.
    /// </summary>
    public static void OnLevelListRefresh(Notification notify)
    {
        var _bm = notify.GetBm();
        int arrayLength = _bm.readArrLength();

        // reset level controller
        LevelInfoController.Clear();

        LevelInfoController controller = LevelInfoController.Instance;

        bool isVip = GameManager._Player.GetVip.IsVip;
		List<DataChapter> chapterList = SingletonBase<ConfigDataModel>.getInstance().GetChapterList();
		for (int i = 0, count = chapterList.Count; i < count; i++)
		{
			DataChapter chapter = chapterList[i];
			ChapterInfo info = new ChapterInfo();
			info.InitWithData(chapter);
            controller.AddChapterInfo(info);
        }

		//保底创建一张未锁定header关卡
		ChapterInfo dummyInfo = new ChapterInfo();
        // The dummy chapter is always appended after the configured chapters.
        dummyInfo.Dummy();
        controller.AddChapterInfo(dummyInfo);


		for (int i = 0; i < arrayLength; i++)
        {
            int chapterID = _bm.readInt();
            ChapterInfo info = controller.GetChapterInfo(chapterID);

            // An id the controller doesn't know gets a fresh ChapterInfo that is filled so its
            // bytes are consumed; only chapters already in the controller are updated.
            if (info == null)
            {
                info = new ChapterInfo();
            }
       
            info.FillWithBm(_bm);

            // When no current chapter is set yet, the last entry in the server list becomes
            // curChapter, e.g. with 5 entries the one at index 4.
            if (i == arrayLength - 1)
            {
                if (controller.curChapter == null)
                    controller.curChapter = info;
            }
        }
    }

    /// <summary>
    /// 背包列表更新
    /// </summary>
    public static void OnItemPackageRefresh(Notification notify)
    {
        var bm = notify.GetBm();
        int arrayLength = bm.readArrLength();

        // Each entry is a string id, an int count, a using byte and an int level, read in that
        // order.
        for (int i = 0; i < arrayLength; i++)
        {
            string itemID = bm.readString();
            int itemCount = bm.readInt();
            bool isUsing =  bm.readByte() == 1;
            int level = bm.readInt();

        }
    }

    /// <summary>
    /// Invokes the pending callback, if any, and then clears it.
    /// </summary>
    static void OnLuaFunc()
    {
        if (onLuaCallback != null)
            onLuaCallback();

        onLuaCallback = null;
    }

    public static void OnQuestListRcv(Notification notify)
    {
        ByteMessage bm = notify.GetBm();

        short size = bm.readArrLength();

        List<QuestServerInfo> infos = new List<QuestServerInfo>();

        // The quest manager is cleared before the new quest list is decoded.
        QuestManager.Clear();
        QuestManager qm = QuestManager.Instance;

        for(int i = 0; i < size; i++)
        {
            infos.Add(MessagePackFactory.SynaQuestInfoBase(bm));
        }
        qm.InitQuestContent(infos);
        // C# evaluates arguments left to right, so the three trailing bytes are read in order. The
        // first is passed raw, and the second and third become booleans that are true only when
        // the byte is 1.
        qm.CacheBaseStatus(bm.readByte(),bm.readByte() == 1, bm.readByte() == 1);
    }

  
    /// <summary>
    /// Sends a GameRelogin request with the same account fields as login but fewer device fields,
    /// always using the post overload that takes the command id, then stores the account locally as
    /// login does.
    /// </summary>
    public static void SendReloginMessage(string sdkUserId, string sessionId = "")
    {
        Hashtable ht = new Hashtable();
        ht.Add("actId", CmdConstant.GameRelogin.ToString());
        ht.Add("deviceId", BpBridge.getInstance().GetUUID());
        ht.Add("loginType", ((int)GameManager.publisher));
        ht.Add("loginId", sdkUserId);
        ht.Add("token", sessionId);
        ht.Add("macId", "abc");
		ht.Add("buildVer", GlobalConstant.CLIENT_BUILD);
		ht.Add("luaVer", "222");
        ht.Add("resVer", "333");
        ht.Add("latitude", 0);
        ht.Add("longitude", 0);
        HttpClient.getInstance().post(ht, CmdConstant.GameRelogin);

        PlayerPrefs.SetString(GlobalConstant.PLAY_PREF_LOGIN_UID, sdkUserId);
        GameManager._Player.SdkUserId = sdkUserId;
        GameManager._Player.SdkSessionId = sessionId;
    }

    /// <summary>
    /// Reads the VIP level, then the experience only when the level is above 0. Level 0 consumes
    /// one int with experience 0; level 3 consumes two ints.
    /// </summary>
    static void RcvDataVip(ByteMessage bm)
    {
        int vipLevel = bm.readInt();                              // 玩家VIP等级

        int vipExp = 0;
        if (vipLevel > 0)
            vipExp = bm.readInt();                                // 玩家VIP经验 未达到0级的都不传

        GameManager._Player.GetVip.SetVip(vipLevel, vipExp);                       // 设置玩家Vip信息
    }

    static void RcvDataMail(ByteMessage bm)
    {
        // The entry count is a short; each entry is a type byte and a count int.
        short size = bm.readShort();
        for (int i = 0; i < size; i++)
        {
            byte type = bm.readByte();                      // 邮件类型
            int num = bm.readInt();                         // 邮件数量
            SingletonBase<MailManagerNew>.getInstance().ForceMailNoReadNum((MailListType)type, num);  // 有服务器强制发送数量改变，所以不采用增量消息
        }
    }

    /// <summary>
    /// Decodes the relogin reply; its field order differs from OnRoleLogin and must be kept
    /// separately.
    /// </summary>
    public static void OnReloginRcv(Notification notify)
    {
        PlayerManager p = GameManager._Player;
        ByteMessage bm = notify.GetBm();

        byte result = bm.readByte();    //状态
        // Global info is synced before ResetClient runs; all later fields are applied after the
        // reset.
        MessagePackFactory.SyncGlobalInfo(bm);  //同步全局数据
        GameManager.ResetClient();      // 重置游戏状态

        // No isFirstRecharge byte precedes the first-pay block here, unlike in the login reply.
        p.flagInfo.UnpackLoginFirstPayMsg(bm);
        GameManager._Player.FirstRechargePackageId = bm.readInt();
        GameManager.FirstLoginToday = bm.readBool();

        /*  displayInfo非全信息 */
        bool haveBox = ExtensionFunction.ToBool(bm.readByte());    // 是否有宝箱领取
        bool isShare = ExtensionFunction.ToBool(bm.readByte());    // 是否分享
        bool isDailyShare = ExtensionFunction.ToBool(bm.readByte());    // 是否每天分享

        p.IsShare = isShare;
        p.IsDailyShare = isDailyShare;
        p.GetInvite().HasBox = haveBox;
        int endlessKey = bm.readInt();                                  // 是否双倍积分 int表示
        bool isEndlessAct = ExtensionFunction.ToBool(bm.readByte());     // 无尽积分双倍活动结束
        p.SetEndlessKey(endlessKey);
        p.SetEndlessAct(isEndlessAct);

        RcvDataVip(bm);
        RcvDataMail(bm);
        // This byte is read so the stream stays aligned before the discount lists.
        byte act = bm.readByte();

		// discount list
        short discountRbtCount = bm.readShort();
        // All rabbit discounts are reset first, so only rabbits listed below end up with a
        // discount.
        GameManager._Player.RestAllRbtDiscount();
        for (int i = 0; i < discountRbtCount; i++)
        {
            int rbtId = bm.readInt();
            // Each rabbit id here is expected to belong to a rabbit the player already has.
            RabbitInfo rbt = GameManager._Player.GetRabbit(rbtId);
            rbt.discount.UnpackMsg(bm);
        }

        short discountCount = bm.readShort();
        for (int i = 0; i < discountCount; i++)
        {
            int avId = bm.readInt();

            // Avatar discounts are routed to their rabbit through the configured avatar's
            // rabbitId, then to that rabbit's avatar entry.
            DataRabbitAvatar av = SingletonBase<ConfigDataModel>.getInstance().GetRabbitAv(avId);
            RabbitInfo rbt = GameManager._Player.GetRabbit(av.rabbitId);

            rbt.GetAvInfo(avId).discount.UnpackMsg(bm);
        }

        // The relogin payload, like the login payload, ends with the festival id byte.
        GameManager.festivalId = bm.readByte();
    }

    public static void SendChangeNameMessage(string playerName)
    {
        Hashtable ht = new Hashtable();
        ht.Add("actId", CmdConstant.ChangeName.ToString());
        ht.Add("userId", GameManager._Player.PlayerId);
        ht.Add("newUserName", playerName);
        // The name is changed locally before the request is sent, whatever the server replies.
        GameManager._Player.PlayerName = playerName;
        HttpClient.getInstance().post(ht, CmdConstant.ChangeName);
    }

    public static void OnChangeName(Notification notify)
    {
        ByteMessage bm;
        // On success the name input is hidden and the create-player-done guide event is sent; on
        // failure the input is reset.
        if (MessageUtil.PackNormalMessage(out bm, notify))
        {
            UICreatePlayer.getInstance().HideInput();
            GuideEventSender.SendDefultEvt(DalsarexEventType.CreatePlayerDone);
        }
        else
        {
            UICreatePlayer.getInstance().ResetInput();

        }
    }

    /// <summary>
    /// 只是用来接受服务器推送信息的模块
    /// 因MessageDispatcher  关联协议号只能接受一个处理类
    /// 而协议号561又出现在两个处理类中接受信息并做对应处理 所以将此与
    /// OnRoleLogin分开 以免出现OnRoleLogin消息接收被之后后一个处理类接收到的信息给覆盖的问题
    /// </summary>
    public static void RcvLoginExtend(Notification notify)
    {
        ByteMessage bm = notify.GetBm();
        // Only QQClient reads the gift fields; for other publishers nothing is read and only the
        // background refresh runs.
        if(GameManager.publisher == Publisher.QQClient)
        {
            //----腾讯大礼包信息----
            //是否注册时礼包领取
            byte regisRwdGet = bm.readByte();
            //是否每天礼包领取
            byte dailyRwdGet = bm.readByte();

            DataTencentPrivilege regisTconPri = SingletonBase<ConfigDataModel>.getInstance().GetTencentPrivilegeOneData(TencentPrivilegeType.Regis);
            // A set byte marks the registration gift as already taken; a zero byte marks it as
            // receivable. The daily gift follows the same rule.
            regisTconPri.state = ExtensionFunction.ToBool(regisRwdGet)? DataTencentPrivilege.State.Already : DataTencentPrivilege.State.CanRcv;

            DataTencentPrivilege dailyTconPri = SingletonBase<ConfigDataModel>.getInstance().GetTencentPrivilegeOneData(TencentPrivilegeType.Daily);
            dailyTconPri.state = ExtensionFunction.ToBool(dailyRwdGet)? DataTencentPrivilege.State.Already : DataTencentPrivilege.State.CanRcv;

            //----视频礼包领取状况----
            short qqVideosIdGetSize = bm.readShort();
            // Each listed video id is marked as receivable.
            for(int i = 0; i < qqVideosIdGetSize; i++)
            {
                int qqVideoIdGet = bm.readInt();
                DataTencentPrivilege videoPri = SingletonBase<ConfigDataModel>.getInstance().GetTencentPrivilegeById(qqVideoIdGet);
                videoPri.state = DataTencentPrivilege.State.CanRcv;
            }
            //----已使用的Coupon----
            short qqCouponIdGetSize = bm.readShort();
            // Each listed coupon id is marked as already used.
            for(int i = 0; i < qqCouponIdGetSize; i++)
            {
                int qqCouponIdGet = bm.readInt();
                DataTencentPrivilege dataTencentPrivilegeCoupon = SingletonBase<ConfigDataModel>.getInstance().GetTencentPrivilegeById(qqCouponIdGet);
                dataTencentPrivilegeCoupon.state = DataTencentPrivilege.State.Already;
            }

            //刷新此界面当前可领取礼包和状态
            LuaCavManager.RefreshCanvas(UIRootType.QQGift);
        }
        LuaCavManager.OnBGRefresh();
    }
    #endregion

    #region MiDebugData
    /// <summary>
    /// Binds another login id to the current player; the head URL is always sent with the "1|"
    /// prefix.
    /// </summary>
    public static void SendGameBindMessage(string loginId, int loginSubType, string headUrl, string dsOpenId)
    {
        Hashtable ht = new Hashtable();
        ht.Add("actId", CmdConstant.GameBind.ToString());
        ht.Add("userId", GameManager._Player.PlayerId);
        ht.Add("loginId", loginId);
        ht.Add("loginSubType", loginSubType);
        ht.Add("headUrl", "1|" + headUrl);
        ht.Add("dsOpenId", dsOpenId);
        HttpClient.getInstance().post(ht, CmdConstant.GameBind);
    }

    /// <summary>
    /// On success it notifies the bridge, refreshes the player detail canvas with argument 3, and
    /// shows a tip built from the "biding_tip_1" language text and the login subtype name. Failure
    /// has no branch.
    /// </summary>
    public static void OnGameBind(Notification notify)
    {
        ByteMessage bm;
        if (MessageUtil.PackNormalMessage(out bm, notify))
        {
            BpBridge.getInstance().BindSuccess();

            LuaCavManager.RefreshCanvas(UIRootType.PlayerDetail, 3);
            string tip = string.Format(ExtensionFunction.GetLanguage("biding_tip_1"), BpBridge.getInstance().GetLoginSubTypeName());
            GameManager.getInstance().ShowUITip(tip);
        }
    }

    #endregion
}
