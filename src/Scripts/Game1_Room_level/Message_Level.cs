/*
 * Builds the level and race requests sent to the server and applies each reply to the client's
 * state. Most senders put an actId and the player's userId into a Hashtable, or write a
 * ByteMessage, and hand it to HttpClient.post. Many also pass a parameter object, which the
 * matching On...Rcv handler later gets back from ServerLoadingManager.GetParas under the same
 * command id. PVP results and PVP UFO events go through SocketClient instead. Handlers read the
 * reply field by field in the server's order, then update shared singletons (RaceManager.raceInfo
 * and its yourRacePlayerInfo, TreasureSpaceManager, LevelInfoController), spend resources and
 * switch scenes or canvases, so a sender and its handler must change together.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Message_Level {
    /// <summary>
    /// Lua-callback variant of the friend rank request. The stored parameters are {levelId, true,
    /// luaFunc}, and the true flag tells OnLevelEnterRequestRcv not to invoke the third element as
    /// a System.Action.
    /// </summary>
    public static void SendLevelFriendRankMessage(int levelId, object luaFunc){
        Hashtable h = new Hashtable ();
		h.Add ("actId", CmdConstant.LevelFriendRank.ToString());
        h.Add("userId", GameManager._Player.PlayerId);
        h.Add("levelId", levelId);
        SingletonBase<HttpClient>.getInstance().post(h, CmdConstant.LevelFriendRank, new object[] { levelId, true, luaFunc});
    }
    /// <summary>
    /// Same request as the Lua overload, but it stores {levelId, false, action}.
    /// OnLevelEnterRequestRcv invokes the action after the rank data has been refreshed, and only
    /// when the action is non-null.
    /// </summary>
    public static void SendLevelFriendRankMessage(int levelId, System.Action action){
        Hashtable h = new Hashtable();
        h.Add("actId", CmdConstant.LevelFriendRank.ToString());
        h.Add("userId", GameManager._Player.PlayerId);
        h.Add("levelId", levelId);
        SingletonBase<HttpClient>.getInstance().post(h, CmdConstant.LevelFriendRank, new object[] {levelId, false, action});
    }

    /// <summary>
    /// Checks locally before posting a challenge reset. With no VIP reset time left, it shows a tip
    /// chosen by ShipId (3 gets tip_none_restTime, any other value gets tip_buy_more_ship) and
    /// stops; without enough diamonds for LEVEL_CHALLEGE_RESET_COST it also stops here. The levelId
    /// is passed as the stored parameter so the reply handler knows which level to update.
    /// </summary>
    public static void SendLevelChallengeTimeReset(int levelId)
    {
        LevelInfo levelInfo= LevelInfoController.Instance.GetLevelInfo(levelId);
        if (levelInfo.VipLeftTime <= 0)
        {
            if (GameManager._Player.GetVip.MyVipInfo.ShipId == 3)
            {
                GameManager.PushErrorMessage(LanguageConstantType.tip_none_restTime);
            }
            else
            {
                GameManager.PushErrorMessage(LanguageConstantType.tip_buy_more_ship);
            }
            return;
        }
        // HaveEnoughRes is only a check; the diamonds are deducted in OnLevelChallengeResetRcv
        // once the server accepts the reset.
        if (!ResourceManager.HaveEnoughRes(ResType.Diamond, GlobalConstant.LEVEL_CHALLEGE_RESET_COST))
        {
            return;
        }
        Hashtable h = new Hashtable();
        h.Add("actId", CmdConstant.LevelChanllageReset.ToString());
        h.Add("userId", GameManager._Player.PlayerId);
        // This request carries the level under the key levelCode, while the rank and enter
        // requests use levelId.
        h.Add("levelCode", levelId);
        SingletonBase<HttpClient>.getInstance().post(h, CmdConstant.LevelChanllageReset, levelId);
    }

    /// <summary>
    /// Handles the reset reply. The level id is the bare int stored by SendLevelChallengeTimeReset,
    /// so the cast below relies on that sender having made the request.
    /// </summary>
    public static void OnLevelChallengeResetRcv(Notification notify) {
        ByteMessage bmRcv;
        if (MessageUtil.PackNormalMessage(out bmRcv, notify)) {
            int levelId = (int)SingletonBase<ServerLoadingManager>.getInstance().GetParas(CmdConstant.LevelChanllageReset);
            LevelInfoController.Instance.GetLevelInfo(levelId).UpdateVipLeftTime();

            // SpendNoCheck deducts the same cost that was checked before sending, without checking
            // again; the canvas and background refreshes then show the updated reset time and
            // balance.
            ResourceManager.SpendNoCheck(ResType.Diamond, GlobalConstant.LEVEL_CHALLEGE_RESET_COST);
            LuaCavManager.RefreshCurrCanvas(0);
            LuaCavManager.OnBGRefresh();
        }
    }
    /// <summary>
    /// Handles the LevelFriendRank reply. The stored array is {levelId, isLuaAction, callback} from
    /// one of the two SendLevelFriendRankMessage overloads.
    /// </summary>
    public static void OnLevelEnterRequestRcv(Notification notify) {
        ByteMessage bmRcv;
        if (MessageUtil.PackNormalMessage(out bmRcv, notify)) {
            object[] paraArray = SingletonBase<ServerLoadingManager>.getInstance().GetParas(CmdConstant.LevelFriendRank) as object[];
            int levelId = (int)paraArray[0];
            bool isLuaAction = (bool)(paraArray[1]);
            PlayerLevelRankInfo levelRankInfo = GameManager._Player.GetLevelRankInfo();
            // targetLevelId is set before RefreshFromSrv so the parsed rank data is tied to the
            // level that was requested.
            levelRankInfo.targetLevelId = levelId;
            levelRankInfo.RefreshFromSrv(bmRcv);
            // Only the Action overload's callback runs here; with the Lua flag set, the third
            // element is left alone, and the as-cast skips any object that is not a System.Action.
            if (!isLuaAction && (paraArray[2] != null)) {
                System.Action action = paraArray[2] as System.Action;
                if (action != null) {
                    action.Invoke();
                }
            }
        }
    }
    /// <summary>
    /// Entry point for starting a PVE level. If the nitro core system is open and a core is worn,
    /// the start is deferred into the callback given to Message_Core.SendNitroBrokenAsk; otherwise
    /// it runs at once. Both paths send the guide enter-level event first and then the LevelEnter
    /// request with RaceType.PVE.
    /// </summary>
    public static void DisposeLevelEnterRequest(int levelId)
    {
        if (SystemInfoManager.Instance.IsSystemOpenStatus(SystemOpenType.SystemNitroCore) && NitroCoreInfoController.Instance.OnWearedCore > 0)
        {
            Message_Core.SendNitroBrokenAsk(new UnityEngine.Events.UnityAction(() =>
            {
                GuideEventSender.SendEnterLevelEvt(levelId);
                SendLevelEnterMessage(levelId, RaceType.PVE);
            }));
        }
        else
        {
            GuideEventSender.SendEnterLevelEvt(levelId);
            SendLevelEnterMessage(levelId, RaceType.PVE);
        }
            
    }
    /// <summary>
    /// Builds the LevelEnter request. The caller's level id is saved in targetLevelId before
    /// Endless and Ladder overwrite levelId with 999 and 998, and OnLevelEnterRcv reads back that
    /// saved id with raceType and matchType. Example: an Endless start for level 12 sends levelId
    /// 999, while the stored parameters hold {12, Endless, 0}.
    /// </summary>
    public static void SendLevelEnterMessage(int levelId, RaceType raceType, int matchType = 0) {
		Hashtable h = new Hashtable ();
		h.Add ("actId", CmdConstant.LevelEnter.ToString());
        h.Add("userId", GameManager._Player.PlayerId);
		List<int> preMatchList = null;
        int targetLevelId = levelId;
        int rabbitId = 0;
		if (raceType == RaceType.Endless) {
			// Endless sends the chosen start items of group 1. Treasure sends the group given by
			// the current treasure type and also the piece rabbit id. Other race types send no
			// items and rabbitId 0.
			preMatchList = GameManager._Player.GetChosenRaceStartItem (1);
            levelId = 999;
        } else if (raceType == RaceType.Ladder) {
            levelId = 998;
        } else if (raceType == RaceType.Treasure) {
			preMatchList = GameManager._Player.GetChosenRaceStartItem((int)SingletonBase<TreasureSpaceManager>.getInstance().GetTSInfo().tsType);
            rabbitId = SingletonBase<TreasureSpaceManager>.getInstance().GetTSInfo().pieceRabbitId;
        }
        h.Add("levelId", levelId);
		h.Add ("rabbitId", rabbitId);
		h.Add ("matchType", matchType);
		// The item list is flattened into numbered keys after a count. With two items the table
		// gets preMatchItemCodeNumber 2 plus preMatchItemCode0 and preMatchItemCode1; with a null
		// or empty list only the count 0 is sent. A nonzero count is boxed as a short, while the
		// zero is an int.
		if (preMatchList == null || preMatchList.Count == 0) {
			h.Add ("preMatchItemCodeNumber", 0);
		} else {
			h.Add ("preMatchItemCodeNumber", (short)preMatchList.Count);
			for (int i = 0; i < preMatchList.Count; ++i) {
				h.Add ("preMatchItemCode" + i, preMatchList[i]);
			}
		}
		SingletonBase<HttpClient>.getInstance ().post (h, CmdConstant.LevelEnter, new object[] { targetLevelId, raceType, matchType});
	}


	/// <summary>
	/// Handles the LevelEnter reply, and costs are charged here rather than when the request is
	/// sent. Endless spends endless keys and its group-1 start items. Treasure spends its ap in
	/// stamina and the start items of its type. Ladder and PVP spend nothing here. Any other type
	/// spends the level's stamina. Then the race data and rabbit props are read in server order and
	/// the fight scene is loaded.
	/// </summary>
	public static void OnLevelEnterRcv(Notification notify){
		ByteMessage bmRcv;
        if (MessageUtil.PackNormalMessage(out bmRcv, notify))
        {
            object paraObj = SingletonBase<ServerLoadingManager>.getInstance().GetParas(CmdConstant.LevelEnter);
			object[] paraArray = (object[])paraObj;
			// These three values come from the array stored by SendLevelEnterMessage: the caller's
			// real level id (not 999 or 998), the race type and the match type.
			int levelId = (int)paraArray[0];
			RaceType raceType = (RaceType)paraArray[1];
			RaceMatchType matchType = (RaceMatchType)paraArray[2];
			if (raceType == RaceType.Endless) {
				GuideEventSender.SendEnterEndlessEvt ();

                ResourceManager.SpendNoCheck(ResType.EndlessKey, GlobalConstant.Endless_Key_Cost);
				//预赛扣物品
				List<int> itemList = GameManager._Player.GetChosenRaceStartItem (1);
				string itemListstr = string.Empty;
				// Each chosen item is consumed through RacePrepareManager and appended to a
				// comma-terminated id string that is used only for logging; for example, items 5
				// and 7 give "5,7,".
				foreach (int itemId in itemList) {
					RacePrepareManager.Instance.UsedItem (itemId);
					itemListstr = itemListstr + itemId + ",";
				}
                // Logging gated on GameManager.publisher; it does not change game state.
                if (GameManager.publisher == Publisher.QuaveLor)
                {
                    BpBridge.getInstance().DlogCustomEvent("event_蛋糕使用赛前道具", "1", itemListstr, "");
                    BpBridge.getInstance().DlogCustomEvent("蛋糕比赛开始", "", "", "");
                }
            }else if (raceType == RaceType.Ladder) {
            } else if (raceType == RaceType.PVP)
            {
            } else if (raceType == RaceType.Treasure)
            {
                // The treasure info fetched here supplies both the stamina cost (ap) and the item
                // group (tsType).
                TreasureSpaceInfo tsInfo = SingletonBase<TreasureSpaceManager>.getInstance().GetTSInfo();

                //扣除体力
                ResourceManager.SpendNoCheck(ResType.Stamina, tsInfo.ap);

                //预赛扣物品
                List<int> itemList = GameManager._Player.GetChosenRaceStartItem((int)tsInfo.tsType);
                string itemListstr = string.Empty;
                foreach (int itemId in itemList)
                {
                    RacePrepareManager.Instance.UsedItem(itemId);
                    itemListstr = itemListstr + itemId + ",";
                }
                if (GameManager.publisher == Publisher.QuaveLor)
                {
                    BpBridge.getInstance().DlogCustomEvent("event_宝藏使用赛前道具", "1", itemListstr, "");
                    BpBridge.getInstance().DlogCustomEvent("宝藏比赛开始", "1", tsInfo.tsType.ToString(),"");
                }
            }
            else{
				// Every type not named above, PVE among them, sends the guide event and spends the
				// stamina of the real level id.
				GuideEventSender.SendEnterLevelEvt (levelId);
				//扣除体力
                LevelInfoController.Instance.GetLevelInfo(levelId).SpendStamina();
                if (GameManager.publisher == Publisher.QuaveLor)
                {
                    BpBridge.getInstance().DlogCustomEvent("剧情比赛开始", "1", levelId.ToString(), "");
                }
            }
			//组装基础数据
			int raceId = bmRcv.readInt();
            FillRaceData(raceId, levelId, raceType, bmRcv);
			//同步装备属性
			short rabbitPropAmount = bmRcv.readArrLength();
			for (short i = 0; i < rabbitPropAmount; ++i) {
				// Each call reads one prop record from the same stream, so the loop must run
				// exactly rabbitPropAmount times to keep the reader aligned.
				MessagePackFactory.SyncRabbitProp(bmRcv);
			}
			//判断是否比赛来自facebook
            if (matchType == RaceMatchType.Facebook)
            {
                SingletonBase<RaceManager>.getInstance().raceInfo.isFacebookRace = true;
            }
            // Ladder and PVP load the fight scene through ChangeSceneDelay with a delay argument
            // of 2, while other types change scene at once; both paths set canResetStartItem to
            // true.
            if (raceType == RaceType.Ladder || raceType == RaceType.PVP)
            {
                GameManager._Player.canResetStartItem = true;
				SingletonBase<GameManager>.getInstance().ChangeSceneDelay (2, GameStateType.GameFight);
            }
            else
            {
				GameManager._Player.canResetStartItem = true;
				GameManager.ChangeScene (GameStateType.GameFight);
            }
		}
	}

    //主要由于rabbit信息这个可能会发生变化，初始的与实际的对应
    public static void FillRaceData(int raceId, int lvId, RaceType raceType, ByteMessage bm, RacePlayerInfo restartYourRacePlayerInfo=null)
    {
		// Initialises the race for this id, level and type, and keeps the raw message on
		// GameManager.lastRaceBm. The reads below follow the server's field order: a short player
		// count, one player record each, then fields that depend on the race type.
		SingletonBase<RaceManager>.getInstance().InitRaceData(raceId, lvId, raceType);
		SingletonBase<GameManager>.getInstance().lastRaceBm = bm;
        RacePlayerInfo yourRacePlayerInfo = new RacePlayerInfo();
        //基础玩家数据
        short playerAmount = bm.readShort();
        // Player 0 is flagged as the local player and kept in yourRacePlayerInfo; every later
        // player is flagged as an opponent. All players are added to RaceManager in the order
        // received.
        for (int i = 0; i < playerAmount; ++i)
        {
            RacePlayerInfo racePlayerInfo = new RacePlayerInfo();
            racePlayerInfo.InitDataWithBm(bm);
            //使用的数据是最后一个数据，通过EquipRabbitProp这个函数来把数据拼一起
            if (i == 0)
            {
                racePlayerInfo.isPlayer = true;
                // When a restart record is given, it replaces the parsed one. InitDataWithBm has
                // already run on the stream by then, so the next player's record still starts at
                // the right place.
                if (restartYourRacePlayerInfo != null)
                {
                    racePlayerInfo = restartYourRacePlayerInfo;
                }
                yourRacePlayerInfo = racePlayerInfo;
            }
            else
            {
                racePlayerInfo.isPlayer = false;
            }
			SingletonBase<RaceManager>.getInstance().AddRacePlayer(racePlayerInfo);
		}
        // Endless reads a respawn flag and its endless data. PVE reads the flag and two respawn
        // diamond prices. Treasure reads the flag, a separate level id, the two prices and, for
        // Box spaces, a checkpoint distance. Other types read nothing more.
        if (raceType == RaceType.Endless)
        {
            SingletonBase<RaceManager>.getInstance().raceInfo.haveAdRespawn = bm.readBool();
            SingletonBase<RaceManager>.getInstance().raceInfo.InitEndlessRace(bm);
        }
        else if (raceType == RaceType.PVE)
        {
            SingletonBase<RaceManager>.getInstance().raceInfo.haveAdRespawn = bm.readBool();
            SingletonBase<RaceManager>.getInstance().raceInfo.pveRespawnDiamond1 = bm.readInt();
            SingletonBase<RaceManager>.getInstance().raceInfo.pveRespawnDiamond2 = bm.readInt();
        }
        else if (raceType == RaceType.Treasure)
        {
            SingletonBase<RaceManager>.getInstance().raceInfo.haveAdRespawn = bm.readBool();
            //特殊处理
            int xLvId = bm.readInt();
            // Treasure races load level data from the id in the reply rather than from lvId.
            SingletonBase<RaceManager>.getInstance().InitLevelData(xLvId);
            RaceInfo raceInfo = SingletonBase<RaceManager>.getInstance().raceInfo;
            raceInfo.treasureType = SingletonBase<TreasureSpaceManager>.getInstance().curType;
            raceInfo.pveRespawnDiamond1 = bm.readInt();
            raceInfo.pveRespawnDiamond2 = bm.readInt();
            // For Box spaces, the first checkpoint and the current target both start at one delta;
            // for example, a delta of 500 sets checkPointDelta, nextCheckPointDist and
            // curTargetDist all to 500.
            if (raceInfo.treasureType == TreasureSpaceType.Box)
            {
                raceInfo.checkPointDelta = bm.readFloat();
                raceInfo.nextCheckPointDist = raceInfo.checkPointDelta;
                raceInfo.curTargetDist = raceInfo.nextCheckPointDist;
            }
        }
        // Runs after every branch, so the race starts with haveAdRespawn false whatever value was
        // read above.
        SingletonBase<RaceManager>.getInstance().raceInfo.haveAdRespawn = false;
    }

	/// <summary>
	/// Reports the race start for the current raceId, sent as levelSeq. The level id follows the
	/// same mapping as the enter request (999 for Endless, 998 for Ladder, otherwise
	/// dataLevel.levelId), so dataLevel must be set for other types. Only the table is posted, with
	/// no command id or stored parameters.
	/// </summary>
	public static void SendRaceStart(RaceInfo raceInfo){
		Hashtable h = new Hashtable ();
		h.Add ("actId", CmdConstant.RACE_START.ToString());
        h.Add("userId", GameManager._Player.PlayerId);
        h.Add("levelSeq", raceInfo.raceId);
		if (raceInfo.raceType == RaceType.Endless) {
			h.Add ("levelId", 999);
        }else if (raceInfo.raceType == RaceType.Ladder) {
            h.Add("levelId", 998);
        }else {
			h.Add ("levelId", raceInfo.dataLevel.levelId);
		}
		SingletonBase<HttpClient>.getInstance ().post (h);
	}

	/// <summary>
	/// Same fields and level id mapping as SendRaceStart, under the RACE_RUN action.
	/// </summary>
	public static void SendRaceRun(RaceInfo raceInfo){
        Hashtable h = new Hashtable();
        h.Add("actId", CmdConstant.RACE_RUN.ToString());
        h.Add("userId", GameManager._Player.PlayerId);
        h.Add("levelSeq", raceInfo.raceId);
        if (raceInfo.raceType == RaceType.Endless)
        {
            h.Add("levelId", 999);
        }
        else if (raceInfo.raceType == RaceType.Ladder)
        {
            h.Add("levelId", 998);
        }
        else
        {
            h.Add("levelId", raceInfo.dataLevel.levelId);
        }
        SingletonBase<HttpClient>.getInstance().post(h);
    }

    /// <summary>
    /// Same fields and level id mapping again, under the RESUME_RUN action.
    /// </summary>
    public static void SendResumeRun(RaceInfo raceInfo){
		Hashtable h = new Hashtable ();
		h.Add ("actId", CmdConstant.RESUME_RUN.ToString());
        h.Add("userId", GameManager._Player.PlayerId);
        h.Add("levelSeq", raceInfo.raceId);
        if (raceInfo.raceType == RaceType.Endless)
        {
            h.Add("levelId", 999);
        }
        else if (raceInfo.raceType == RaceType.Ladder)
        {
            h.Add("levelId", 998);
        }
        else
        {
            h.Add("levelId", raceInfo.dataLevel.levelId);
        }
        SingletonBase<HttpClient>.getInstance().post(h);
    }

    /// <summary>
    /// Requests a restart of the current race. Treasure races send the piece rabbit id and other
    /// types send 0. Nothing is stored as a parameter, because OnLevelRestartRcv works from
    /// RaceManager.raceInfo.
    /// </summary>
    public static void SendLevelRestartMessage(int levelId){
        RaceInfo raceInfo = SingletonBase<RaceManager>.getInstance().raceInfo;
        int rabbitId = 0;

        if (raceInfo.raceType == RaceType.Treasure)
        {
            rabbitId = SingletonBase<TreasureSpaceManager>.getInstance().GetTSInfo().pieceRabbitId;
        }
        Hashtable h = new Hashtable();
		h.Add ("actId", CmdConstant.LevelRestart.ToString());
        h.Add("userId", GameManager._Player.PlayerId);
        h.Add("levelId", levelId);
        h.Add("rabbitId", rabbitId);
        SingletonBase<HttpClient>.getInstance().post(h, CmdConstant.LevelRestart);
    }
    /// <summary>
    /// Handles the restart reply. On success it charges stamina again (level stamina for PVE, the
    /// treasure ap for Treasure), reads the new race id and an optional local player record, and
    /// restarts the scene. On failure it reads the result code, pops the in-race canvas and shows
    /// an error.
    /// </summary>
    public static void OnLevelRestartRcv(Notification notify) {
		ByteMessage bmRcv;
		if (MessageUtil.PackNormalMessage (out bmRcv, notify)) {
            RaceInfo raceInfo = SingletonBase<RaceManager>.getInstance().raceInfo;
            if (raceInfo.raceType == RaceType.PVE)
            {
                int tmplevelId = raceInfo.dataLevel.levelId;
                LevelInfoController.Instance.GetLevelInfo(tmplevelId).SpendStamina();
            }
            if (raceInfo.raceType == RaceType.Treasure)
            {
                ResourceManager.SpendNoCheck(ResType.Stamina, SingletonBase<TreasureSpaceManager>.getInstance().GetTSInfo().ap);
            }
            int raceId = bmRcv.readInt();
            //核心信息
            int hasPlayerData = bmRcv.readByte();
            // A flag byte of 1 means a fresh local player record and its prop array follow. Any
            // other value clears GameManager.restartYourRacePlayerInfo so an earlier record is not
            // reused.
            if (hasPlayerData == 1)
            {
                RacePlayerInfo restartYourRacePlayerInfo = new RacePlayerInfo();
                restartYourRacePlayerInfo.InitDataWithBm(bmRcv);
                restartYourRacePlayerInfo.isPlayer = true;
                // The record is kept on GameManager rather than applied here; FillRaceData accepts
                // such a record as its replacement for player 0.
                SingletonBase<GameManager>.getInstance().restartYourRacePlayerInfo = restartYourRacePlayerInfo;
                //同步装备属性
                short rabbitPropAmount = bmRcv.readArrLength();
                for (short i = 0; i < rabbitPropAmount; ++i)
                {
                    MessagePackFactory.SyncRabbitProp(bmRcv);
                }
            }else{
                SingletonBase<GameManager>.getInstance().restartYourRacePlayerInfo = null;
            }
            RaceScene.getInstance().RestartRace(raceId);
            SingletonBase<RaceManager>.getInstance().ResumeUI();
        }else{
            int resCode = bmRcv.readInt();
            LuaCavManager.PopCavNodeInRace();
            // Code 10035 is shown with the tip_actionpoint_error key; any other code is passed as
            // its own text to CreateSrvErrorArg.
            if (resCode == 10035) {
				MessageServerError msgSrvErr = MessageArgsFactory.CreateSrvErrorArg ("tip_actionpoint_error", null);
				GameManager.DynamicWin.ShowServerModule (msgSrvErr);
			} else {
				MessageServerError msgSrvErr = MessageArgsFactory.CreateSrvErrorArg (resCode.ToString (), null);
				GameManager.DynamicWin.ShowServerModule (msgSrvErr);
			}
		}
    }

	/// <summary>
	/// Sends the end-of-race report. A pending respawn ad (respawnAd &gt; 0) takes priority: the ad
	/// is played and nothing is sent, immediately for PVE and after a tip and a 1.5 delay for other
	/// types. PVP results go over the socket as a short record. Every other type goes over HTTP as
	/// a long binary record whose field order must match the server's parser, ending with an
	/// encrypted copy of the score.
	/// </summary>
	public static void SendLevelResultMessage(RaceInfo raceInfo, RacePlayerInfo racePlayerInfo){
        if (raceInfo.respawnAd > 0)
        {
            //发送打开广告协议 
            if (raceInfo.raceType == RaceType.PVE)
            {
                BpBridge.getInstance().PlayAd(ADType.Respawn);
            }
            else
            {
                SingletonBase<GameManager>.getInstance().ShowUITip("即将播放广告");
                BpBridge.getInstance().PlayAdDelay(ADType.Respawn, 1.5f);
            }
            return;
        }

        // The PVP record is the room id, race id, run time and hp, followed by a count and
        // name/value pairs of eaten obstacles.
        if (raceInfo.raceType == RaceType.PVP)
        {
            ByteMessage bmSend = new ByteMessage(CmdConstant.PVP_MATCH_RESULT);
            bmSend.writeString(raceInfo.pvpRoomId);
            //PVP协议检测的
            bmSend.writeInt(raceInfo.raceId);
            bmSend.writeFloat(racePlayerInfo.runTime.GetValue());
            bmSend.writeFloat(racePlayerInfo.curHp.GetValue());
            bmSend.writeArrLength(racePlayerInfo.eatObstacleDict.Count);
            foreach (string obsName in racePlayerInfo.eatObstacleDict.Keys)
            {
                bmSend.writeString(obsName);
                bmSend.writeInt(racePlayerInfo.eatObstacleDict[obsName].GetValue());
            }
            SingletonBase<SocketClient>.GetInstance().SendMessage(bmSend);
        }
        else
        {
            // ShowLevel races report under LevelShowResult and every other non-PVP type under
            // LevelResult; both use the same record layout below.
            short operateId;
            if (raceInfo.raceType == RaceType.ShowLevel)
            {
                operateId = CmdConstant.LevelShowResult;
            }
            else
            {
                operateId = CmdConstant.LevelResult;
            }
            ByteMessage bmSend = new ByteMessage(operateId);
            bmSend.writeString(racePlayerInfo.playerId);
            bmSend.writeInt(raceInfo.raceId);
            int levelId;
            int rabbitId = 0;
            // Level id mapping: 999 for Endless, 998 for Ladder, the current treasure type's int
            // value for Treasure, otherwise the level data's id. Only Treasure sends a nonzero
            // rabbit id.
            if (raceInfo.raceType == RaceType.Endless)
            {
                levelId = 999;
            }
            else if (raceInfo.raceType == RaceType.Ladder)
            {
                levelId = 998;
            }
            else if (raceInfo.raceType == RaceType.Treasure)
            {
                levelId = (int)SingletonBase<TreasureSpaceManager>.getInstance().curType;
                rabbitId = SingletonBase<TreasureSpaceManager>.getInstance().GetTSInfo().pieceRabbitId;
            }
            else
            {
                levelId = raceInfo.dataLevel.levelId;
            }
            bmSend.writeInt(levelId);
            //IOS(1) 和android(2) >> 媒体类型
            bmSend.writeInt(2);
            bmSend.writeInt(rabbitId);
            bmSend.writeBigString(racePlayerInfo.actReplay);
            bmSend.writeBool(racePlayerInfo.isCompleteLoop);
            bmSend.writeInt(racePlayerInfo.maxCombo.GetValue());
            bmSend.writeInt(racePlayerInfo.totalCombo.GetValue());
            bmSend.writeByte(racePlayerInfo.raceRank.GetValue());
            bmSend.writeFloat(racePlayerInfo.runTime.GetValue());
            bmSend.writeFloat(raceInfo.totalPauseTime);
            bmSend.writeInt(racePlayerInfo.fireCircle.GetValue());
            bmSend.writeInt(racePlayerInfo.jumpCount.GetValue());
            bmSend.writeInt(racePlayerInfo.slideCount.GetValue());
            bmSend.writeInt(racePlayerInfo.nitroCount.GetValue());
            bmSend.writeFloat(racePlayerInfo.nitroTotalDuration.GetValue());
            bmSend.writeInt(racePlayerInfo.coolCount.GetValue());
            bmSend.writeInt(racePlayerInfo.jumpWithShoeCount.GetValue());
            bmSend.writeInt(racePlayerInfo.bigMarioCount.GetValue());
            bmSend.writeFloat(racePlayerInfo.lastTopSpeedDuration.GetValue());
            bmSend.writeFloat(racePlayerInfo.curHp.GetValue());
            bmSend.writeFloat(racePlayerInfo.distance.GetValue());
            bmSend.writeInt(racePlayerInfo.curScore.GetValue());
            bmSend.writeInt(racePlayerInfo.curGold.GetValue());
            bmSend.writeInt(racePlayerInfo.curEnergy.GetValue());
            bmSend.writeInt(racePlayerInfo.watermelonCount.GetValue());
            bmSend.writeInt(racePlayerInfo.pineappleCount.GetValue());
            bmSend.writeInt(racePlayerInfo.appleCount.GetValue());
            bmSend.writeInt(racePlayerInfo.perfectCount.GetValue());
            bmSend.writeInt(racePlayerInfo.goodCount.GetValue());
            bmSend.writeInt(racePlayerInfo.badCount.GetValue());
            bmSend.writeInt(racePlayerInfo.missCount.GetValue());
            bmSend.writeInt(racePlayerInfo.curvePerfectCount.GetValue());
            bmSend.writeInt(racePlayerInfo.curveGoodCount.GetValue());
            bmSend.writeInt(racePlayerInfo.curveBadCount.GetValue());
            bmSend.writeInt(racePlayerInfo.curveMissCount.GetValue());
            // From here the fields are plain members rather than wrapped values read through
            // GetValue; isNitroFinish goes out as a byte, 1 or 0.
            bmSend.writeInt(racePlayerInfo.shieldCount);
            bmSend.writeByte(racePlayerInfo.isNitroFinish ? 1 : 0);
            bmSend.writeFloat(racePlayerInfo.totalTopSpeedDuration);
            bmSend.writeInt(racePlayerInfo.nitroExceed);
            bmSend.writeFloat(racePlayerInfo.airNitroTotalDuration);
            bmSend.writeInt(racePlayerInfo.failObsCount);
            bmSend.writeInt(racePlayerInfo.nitroFailObsCount);
            bmSend.writeInt(racePlayerInfo.marioHitObsCount);
            // Unlike the PVP record, the obstacle count here is written with writeInt instead of
            // writeArrLength, and the server must read it the same way.
            bmSend.writeInt(racePlayerInfo.eatObstacleDict.Count);
            foreach (string obsName in racePlayerInfo.eatObstacleDict.Keys)
            {
                bmSend.writeString(obsName);
                bmSend.writeInt(racePlayerInfo.eatObstacleDict[obsName].GetValue());
            }

            //加密分数
            if (GameManager.encKey.Length != 16 || GameManager.encIV.Length != 16)
            {
                GameManager.Cheat1Quit();
                return;
            }
            // The encrypted payload is the four bytes of the integer score from
            // BitConverter.GetBytes, in the machine's byte order, turned into a string by
            // Encryption.Encrypt.
            string encStr = Encryption.Encrypt(System.BitConverter.GetBytes(racePlayerInfo.curScore.GetValue()), GameManager.encKey, GameManager.encIV);
            bmSend.writeString(encStr);

            //发送消息
            SingletonBase<HttpClient>.getInstance().post(bmSend, operateId, new object[] { levelId, raceInfo.raceType});
        }
    }

    /// <summary>
    /// Handles the PVP result sent back over the socket; the result byte is read directly rather
    /// than through PackNormalMessage. Each entry sets the rank and time of the named player in
    /// racePlayerDict. Then the win flag and the local player's rewards are read: type 1 adds to
    /// curGold, type 3 adds to curExp, and every reward goes into rewardItemList.
    /// </summary>
    public static void OnPVPMatchResult(Notification notify)
    {
        ByteMessage bmRcv = notify.GetBm();
        int resultCode = bmRcv.readByte();
        if (resultCode == CmdConstant.CMD_RESULT_SUCCESS)
        {
            RacePlayerInfo yourRacePlayerInfo = SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo;
            bool isAlreadyGotAllRank = true;
            //是否已经都获取到了排行和费时
            short resultCount = bmRcv.readShort();
            for (int i = 0; i < resultCount; ++i)
            {
                string playerIdStr = bmRcv.readString();
                int runRank = bmRcv.readByte();
                float runTime = bmRcv.readFloat();
                RacePlayerInfo tmpRacePlayerInfo = SingletonBase<RaceManager>.getInstance().racePlayerDict[playerIdStr];
                tmpRacePlayerInfo.raceRank.SetValue(runRank);
                tmpRacePlayerInfo.runTime.SetValue(runTime);
                // A rank of 0 marks a player whose result is not in yet. If any entry has it, this
                // message neither shows the result screen nor sets isGotRaceResult.
                if (runRank == 0)
                {
                    isAlreadyGotAllRank = false;
                }
            }
            SingletonBase<RaceManager>.getInstance().raceInfo.isWin = bmRcv.readByte() == 1 ? true : false;
            //获取奖励
            yourRacePlayerInfo.rewardItemList.Clear();
            short rewardListCount = bmRcv.readArrLength();
            for (int i = 0; i < rewardListCount; ++i)
            {
                RewardItem rewardItem;
                rewardItem.rewardType = bmRcv.readByte();
                rewardItem.rewardId = bmRcv.readInt();
                rewardItem.rewardNum = bmRcv.readInt();
                if (rewardItem.rewardType == 1)
                {
                    yourRacePlayerInfo.curGold.AddValue(rewardItem.rewardNum);
                }
                else if (rewardItem.rewardType == 3)
                {
                    yourRacePlayerInfo.curExp += rewardItem.rewardNum;
                }
                yourRacePlayerInfo.rewardItemList.Add(rewardItem);
            }
            if (isAlreadyGotAllRank)
            {
                SingletonBase<RaceManager>.getInstance().UpdatePVPResult();
                RaceScene.getInstance().ShowResult();
                SingletonBase<RaceManager>.getInstance().raceInfo.isGotRaceResult = true;
            }
        }
        else if (resultCode == CmdConstant.CMD_RESULT_ALREADY_DONE)
        {
        }
    }

    /// <summary>
    /// Handles later opponent results. Only players not flagged as the local player are updated,
    /// and each update is pushed to the result screen through UpdateOppRuntimeInResult. Every entry
    /// is read in full even when skipped, which keeps the reader aligned.
    /// </summary>
    public static void OnPVPOppResultInfo(Notification notify)
    {

        ByteMessage bmRcv;
        if (MessageUtil.PackNormalMessage(out bmRcv, notify))
        {
            RacePlayerInfo yourRacePlayerInfo = SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo;
            bool isAlreadyGotAllRank = true;
            //是否已经都获取到了排行和费时
            short resultCount = bmRcv.readShort();
            for (int i = 0; i < resultCount; ++i)
            {
                string playerIdStr = bmRcv.readString();
                int runRank = bmRcv.readByte();
                float runTime = bmRcv.readFloat();
                RacePlayerInfo tmpRacePlayerInfo = SingletonBase<RaceManager>.getInstance().racePlayerDict[playerIdStr];
                if (!tmpRacePlayerInfo.isPlayer)
                {
                    tmpRacePlayerInfo.raceRank.SetValue(runRank);
                    tmpRacePlayerInfo.runTime.SetValue(runTime);
                    RaceScene.getInstance().UpdateOppRuntimeInResult(tmpRacePlayerInfo);
                }
            }
        }
    }

    /// <summary>
    /// Handles the LevelResult reply. The stored {levelId, raceType} from SendLevelResultMessage
    /// selects the layout of the rest: Endless, PVE and Treasure each read their own fields, and
    /// Ladder reads nothing more. On success the result screen is shown and isGotRaceResult is set.
    /// The already-done and error codes show an error whose callback returns to the home scene.
    /// </summary>
    public static void OnLevelResultRcv(Notification notify){
		ByteMessage bmRcv = notify.GetBm ();
		int resultCode = bmRcv.readByte ();
		if (resultCode == CmdConstant.CMD_RESULT_SUCCESS) {
            object[] paraArray = (object[])SingletonBase<ServerLoadingManager>.getInstance().GetParas(CmdConstant.LevelResult);
            int levelId = (int)paraArray[0];
            RaceType raceType = (RaceType)paraArray[1];
            //更新资源
            if (raceType == RaceType.Endless)
            {
                // Endless fields are read strictly in server order. curScore is set from the reply
                // and then extraScore is added, so a score of 1000 with an extra 200 ends as 1200.
                RacePlayerInfo yourRacePlayerInfo = SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo;
                yourRacePlayerInfo.eatCheckPointCount = bmRcv.readInt();
                yourRacePlayerInfo.distRecordType = bmRcv.readByte();
                yourRacePlayerInfo.distance.SetValue(bmRcv.readFloat());
                yourRacePlayerInfo.watermelonCount.SetValue(bmRcv.readInt());
                yourRacePlayerInfo.pineappleCount.SetValue(bmRcv.readInt());
                yourRacePlayerInfo.appleCount.SetValue(bmRcv.readInt());
                yourRacePlayerInfo.totalCakeCount = bmRcv.readInt();
                yourRacePlayerInfo.maxCombo.SetValue(bmRcv.readInt());
                yourRacePlayerInfo.exceedPercent = bmRcv.readInt();
                yourRacePlayerInfo.scoreRecordType = bmRcv.readByte();
                yourRacePlayerInfo.selfBestScore = bmRcv.readInt();
                yourRacePlayerInfo.isBestCombo = bmRcv.readBool();
                yourRacePlayerInfo.selfBestCombo = bmRcv.readInt();
                yourRacePlayerInfo.isBestPerfect = bmRcv.readBool();
                yourRacePlayerInfo.selfBestPerfect = bmRcv.readInt();
                yourRacePlayerInfo.isActivity = bmRcv.readByte() == 1 ? true : false;
                yourRacePlayerInfo.curScore.SetValue(bmRcv.readInt());
                yourRacePlayerInfo.extraScore = bmRcv.readInt();
                yourRacePlayerInfo.curScore.AddValue(yourRacePlayerInfo.extraScore);
                yourRacePlayerInfo.extraScoreType = bmRcv.readString();
                yourRacePlayerInfo.curGold.SetValue(bmRcv.readInt());
                yourRacePlayerInfo.extraGold = bmRcv.readInt();
                yourRacePlayerInfo.extraGoldType = bmRcv.readString();
                // The reward list is rebuilt: first a type 1, id 1001 item carrying the final
                // curGold, then every item of every box, and the whole list then goes to
                // BpUtil.MergeReward. Each box's items are also kept together as one list in
                // box3ItemList.
                yourRacePlayerInfo.rewardItemList.Clear();
                RewardItem goldItem;
                goldItem.rewardType = 1;
                goldItem.rewardId = 1001;
                goldItem.rewardNum = yourRacePlayerInfo.curGold.GetValue();
                yourRacePlayerInfo.rewardItemList.Add(goldItem);

                //宝箱数据分类
                short boxCount = bmRcv.readShort();
                for (int i = 0; i < boxCount; ++i)
                {
                    int boxType = bmRcv.readInt();
                    List<RewardItem> tmpItemList = new List<RewardItem>();
                    short boxItemCount = bmRcv.readShort();
                    for (int j = 0; j < boxItemCount; ++j)
                    {
                        RewardItem rewardItem;
                        rewardItem.rewardType = bmRcv.readByte();
                        rewardItem.rewardId = bmRcv.readInt();
                        rewardItem.rewardNum = bmRcv.readInt();
                        tmpItemList.Add(rewardItem);
                        yourRacePlayerInfo.rewardItemList.Add(rewardItem);
                    }
                    yourRacePlayerInfo.box3ItemList.Add(tmpItemList);
                }
                BpUtil.MergeReward(yourRacePlayerInfo.rewardItemList);
                // Endless results are marked as a win without any check.
                SingletonBase<RaceManager>.getInstance().raceInfo.isWin = true;

                //是否跑了好友的
                bool isEndlessFriend = bmRcv.readBool();
                if (isEndlessFriend)
                {
                    FriendEndlessInfo tmpFriendEndlessInfo = new FriendEndlessInfo();
                    tmpFriendEndlessInfo.InitWithBmSimple2(bmRcv);
                    // The ranking read from the message is raised by one before the friend info is
                    // kept on the local player.
                    tmpFriendEndlessInfo.ranking++;
                    yourRacePlayerInfo.winEndlessFriend = tmpFriendEndlessInfo;
                }
                if (GameManager.publisher == Publisher.QuaveLor)
                {
                    string otherInfoStr = " ," + yourRacePlayerInfo.respawnCount + ", ," + yourRacePlayerInfo.curHp.GetValue()
                    + "," + yourRacePlayerInfo.respawnCount + ", , ," + yourRacePlayerInfo.maxCombo.GetValue();
                    BpBridge.getInstance().DlogRound(levelId, 1, yourRacePlayerInfo.curScore.GetValue(), (int)yourRacePlayerInfo.runTime.GetValue(), yourRacePlayerInfo.isWin, yourRacePlayerInfo.raceRank.GetValue(), yourRacePlayerInfo.curGold.GetValue(), otherInfoStr);
                }
                //删除残局
                BpUtil.DeleteFile(GlobalConstant.ENDLESS_RACE_FILE);
            }else if (raceType == RaceType.Ladder) {
				
			}else if (raceType == RaceType.PVE) {
                // PVE reads, in this order: the three target checks, the star count, score, time,
                // evaluation, fruit and cake counts with their maxima, and the combo values.
                RacePlayerInfo yourRacePlayerInfo = SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo;
                //寻找神秘蛋糕
                int[] checkResults = new int[3];
                checkResults[0] = bmRcv.readByte();
                checkResults[1] = bmRcv.readByte();
                checkResults[2] = bmRcv.readByte();
                SingletonBase<RaceTargetManager>.getInstance().UpdateTargetResult(checkResults);
				//此场星级
				int levelStar = bmRcv.readByte();
                SingletonBase<RaceManager>.getInstance().raceInfo.star = levelStar;
                
                //本场比赛得分 yourRacePlayerInfo.curScore
                yourRacePlayerInfo.curScore.SetValue(bmRcv.readInt());
                //本场比赛花时间 yourRacePlayerInfo.runTime
                yourRacePlayerInfo.runTime.SetValue(bmRcv.readFloat());
                //本场比赛评价
                yourRacePlayerInfo.evaluation = bmRcv.readByte();
                //水果记录
                yourRacePlayerInfo.watermelonCount.SetValue(bmRcv.readInt());
                yourRacePlayerInfo.maxWatermelonCount = bmRcv.readInt();
                yourRacePlayerInfo.pineappleCount.SetValue(bmRcv.readInt());
                yourRacePlayerInfo.maxPineappleCount = bmRcv.readInt();
                yourRacePlayerInfo.appleCount.SetValue(bmRcv.readInt());
                yourRacePlayerInfo.maxAppleCount = bmRcv.readInt();
                yourRacePlayerInfo.totalCakeCount = bmRcv.readInt();
                yourRacePlayerInfo.maxCakeCount = bmRcv.readInt();
                //连击记录
                yourRacePlayerInfo.maxCombo.SetValue(bmRcv.readInt());
                yourRacePlayerInfo.maxLevelCombo = bmRcv.readInt();
                yourRacePlayerInfo.exceedPercent = bmRcv.readInt();

                //掉落的少量exp，如果通关了加到经验值里
                yourRacePlayerInfo.curExp = 0;
                // curExp is reset and the main reward list is cleared before the two reward arrays
                // are read. In both arrays, type 1 items add to curGold and type 3 items add to
                // curExp. The first array goes to rewardItemList and the second to
                // firstRewardItemList.
                yourRacePlayerInfo.rewardItemList.Clear();

                int haves = bmRcv.readShort();
                for (int i = 0; i < haves; ++i)
                {
                    RewardItem rewardItem;
                    rewardItem.rewardType = bmRcv.readByte();
                    rewardItem.rewardId = bmRcv.readInt();
                    rewardItem.rewardNum = bmRcv.readInt();
                    if (rewardItem.rewardType == 1)
                    {
                        yourRacePlayerInfo.curGold.AddValue(rewardItem.rewardNum);
                    }
                    else if (rewardItem.rewardType == 3)
                    {
                        yourRacePlayerInfo.curExp += rewardItem.rewardNum;
                    }
                    yourRacePlayerInfo.rewardItemList.Add(rewardItem);
                }
                
                //掉落奖励
				int haves1 = bmRcv.readShort();
                for (int i = 0; i < haves1; ++i)
                {
                    RewardItem rewardItem;
                    rewardItem.rewardType = bmRcv.readByte();
                    rewardItem.rewardId = bmRcv.readInt();
                    rewardItem.rewardNum = bmRcv.readInt();
                    if (rewardItem.rewardType == 1)
                    {
                        yourRacePlayerInfo.curGold.AddValue(rewardItem.rewardNum);
                    }
                    else if (rewardItem.rewardType == 3)
                    {
                        yourRacePlayerInfo.curExp += rewardItem.rewardNum;
                    }
					yourRacePlayerInfo.firstRewardItemList.Add(rewardItem);
                }

                //判断胜负
                bool isFirstWin = false;
                // A star count above zero is a win: both win flags are set, and UpdateLevelStar
                // records the stars and evaluation for the level. Zero stars sets both flags to
                // false and leaves the level's stars untouched.
                if (SingletonBase<RaceManager>.getInstance().raceInfo.star > 0)
                {
                    SingletonBase<RaceManager>.getInstance().raceInfo.isWin = true;
                    yourRacePlayerInfo.isWin = true;
                    isFirstWin = LevelInfoController.Instance.UpdateLevelStar(levelId, levelStar, yourRacePlayerInfo.evaluation);
                }
                else
                {
                    SingletonBase<RaceManager>.getInstance().raceInfo.isWin = false;
                    yourRacePlayerInfo.isWin = false;
                }
                if (GameManager.publisher == Publisher.QuaveLor)
                {
                    string otherInfoStr = " ," + yourRacePlayerInfo.respawnCount + ", ," + yourRacePlayerInfo.curHp.GetValue()
                   + "," + yourRacePlayerInfo.respawnCount + ", , ," + levelStar + "," + yourRacePlayerInfo.maxCombo.GetValue();
                    BpBridge.getInstance().DlogRound(levelId, 0, yourRacePlayerInfo.curScore.GetValue(), (int)yourRacePlayerInfo.runTime.GetValue(), yourRacePlayerInfo.isWin, yourRacePlayerInfo.raceRank.GetValue(), yourRacePlayerInfo.curGold.GetValue(), otherInfoStr);
                }
            }
            else if (raceType == RaceType.Treasure)
            {
                // Treasure results depend on curType. Gold reads gold, Energy reads energy, and
                // Box reads a box count and a score reward string. The extra percentage read later
                // also depends on curType, and Energy reads none.
                TreasureSpaceType tmpType = SingletonBase<TreasureSpaceManager>.getInstance().curType;
                TreasureSpaceInfo tsInfo = SingletonBase<TreasureSpaceManager>.getInstance().GetTSInfo();
                //资源有变化
                RacePlayerInfo yourRacePlayerInfo = SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo;
                SingletonBase<TreasureSpaceManager>.getInstance().isDoubleGold = bmRcv.readBool();

                //变化的参数值
                yourRacePlayerInfo.curScore.SetValue(bmRcv.readInt());
                int vScore = bmRcv.readInt();
                // extraScore is the difference between the two scores; for example, a vScore of
                // 1500 and a curScore of 1200 give 300.
                yourRacePlayerInfo.extraScore = vScore - yourRacePlayerInfo.curScore.GetValue();

                //会改变的资源
                if (tmpType == TreasureSpaceType.Gold)
                {
                    yourRacePlayerInfo.curGold.SetValue(bmRcv.readInt());
                }
                else if (tmpType == TreasureSpaceType.Energy)
                {
                    yourRacePlayerInfo.curEnergy.SetValue(bmRcv.readInt());
                }
                else if (tmpType == TreasureSpaceType.Box)
                {
                    yourRacePlayerInfo.curBox.SetValue(bmRcv.readInt());
                    yourRacePlayerInfo.scoreUIReward = bmRcv.readString();
                }

                //最高分处理
                if (vScore > tsInfo.bestScore)
                {
                    // bestScore keeps the larger of the stored best and vScore, so a lower run
                    // never lowers it.
                    tsInfo.bestScore = vScore;
                }

                //掉落奖励
                short danluoCount = bmRcv.readArrLength();
                for (int i = 0; i < danluoCount; ++i)
                {
                    RewardItem rewardItem;
                    rewardItem.rewardType = bmRcv.readByte();
                    rewardItem.rewardId = bmRcv.readInt();
                    rewardItem.rewardNum = bmRcv.readInt();
                    yourRacePlayerInfo.firstRewardItemList.Add(rewardItem);
                }
                //是否历史最高
                yourRacePlayerInfo.isBestScore = bmRcv.readBool();
                //额外比例
                if (tmpType == TreasureSpaceType.Gold)
                {
                    yourRacePlayerInfo.extraPercentGold.SetValue(bmRcv.readFloat());
                }else if (tmpType == TreasureSpaceType.Energy)
                {
                    //后处理
                }else if (tmpType == TreasureSpaceType.Box)
                {
                    yourRacePlayerInfo.extraPercentSpeed = bmRcv.readFloat();
                }

                // A pieceRabbitId of 0 spends one of the treasure info's remainCount; any other
                // value spends one of the manager's pieceRemainCount.
                int tmpVV = SingletonBase<TreasureSpaceManager>.getInstance().GetTSInfo().pieceRabbitId;
                if (tmpVV == 0)
                {
                    SingletonBase<TreasureSpaceManager>.getInstance().GetTSInfo().remainCount--;
                }
                else
                {
                    SingletonBase<TreasureSpaceManager>.getInstance().pieceRemainCount--;
                }

                if (GameManager.publisher == Publisher.QuaveLor)
                {
                    string otherInfoStr = " ," + yourRacePlayerInfo.respawnCount + ", ," + yourRacePlayerInfo.curHp.GetValue()
                   + ", , , ," + yourRacePlayerInfo.curEnergy.GetValue() + "," + yourRacePlayerInfo.respawnCount + ", , ," + yourRacePlayerInfo.maxCombo.GetValue();
                    BpBridge.getInstance().DlogRound(levelId, 5, yourRacePlayerInfo.curScore.GetValue(), (int)yourRacePlayerInfo.runTime.GetValue(), yourRacePlayerInfo.isWin, yourRacePlayerInfo.raceRank.GetValue(), yourRacePlayerInfo.curGold.GetValue(), otherInfoStr);
                }
            }

            RaceScene.getInstance().ShowResult();
            SingletonBase<RaceManager>.getInstance().raceInfo.isGotRaceResult = true;
        } else if (resultCode == CmdConstant.CMD_RESULT_ALREADY_DONE) {
			MessageServerError msgSrvErr = MessageArgsFactory.CreateSrvErrorArg ("tip_race_error_0", RaceResultError);
			GameManager.DynamicWin.ShowServerModule (msgSrvErr);
		} else if (resultCode == CmdConstant.CMD_RESULT_ERROR) {
			//已生成比赛中
			MessageServerError msgSrvErr = MessageArgsFactory.CreateSrvErrorArg ("tip_race_error_1", RaceResultError);
			GameManager.DynamicWin.ShowServerModule (msgSrvErr);
		}
    }
	
	/// <summary>
	/// Callback for the already-done and error result dialogs; it leaves the race for the home
	/// scene.
	/// </summary>
	public static void RaceResultError(){
		GameManager.ChangeScene (GameStateType.Game_Homeland);
	}

	/// <summary>
	/// Requests an endless respawn. adId and dist are stored so the reply handler can decide what
	/// to log.
	/// </summary>
	public static void SendLevelRespawnMessage(string adId, float dist){
		Hashtable h = new Hashtable ();
		h.Add ("actId", CmdConstant.LevelRespawn.ToString());
        h.Add("userId", GameManager._Player.PlayerId);
        h.Add("adId", adId);
		h.Add ("dist", dist);
		SingletonBase<HttpClient>.getInstance ().post (h, CmdConstant.LevelRespawn, new object[] {adId, dist});
	}

	/// <summary>
	/// Applies the respawn. The reply's extra time is added to endlessTime, which is clamped to 0
	/// first if negative (-3 becomes 0, then +10 gives 10). The new respawn price replaces
	/// respawnDiamond, the local player's pveRespawnHp is cleared and the endless result screen is
	/// reset.
	/// </summary>
	public static void OnLevelRespawnRcv(Notification notify){
		ByteMessage bmRcv;
		if (MessageUtil.PackNormalMessage (out bmRcv, notify)) {
			object[] paras = SingletonBase<ServerLoadingManager>.getInstance().GetParas(CmdConstant.LevelRespawn) as object[];
			string adId = (string)paras [0];
			float dist = (float)paras [1];
			int endlessTimeAdd = bmRcv.readInt();
			int respawnDiamond = bmRcv.readInt();
			RaceInfo raceInfo = SingletonBase<RaceManager>.getInstance().raceInfo;
			int originalDiamond = raceInfo.respawnDiamond;
			if (raceInfo.endlessTime < 0) {
				raceInfo.endlessTime = 0;
			}
			raceInfo.endlessTime += endlessTimeAdd;
			raceInfo.respawnDiamond = respawnDiamond;
			RacePlayerInfo yourRacePlayerInfo = SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo;
			yourRacePlayerInfo.pveRespawnHp.SetValue(0);
			RaceScene.getInstance().ResetResultEndless();
            // Logging only. An ad respawn is logged as an ad event; otherwise a purchase is logged
            // only when dist is at least freeRespawnDist, using the price from before this reply
            // and the player's current diamonds minus that price.
            if (GameManager.publisher == Publisher.QuaveLor)
            {
                //按广告
                if (!string.IsNullOrEmpty(adId))
                {
                    BpBridge.getInstance().DlogCustomEvent("event_广告复活", "1", "cake", "");
                }
                else if (dist >= raceInfo.freeRespawnDist)
                {
                    BpBridge.getInstance().DlogBuy(6, 1, 1, 1, originalDiamond, GameManager._Player.GetDiamond() - originalDiamond, " ");
                }
            }
		} else {
			int resCode = bmRcv.readInt();
			// Only code 10032 shows a message, tip_diamond_error; any other failure code is read
			// and not shown.
			if (resCode == 10032) {
				MessageServerError msgSrvErr = MessageArgsFactory.CreateSrvErrorArg ("tip_diamond_error", null);
				GameManager.DynamicWin.ShowServerModule (msgSrvErr);
			}
		}
	}

	/// <summary>
	/// Requests a PVE or treasure respawn. The level goes under levelCode, the type as rebornType
	/// and the class as littleOrMore, and Treasure races add the piece rabbit id. The stored
	/// {respawnType, respawnClass, adId, levelId} is read back only for logging.
	/// </summary>
	public static void SendLevelPVERespawnMessage(int levelId, int respawnType, int respawnClass, string adId = null){
        RaceInfo raceInfo = SingletonBase<RaceManager>.getInstance().raceInfo;
        int rabbitId = 0;

        if (raceInfo.raceType == RaceType.Treasure)
        {
            rabbitId = SingletonBase<TreasureSpaceManager>.getInstance().GetTSInfo().pieceRabbitId;
        }
        Hashtable h = new Hashtable ();
		h.Add ("actId", CmdConstant.LevelPVERespawn.ToString());
        h.Add("userId", GameManager._Player.PlayerId);
        h.Add("levelCode", levelId);
		h.Add ("rebornType", respawnType);
		h.Add ("littleOrMore", respawnClass);
        h.Add("rabbitId", rabbitId);
        h.Add("adId", adId);
        SingletonBase<HttpClient>.getInstance ().post (h, CmdConstant.LevelPVERespawn, new object[] {respawnType, respawnClass, adId, levelId});
	}

	/// <summary>
	/// Reads the lose type, lasting time, added hp and cost in that order and hands them to
	/// ResetResultPVE, casting the byte to LoseType.
	/// </summary>
	public static void OnLevelPVERespawnRcv(Notification notify){
		ByteMessage bmRcv;
		if (MessageUtil.PackNormalMessage (out bmRcv, notify)) {
			int loseType = bmRcv.readByte();
			int lastingTime = bmRcv.readInt();
			int addHp = bmRcv.readInt();
			int cost = bmRcv.readInt();
            if (GameManager.publisher == Publisher.QuaveLor)
            {
                object[] paras = SingletonBase<ServerLoadingManager>.getInstance().GetParas(CmdConstant.LevelPVERespawn) as object[];
                int respawnType = (int)paras[0];
                int respawnClass = (int)paras[1];
                string adId = (string)paras[2];
                int levelId = (int)paras[3];
                int originalDiamond;
                // Class 0 logs the first respawn price from the race data; any other class logs
                // the second.
                if (respawnClass == 0)
                {
                    originalDiamond = SingletonBase<RaceManager>.getInstance().raceInfo.pveRespawnDiamond1;
                }
                else
                {
                    originalDiamond = SingletonBase<RaceManager>.getInstance().raceInfo.pveRespawnDiamond2;
                }
                if (!string.IsNullOrEmpty(adId))
                {
                    BpBridge.getInstance().DlogCustomEvent("event_广告复活", "1", levelId.ToString(), "");
                }
                else
                {
                    BpBridge.getInstance().DlogBuy(5, respawnType, respawnClass, respawnClass, originalDiamond, GameManager._Player.GetDiamond() - originalDiamond, levelId.ToString());
                }
            }
			RaceScene.getInstance().ResetResultPVE (false, (LoseType)loseType, lastingTime, addHp, cost);
		} else {
			int resCode = bmRcv.readInt();
			if (resCode == 10032) {
				MessageServerError msgSrvErr = MessageArgsFactory.CreateSrvErrorArg ("tip_diamond_error", null);
				GameManager.DynamicWin.ShowServerModule (msgSrvErr);
			}
		}
	}
    /// <summary>
    /// Requests a GVG respawn for the level, sent as levelCode; nothing is stored for the reply.
    /// </summary>
    public static void SendGVGRespawnMessage(int levelId)
    {
        Hashtable h = new Hashtable();
        h.Add("actId", CmdConstant.GVGRespawn.ToString());
        h.Add("userId", GameManager._Player.PlayerId);
        h.Add("levelCode", levelId);
        SingletonBase<HttpClient>.getInstance().post(h, CmdConstant.GVGRespawn);
    }

    /// <summary>
    /// The reply's cost becomes the new pveRespawnDiamond2, and the previous value is kept only for
    /// the log. The local player's pveRespawnHp is cleared before the GVG result screen resets.
    /// </summary>
    public static void OnGVGRespawnRcv(Notification notify)
    {
        ByteMessage bmRcv;
        if (MessageUtil.PackNormalMessage(out bmRcv, notify))
        {
            int cost = bmRcv.readInt();
            RaceInfo raceInfo = SingletonBase<RaceManager>.getInstance().raceInfo;
            int originalDiamond = raceInfo.pveRespawnDiamond2;
            raceInfo.pveRespawnDiamond2 = cost;
            RacePlayerInfo yourRacePlayerInfo = SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo;
            yourRacePlayerInfo.pveRespawnHp.SetValue(0);
            RaceScene.getInstance().ResetResultGVG();
            if (GameManager.publisher == Publisher.QuaveLor)
            {
                BpBridge.getInstance().DlogBuy(6, 1, 1, 1, originalDiamond, GameManager._Player.GetDiamond() - originalDiamond, " ");
            }
        }
        else
        {
            int resCode = bmRcv.readInt();
            if (resCode == 10032)
            {
                MessageServerError msgSrvErr = MessageArgsFactory.CreateSrvErrorArg("tip_diamond_error", null);
                GameManager.DynamicWin.ShowServerModule(msgSrvErr);
            }
        }
    }
    /// <summary>
    /// Asks for the friends' endless data; the reply is parsed entirely by
    /// RaceInfo.InitFriendEndlessList.
    /// </summary>
    public static void SendLevelEndlessFriendMessage()
    {
        Hashtable h = new Hashtable();
        h.Add("actId", CmdConstant.LevelEndlessFriend.ToString());
        h.Add("userId", GameManager._Player.PlayerId);
        SingletonBase<HttpClient>.getInstance().post(h);
    }

    public static void OnLevelEndlessFriendRcv(Notification notify)
    {
        ByteMessage bmRcv;
        if (MessageUtil.PackNormalMessage(out bmRcv, notify))
        {
            SingletonBase<RaceManager>.getInstance().raceInfo.InitFriendEndlessList(bmRcv);
        }
    }
    /// <summary>
    /// Reports a UFO event with two distances. PVP sends it over the socket with the room id. Other
    /// types post over HTTP, using the race's local player id as userId rather than
    /// GameManager._Player.PlayerId.
    /// </summary>
    public static void SendLevelUFOMessage(RaceInfo raceInfo, float dist1, float dist2)
    {
        if (raceInfo.raceType == RaceType.PVP)
        {
            ByteMessage bmSend = new ByteMessage(CmdConstant.LEVEL_UFO);
            bmSend.writeString(SingletonBase<RaceManager>.getInstance().raceInfo.pvpRoomId);
            bmSend.writeFloat(dist1);
            bmSend.writeFloat(dist2);
            SingletonBase<SocketClient>.GetInstance().SendMessage(bmSend);
        }
        else
        {
            Hashtable h = new Hashtable();
            h.Add("actId", CmdConstant.LEVEL_UFO.ToString());
            h.Add("userId", SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo.playerId);
            h.Add("userDistance", dist1);
            h.Add("otherUserDistance", dist2);
            SingletonBase<HttpClient>.getInstance().post(h);
        }
    }


    /// <summary>
    /// Reads the affected player id and two counts. In PVP, the local player gets DoUFO and an
    /// opponent gets DoUFO4PvpOpp; outside PVP, the controller is looked up by id and DoUFO is
    /// called.
    /// </summary>
    public static void OnLevelUFORcv(Notification notify)
    {
        ByteMessage bmRcv;
        if (MessageUtil.PackNormalMessage(out bmRcv, notify))
        {
            string playerId = bmRcv.readString();
            int tanZhenQiCount = bmRcv.readInt();
            int MagnetCount = bmRcv.readInt();
            RaceInfo raceInfo = SingletonBase<RaceManager>.getInstance().raceInfo;
            if (raceInfo.raceType == RaceType.PVP){
                if (SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo.playerId == playerId)
                {
                    RaceScene.getInstance().GetYourPlayerBuffController().DoUFO(tanZhenQiCount, MagnetCount);
                }
                else
                {
                    RaceScene.getInstance().GetPlayerBuffController(playerId).DoUFO4PvpOpp(tanZhenQiCount, MagnetCount);
                }
            }
            else
            {
                RaceScene.getInstance().GetPlayerBuffController(playerId).DoUFO(tanZhenQiCount, MagnetCount);
            }
        }
    }

    /// <summary>
    /// Opens the level list. The args object is stored for OnLevelListOpenRcv, which expects an
    /// object[] with an int canvas argument at index 0 and an optional UnityAction at index 1.
    /// </summary>
    public static void SendLevelListOpenMessage(object args)
    {
        Hashtable h = MessageUtil.PackHashMessageBase(CmdConstant.LevelListOpen);
        SingletonBase<HttpClient>.getInstance().post(h, CmdConstant.LevelListOpen, args);
    }
    /// <summary>
    /// Posts the same request with no stored parameter, so the reply opens the level canvas with
    /// argument 0.
    /// </summary>
    public static void SendLevelListOpenMessageToLevel(int levelId)
    {
        Hashtable h = MessageUtil.PackHashMessageBase(CmdConstant.LevelListOpen);
        SingletonBase<HttpClient>.getInstance().post(h, CmdConstant.LevelListOpen);
    }
    /// <summary>
    /// Stores a System.Action instead of an array. The reply handler recognises it by type and runs
    /// it, broadcasting OnTreasureAutoClick, after the level canvas is pushed.
    /// </summary>
    public static void SendLevelListOpenMessageToTreasure()
    {
        Hashtable h = MessageUtil.PackHashMessageBase(CmdConstant.LevelListOpen);
        System.Action action = delegate ()
        {
            LuaCavManager.BroadcastCsharpNote("OnTreasureAutoClick");
        };
        SingletonBase<HttpClient>.getInstance().post(h, CmdConstant.LevelListOpen, action);
    }

    /// <summary>
    /// Shared parser for both level-list replies. A positive star count means a total star value
    /// and the helped-friend list follow; otherwise the list is updated without data from the
    /// reply. It returns false when the reply is not a success, without touching the level state.
    /// </summary>
    public static bool ProcessLevelListOpenData(Notification notify)
    {
        ByteMessage bmRcv;
        if (MessageUtil.PackNormalMessage(out bmRcv, notify))
        {
            int starAmount = bmRcv.readInt();
            if (starAmount > 0)
            {
                LevelInfoController.Instance.totalStar = bmRcv.readInt();
                LevelInfoController.Instance.UpdateFriendHelpedList(bmRcv);
            }
            else
            {
                LevelInfoController.Instance.UpdateFriendHelpedList();
            }
            return true;
        }
        return false;
    }
    public static void OnLevelListOpenDataRcv(Notification notify)
    {
        ProcessLevelListOpenData(notify);
    }
    /// <summary>
    /// After parsing, the stored parameter decides the extra behaviour. An object[] supplies the
    /// canvas argument and an action run before the push; a System.Action runs after the push; null
    /// gives argument 0.
    /// </summary>
    public static void OnLevelListOpenRcv(Notification notify)
    {
        bool valid = ProcessLevelListOpenData(notify);
        if (valid)
        {
            int arg = 0;
            object objPara = SingletonBase<ServerLoadingManager>.getInstance().GetParas(CmdConstant.LevelListOpen);
            System.Action treasureAct = objPara as System.Action;
            if (objPara != null && treasureAct == null)
            {
                object[] objArr = objPara as object[];
                arg = (int)objArr[0];
                UnityEngine.Events.UnityAction act = objArr[1] as UnityEngine.Events.UnityAction;
                BpUtil.DoAction(act);
            }

            LuaCavManager.PushCavNode(UIRootType.Level, arg);
            if (treasureAct != null)
            {
                treasureAct();
            }
        }
    }
    /// <summary>
    /// Requests a chapter treasure. onComplete is stored and then called directly by the reply
    /// handler.
    /// </summary>
    public static void SendLevelTreasureMessage(int chapterId, System.Action onComplete)
    {
        Hashtable h = new Hashtable();
        h.Add("actId", CmdConstant.LevelTreasure.ToString());
        h.Add("userId", GameManager._Player.PlayerId);
        h.Add("chapterId", chapterId);
        SingletonBase<HttpClient>.getInstance().post(h, CmdConstant.LevelTreasure, onComplete);
    }
    /// <summary>
    /// Calls the stored action, then subscribes the private overload to the next reward event.
    /// </summary>
    public static void OnLevelTreasureRcv(Notification notify)
    {
        ByteMessage bmRcv;
        if (MessageUtil.PackNormalMessage(out bmRcv, notify))
        {
            System.Action onComplete = SingletonBase<ServerLoadingManager>.getInstance().GetParas(CmdConstant.LevelTreasure) as System.Action;
            onComplete();
            ResourceManager.ResisterRewardEvt(OnLevelTreasureRcv);
        }
    }
    /// <summary>
    /// Unsubscribes itself first, so it handles one reward event per successful treasure reply,
    /// then passes the collection to DalsarexEventController with the tip_get_reward4 title.
    /// </summary>
    private static void OnLevelTreasureRcv(RewardLocalCollection collection)
    {
        ResourceManager.UnResisterRewardEvt(OnLevelTreasureRcv);
        LanguageConstantType title = LanguageConstantType.tip_get_reward4;
        DalsarexEventController.AddRewardInfoToPlan(collection, title);
    }
    /// <summary>
    /// Requests a friend level unlock. The callback is stored and runs after the helpful-friend
    /// list is updated from the reply.
    /// </summary>
    public static void SendFriendLevelUnlockMessage(System.Action callback)
    {
        Hashtable h = new Hashtable();
        h.Add("actId", CmdConstant.FriendLevelUnlock.ToString());
        h.Add("userId", GameManager._Player.PlayerId);
        SingletonBase<HttpClient>.getInstance().post(h, CmdConstant.FriendLevelUnlock, callback);
    }
    public static void OnLevelFriendUnlockRcv(Notification notify)
    {
        ByteMessage bmRcv;
        if (MessageUtil.PackNormalMessage(out bmRcv, notify))
        {
            System.Action callback = SingletonBase<ServerLoadingManager>.getInstance().GetParas(CmdConstant.FriendLevelUnlock) as System.Action;
            LevelInfoController.Instance.UpdateFriendHelphfullList(bmRcv);
            callback();
        }
    }
    public static void SendRegionUnlockMessage()
    {
        Hashtable h = new Hashtable();
        h.Add("actId", CmdConstant.LevelUnlockRegion.ToString());
        h.Add("userId", GameManager._Player.PlayerId);
        SingletonBase<HttpClient>.getInstance().post(h, CmdConstant.LevelUnlockRegion);
    }
    /// <summary>
    /// After a region unlock, the helped-friend list is refreshed. The main scene is told that the
    /// just-unlocked level index is the last of the current chapter (10 levels give index 9) before
    /// the unlock coroutine starts.
    /// </summary>
    public static void OnLevelRegionUnlockRcv(Notification notify)
    {
        ByteMessage bmRcv;
        if (MessageUtil.PackNormalMessage(out bmRcv, notify))
        {
            LevelInfoController ctr = LevelInfoController.Instance;
            ctr.UpdateFriendHelpedList();
            int regionId = bmRcv.readInt();
            MainScene.getInstance().SetJustUnlockLevel(ctr.curChapter.levelInfoDict.Count - 1);
            MainScene.getInstance().DoUnlockLevelPointCoroutine(true);
        }
    }
    /// <summary>
    /// Sends the chosen player ids as applyUserId0, applyUserId1 and so on after applyNumber, with
    /// the region under reagionCode. The same list is stored, so the reply handler removes exactly
    /// those players from the helpful list.
    /// </summary>
    public static void SendLevelStarFriendRequestMessage(int regionId, List<string> playerList)
    {
        Hashtable h = new Hashtable();
        h.Add("actId", CmdConstant.LevelStarFriendRequest.ToString());
        h.Add("userId", GameManager._Player.PlayerId);
        h.Add("reagionCode", regionId);
        h.Add("applyNumber", playerList.Count);
        for(int i = 0; i < playerList.Count; ++i)
        {
            h.Add("applyUserId"+i.ToString(), playerList[i]);
        }
        SingletonBase<HttpClient>.getInstance().post(h, CmdConstant.LevelStarFriendRequest, playerList);
    }
    public static void OnLevelFriendRequestRcv(Notification notify)
    {
        ByteMessage bmRcv;
        if (MessageUtil.PackNormalMessage(out bmRcv, notify))
        {
            List<string> playerList = SingletonBase<ServerLoadingManager>.getInstance().GetParas(CmdConstant.LevelStarFriendRequest) as List<string>;
            LevelInfoController controller = LevelInfoController.Instance;
            controller.DeleteFriendHelpfullList(playerList);
            LuaCavManager.RefreshCurrCanvas(0);
        }
    }
    /// <summary>
    /// One sweep is sent as sweepType 1 and more than one as 2 (sweepTime 10 gives 2); the exact
    /// count is not sent. Only levelId is stored for the reply.
    /// </summary>
    public static void SendLevelSweepMessage(int levelId, int sweepTime)
    {
        Hashtable h = new Hashtable();
        byte sweepType = (byte)1;
        if (sweepTime > 1)
        {
            sweepType = (byte)2;
        }
        h.Add("actId", CmdConstant.LevelSweep.ToString());
        h.Add("userId", GameManager._Player.PlayerId);
        h.Add("levelId", levelId);
        h.Add("sweepType", sweepType);
        SingletonBase<HttpClient>.getInstance().post(h, CmdConstant.LevelSweep, levelId);
	}
	/// <summary>
	/// Stamina is charged from the reply: the level's StaminaCost times the number of reward lists
	/// the server returned, so a cost of 6 and 10 lists spends 60. The nested lists are then handed
	/// to the sweep popup.
	/// </summary>
	public static void OnLevelSweepRcv(Notification notify)
    {
        ByteMessage bmRcv;
        if (MessageUtil.PackNormalMessage(out bmRcv, notify))
        {
            int levelId = (int)SingletonBase<ServerLoadingManager>.getInstance().GetParas(CmdConstant.LevelSweep);
            //服务器发来数据时，扣资源
            int cost = LevelInfoController.Instance.GetLevelInfo(levelId).StaminaCost;
            short count = bmRcv.readArrLength();
            List<RewardItem>[] rewards = new List<RewardItem>[count];
            for (short i = 0; i < count; i++)
            {
                rewards[i] = new List<RewardItem>();
                short countInner = bmRcv.readArrLength();
                for (short j = 0; j < countInner; ++j)
                {
                    rewards[i].Add(new RewardItem(bmRcv));
                }
            }
            // With zero reward lists no stamina is spent, but SpendWipeOutCount still runs.
            ResourceManager.SpendNoCheck(ResType.Stamina, cost * count);
            LevelInfoController.Instance.GetLevelInfo(levelId).SpendWipeOutCount();
            LuaCavManager.PushCavNode(UIRootType.PopSweep, rewards);
            if (GameManager.publisher == Publisher.QuaveLor)
            {
                BpBridge.getInstance().DlogCustomEvent("event_扫荡", "1", levelId.ToString(), "");
            }
        }
	}

    /// <summary>
    /// Requests the show level; the reply carries its own race and level ids.
    /// </summary>
    public static void SendLevelShow()
    {
        Hashtable h = new Hashtable();
        h.Add("actId", CmdConstant.LevelShow.ToString());
        h.Add("userId", GameManager._Player.PlayerId);
        SingletonBase<HttpClient>.getInstance().post(h, CmdConstant.LevelShow);
    }

    /// <summary>
    /// Loads the race data as RaceType.ShowLevel. While the game is still in player creation, it
    /// only marks login data as done instead of changing scene.
    /// </summary>
    public static void OnLevelShowRcv(Notification notify)
    {
        ByteMessage bmRcv;
        if (MessageUtil.PackNormalMessage(out bmRcv, notify))
        {
            int raceId = bmRcv.readInt();
            int levelId = bmRcv.readInt();
            FillRaceData(raceId, levelId, RaceType.ShowLevel, bmRcv);
            //切到比赛场景
            if (GameManager.CurrState == GameStateType.Create_Player)
            {
                CreatePlayerScene.getInstance().isLoginDataDone = true;
            }
            else
            {
                GameManager.ChangeScene(GameStateType.GameFight);
            }
        }
    }

    /// <summary>
    /// The show result reply only ends the show level in the race scene.
    /// </summary>
    public static void OnLevelShowResultRcv(Notification notify)
    {
        ByteMessage bmRcv;
        if (MessageUtil.PackNormalMessage(out bmRcv, notify))
        {
            RaceScene.getInstance().FinishShowLevel();
        }
    }
    //发送宝藏空间协议:
    public static void SendTreasureMain(bool flag)
    {
        // The flag is stored; when it is true, OnTreasureMainRcv removes the TreasureReady canvas
        // before pushing TreasureMain.
        Hashtable h = new Hashtable();
        h.Add("actId", CmdConstant.TreasureMain.ToString());
        h.Add("userId", GameManager._Player.PlayerId);
        SingletonBase<HttpClient>.getInstance().post(h, CmdConstant.TreasureMain, flag);
    }

    public static void OnTreasureMainRcv(Notification notify)
    {
        ByteMessage bmRcv;
        if (MessageUtil.PackNormalMessage(out bmRcv, notify))
        {
            SingletonBase<TreasureSpaceManager>.getInstance().InitTSData(bmRcv);
            //通过参数决定行为
            bool flag = (bool)SingletonBase<ServerLoadingManager>.getInstance().GetParas(CmdConstant.TreasureMain);
            if (flag)
            {
                LuaCavManager.RemoveCavNode(UIRootType.TreasureReady);
            }
            LuaCavManager.PushCavNode(UIRootType.TreasureMain);
        }
    }

    public static void SendTreasureChangeRabbit(int tsType, int rabbitId)
    {
        Hashtable h = new Hashtable();
        h.Add("actId", CmdConstant.TreasureChangeRabbit.ToString());
        h.Add("userId", GameManager._Player.PlayerId);
        h.Add("type", tsType);
        h.Add("afterRabbit", rabbitId);
        SingletonBase<HttpClient>.getInstance().post(h, CmdConstant.TreasureChangeRabbit);
    }

    /// <summary>
    /// The reply gives the previous rabbit id and new score and extra factors, which are stored on
    /// the current treasure info before the canvas refresh.
    /// </summary>
    public static void OnTreasureChangeRabbitRcv(Notification notify)
    {
        ByteMessage bmRcv;
        if (MessageUtil.PackNormalMessage(out bmRcv, notify))
        {
            int lastRabbitId = bmRcv.readInt();
            TreasureSpaceInfo tsInfo = SingletonBase<TreasureSpaceManager>.getInstance().GetTSInfo();
            tsInfo.lastRabbitId = lastRabbitId;
            tsInfo.scoreFactor = bmRcv.readFloat();
            tsInfo.extraFactor = bmRcv.readFloat();
            LuaCavManager.RefreshCurrCanvas(0);
        }
    }

    public static void SendTreasureChangeCore(TreasureSpaceType type, int coreId)
    {
        Hashtable h = new Hashtable();
        h.Add("actId", CmdConstant.TreasureChangeCore.ToString());
        h.Add("userId", GameManager._Player.PlayerId);
        h.Add("type", (int)type);
        h.Add("afterCore", coreId);
        SingletonBase<HttpClient>.getInstance().post(h, CmdConstant.TreasureChangeCore);
    }

    /// <summary>
    /// Same layout as the rabbit change reply, carrying the previous core id instead.
    /// </summary>
    public static void OnTreasureChangeCoreRcv(Notification notify)
    {
        ByteMessage bmRcv;
        if (MessageUtil.PackNormalMessage(out bmRcv, notify))
        {
            int lastCoreId = bmRcv.readInt();
            TreasureSpaceInfo tsInfo = SingletonBase<TreasureSpaceManager>.getInstance().GetTSInfo();
            tsInfo.lastCoreId = lastCoreId;
            tsInfo.scoreFactor = bmRcv.readFloat();
            tsInfo.extraFactor = bmRcv.readFloat();
            LuaCavManager.RefreshCurrCanvas(0);
        }
    }

    /// <summary>
    /// Stores {flag, rabbitId}. A rabbitId of 0 opens the piece list; any other id opens the ready
    /// screen for the matching piece.
    /// </summary>
    public static void SendPieceMain(bool flag, int rabbitId = 0)
    {
        Hashtable h = new Hashtable();
        h.Add("actId", CmdConstant.PieceMain.ToString());
        h.Add("userId", GameManager._Player.PlayerId);
        SingletonBase<HttpClient>.getInstance().post(h, CmdConstant.PieceMain, new object[] { flag, rabbitId });
    }

    public static void OnPieceMainRcv(Notification notify)
    {
        ByteMessage bmRcv;
        if (MessageUtil.PackNormalMessage(out bmRcv, notify))
        {
            TreasureSpaceManager tsMgr = SingletonBase<TreasureSpaceManager>.getInstance();
            tsMgr.InitTSData4Piece(bmRcv);
            object[] oParas = ((object[])SingletonBase<ServerLoadingManager>.getInstance().GetParas(CmdConstant.PieceMain));
            bool flag = (bool)oParas[0];
            int rabbitId = (int)oParas[1];
            if (flag)
            {
                LuaCavManager.RemoveCavNode(UIRootType.TreasureReady);
            }
            if (rabbitId == 0)
            {
                LuaCavManager.PushCavNode(UIRootType.PieceMain);
            }
            else
            {
                // Linear search for the piece whose rabbit id matches. If none matches, index
                // stays -1 and no canvas is pushed.
                int index = -1;
                for (int i = 0; i < tsMgr.pieceList.Count; ++i)
                {
                    if (tsMgr.pieceList[i].pieceRabbitId == rabbitId)
                    {
                        index = i;
                        break;
                    }
                }
                if (index != -1)
                {
                    SingletonBase<TreasureSpaceManager>.getInstance().SetCurPiece(index);
                    GameManager.PushCavNode(UIRootType.TreasureReady);
                }

            }
        }
    }
    /// <summary>
    /// Buys the race start items described by idStr with sourceType 2. The optional action is
    /// wrapped in an object[] and run by the reply handler.
    /// </summary>
    public static void SendRaceItemPurchaseMessage(string idStr, UnityEngine.Events.UnityAction act = null)
    {
        Hashtable h = MessageUtil.PackHashMessageBase(CmdConstant.RaceItemPurchase);
        h.Add("preMatchItemStr", idStr);
        h.Add("sourceType", 2);
        SingletonBase<HttpClient>.getInstance().post(h, CmdConstant.RaceItemPurchase, new object[] { act });
    }
    public static void OnRaceItemPurchase(Notification notify)
    {
        ByteMessage bmRcv;
        if (MessageUtil.PackNormalMessage(out bmRcv, notify))
        {
            object[] paras = SingletonBase<ServerLoadingManager>.getInstance().GetParas(CmdConstant.RaceItemPurchase) as object[];
            UnityEngine.Events.UnityAction playEffFactoryAct = paras[0] as UnityEngine.Events.UnityAction;
            BpUtil.DoAction(playEffFactoryAct);
            // Logs one purchase per chosen group-1 item, each with its configured price and the
            // player's current diamonds minus that price.
            if (GameManager.publisher == Publisher.QuaveLor)
            {
                List<int> list1 = GameManager._Player.GetChosenRaceStartItem(1);
                for (int i = 0; i < list1.Count; i++)
                {
                    DataStartItem itemData = SingletonBase<ConfigDataModel>.getInstance().GetRaceItem(list1[i]);
                    BpBridge.getInstance().DlogBuy(7, itemData.startItemId, 1, 1, itemData.itemPrice.para, GameManager._Player.GetDiamond() - itemData.itemPrice.para, " ");
                }
            }
        }
    }

    public static void SendChapterFriendList(int chapterId)
    {
        Hashtable h = new Hashtable();
        h.Add("actId", CmdConstant.ChapterFriend.ToString());
        h.Add("userId",GameManager._Player.PlayerId);
        h.Add("chapterId", chapterId);
        SingletonBase<HttpClient>.getInstance().post(h, CmdConstant.ChapterFriend);
    }

    /// <summary>
    /// Replaces the chapter's friend list: it is cleared, filled with the records in the reply in
    /// order, then shown.
    /// </summary>
    public static void OnChapterFriendListRcv(Notification notify)
    {
        ByteMessage bmRcv;
        if (MessageUtil.PackNormalMessage(out bmRcv, notify))
        {
            int chapterId = bmRcv.readInt();
            ChapterInfo chapterInfo = LevelInfoController.Instance.GetChapterInfo(chapterId);
            chapterInfo.ClearChapterFriend();
            short amount = bmRcv.readArrLength();
            for (short i = 0; i < amount; ++i)
            {
                PlayerSimpleInfo simpleInfo = new PlayerSimpleInfo();
                simpleInfo.InitWithBm(bmRcv);
                chapterInfo.AddChapterFriendInfo(simpleInfo);
            }
            UILevelMapExcute.getInstance().ShowChapterFriendList(chapterInfo.chapterFriendList);
        }
    }
}
