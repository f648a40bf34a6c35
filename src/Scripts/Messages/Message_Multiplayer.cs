/*
 * Static handlers for the multiplayer protocol. Senders build a ByteMessage or post a command id.
 * Receivers read fields in the fixed order the server writes them, store the results in the
 * UIMultiplayerManager singleton (mg) or RaceManager, then push or refresh UI. A session runs in
 * this order: the entry and lobby replies, a match request over a new TCP connection, an optional
 * redirect that sets groupId, the start packet that builds the race, periodic sync, the final
 * report, the results and reward claims. Replies that need a request's value, such as a record
 * logId, read it back from ServerLoadingManager under the same command id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

// 网络
public class Message_Multiplayer : MonoBehaviour
{

    // 取数据
    public static UIMultiplayerManager mg
    {
        get
        {
            // Resolves the manager singleton on every access, so every handler here reads and
            // writes the same shared multiplayer state.
            return UIMultiplayerManager.getInstance();
        }
    }

    #region 多人入口

    // 发
    public static void SendMultiplayerEnter()
    {
        // Sends only the command id; RcvMultiplayerEnter handles the reply.
        MessageUtil.Post(11001);
    }
    // 收
    public static void RcvMultiplayerEnter(Notification notify)
    {
        ByteMessage bm;
        if (!MessageUtil.PackNormalMessage(out bm, notify))
        {
            return;
        }
        // The read order must match the server's layout: division, star and integral, then the
        // reward flag, then an optional change block, then season, level and race count.
        mg.division.division = bm.readInt();
        mg.division.star = bm.readInt();
        mg.division.integral = bm.readInt();
        byte hasRewardBtye = bm.readByte();
        mg.hasReward = hasRewardBtye.ToBool();
        byte diamondBage_chaningBtye = bm.readByte();
        // The two change ints are present only when this flag byte is true. When it is false, the
        // next int on the wire is already seasonId, so this branch must stay in step with the
        // server.
        if (diamondBage_chaningBtye.ToBool())
        {
            int diamond_change = bm.readInt();
            int badge_change = bm.readInt();
            mg.AddEfx(diamond_change, badge_change);
        }
        mg.seasonId = bm.readInt();
        mg.raceLevelId = bm.readInt();
        mg.raceTimes = bm.readInt();

        // The main view is pushed only after all fields above are stored on the manager.
        LuaCavManager.PushCavNode(UIRootType.MultiplayerMain);
    }

    #endregion

    #region 竞技场大厅

    // 收
    public static void RcvMultiplayerSocketInfo(Notification notify)
    {
        ByteMessage bm;
        if (!MessageUtil.PackNormalMessage(out bm, notify))
        {
            return;
        }
        // Stores the address that SendSingleMatch, SendFriendInfo and the resend in SendFinishGame
        // later connect to; they use whatever values were last received here.
        mg.tcpIp = bm.readString();
        mg.tcpPort = bm.readInt();
    }

    #endregion

    #region 1v1匹配

    // 发：匹配
    public static void SendSingleMatch()
    {
        // Matching opens a fresh TCP connection to the stored address and hands it this request,
        // which carries only the player id.
        ByteMessage bm = new ByteMessage(11002);
        bm.writeString(GameManager._Player.PlayerId);
        mg.ConnectNewTcpClient(mg.tcpIp, mg.tcpPort, bm);
    }
    // 收
    public static void RcvSingleMatch(Notification notify)
    {
        ByteMessage bm;
        if (!MessageUtil.PackNormalMessage(out bm, notify))
        {
            return;
        }
        long start_time = bm.readLong();
        // The server value is multiplied by 1000 before conversion, so it is read as seconds and
        // passed on as milliseconds; for example 90 becomes 90000.
        mg.roomStartTime = ExtensionFunction.ToDateTime(start_time * 1000);
        // Users and state from any earlier room are cleared before the matching stage is pushed.
        mg.RestUserInfo();
        mg.RestState();
        LuaCavManager.PushCavNode(UIRootType.MultiplayerStage, MultiplayerStageType.Matches);
    }
    // 收：玩家加入
    public static void RcvAddUser(Notification notify)
    {
        // Reads the payload straight from the notification, without the PackNormalMessage check. A
        // short count is followed by that many user records, and the stage UI is refreshed once
        // after all are added.
        ByteMessage bm = notify.GetBm();
        short num = bm.readShort();
        for (int i = 0; i < num; i++)
        {
            MultiplayerUserInfo u = new MultiplayerUserInfo(bm);
            mg.AddUser(u);
        }
        mg.RefreshStageUI();
    }

    #endregion

    #region 战斗

    /// <summary>
    /// Builds the race from the start packet: level, room type and respawn price, then the local
    /// player's full record and team slot, then a counted list of other players' short records,
    /// then two respawn settings. Each read depends on the one before, so the order is fixed.
    /// </summary>
    public static void RcvStartGame(Notification notify)
    {
        ByteMessage bm;
        if (!MessageUtil.PackNormalMessage(out bm, notify))
        {
            return;
        }
        int levelId = bm.readInt();
        int roomType = bm.readInt();
        int respDiamond = bm.readInt();
        // Race data is initialised before any player is added, so the players below go into this
        // new race.
        RaceManager.getInstance().InitRaceData(levelId, respDiamond, RaceType.GVG, null);
        RacePlayerInfo playerRaceInfo = new RacePlayerInfo();
        playerRaceInfo.InitDataWithBm(bm);
        playerRaceInfo.isPlayer = true;
        RaceManager.getInstance().AddRacePlayer(playerRaceInfo);
        RacePlayerSimpleInfo newPlayerSimpleInfo = new RacePlayerSimpleInfo();
        newPlayerSimpleInfo.InitWithRacePlayerInfo(playerRaceInfo);
        // On the wire the team slot byte follows the full player record, and it is set before
        // UpdateTeamType is called.
        newPlayerSimpleInfo.teamPos = bm.readByte();
        newPlayerSimpleInfo.isPlayer = true;
        newPlayerSimpleInfo.UpdateTeamType();
        RaceManager.getInstance().AddRacePlayerSimpleInfo(newPlayerSimpleInfo);
        // Gives the local full record a reference to its own short record.
        playerRaceInfo.racePlayerSimpleInfo = newPlayerSimpleInfo;

        short otherPlayerSimpleNum = bm.readArrLength();
        for (int i = 0; i < otherPlayerSimpleNum; i++)
        {
            RacePlayerSimpleInfo newSimpleInfo = new RacePlayerSimpleInfo();
            newSimpleInfo.InitDataWithBm(bm);
            newSimpleInfo.UpdateTeamType();
            RaceManager.getInstance().AddRacePlayerSimpleInfo(newSimpleInfo);
        }
        RaceManager.getInstance().raceInfo.haveAdRespawn = bm.readBool();
        RaceManager.getInstance().raceInfo.pveRespawnDiamond2 = bm.readInt();

        UIMultiplayerManager.getInstance().isGameStart = true;
        // While the guide state is active the race is not entered here, although isGameStart is
        // still set above.
        if (!mg.IsGuideState())
        {
            mg.GoRace();
        }

        if (GameManager.publisher == Publisher.QuaveLor)
        {
            BpBridge.getInstance().DlogCustomEvent("3v3比赛开始", string.Empty, string.Empty, string.Empty);
        }
    }

    #endregion

    #region 比赛中数据同步


    // 3.客户端向服务器发：我的状态
    public static void SendSyncInfo(RacePlayerInfo racePlayerInfo)
    {
        ByteMessage bm = new ByteMessage(11012);
        // Sends score, distance, max combo and perfect count on the current socket; everyone's
        // state comes back in RcvSyncInfo.
        bm.writeInt(racePlayerInfo.curScore.GetValue());
        bm.writeFloat(racePlayerInfo.distance.GetValue());
        bm.writeInt(racePlayerInfo.maxCombo.GetValue());
        bm.writeInt(racePlayerInfo.perfectCount.GetValue());
        SocketClient.GetInstance().SendMessage(bm);
    }
    // 4.客户端接收服务器发：所有人的状态
    public static void RcvSyncInfo(Notification notify)
    {
        ByteMessage bm = notify.GetBm();
        short num = bm.readArrLength();
        for (int i = 0; i < num; i++)
        {
            string playerId = bm.readString();
            // Each entry is looked up by player id among the short records added in RcvStartGame.
            RacePlayerSimpleInfo racePlayerSimpleInfo = RaceManager.getInstance().GetRacePlayerSimpleInfo(playerId);
            if (racePlayerSimpleInfo.isRobot)//机器人要判断
            {
                // Robots and humans are parsed by different methods. Each one must consume exactly
                // its own entry's bytes, or every later entry in the loop is read from the wrong
                // offset.
                racePlayerSimpleInfo.UpdateFooWithBm(bm);
            }
            else
            {
                racePlayerSimpleInfo.UpdateWithBm(bm);
            }
        }
    }

    #endregion

    #region 结束

    // 6.客户端向服务器发：我结束了
    public static void SendFinishGame(RacePlayerInfo racePlayerInfo)
    {
        // The final report carries the player id, the group id last set by RcvChangeTcpClient and
        // the run statistics. The obstacle dictionary is written as a count followed by key and
        // value pairs.
        ByteMessage bm = new ByteMessage(11013);
        string groupId = UIMultiplayerManager.getInstance().groupId;
        bm.writeString(GameManager._Player.PlayerId);
        bm.writeString(groupId);

        bm.writeFloat(racePlayerInfo.distance.GetValue());
        bm.writeInt(racePlayerInfo.watermelonCount.GetValue());
        bm.writeInt(racePlayerInfo.pineappleCount.GetValue());
        bm.writeInt(racePlayerInfo.appleCount.GetValue());
        bm.writeArrLength(racePlayerInfo.eatObstacleDict.Count);
        foreach (var key in racePlayerInfo.eatObstacleDict.Keys)
        {
            bm.writeString(key);
            bm.writeInt(racePlayerInfo.eatObstacleDict[key].GetValue());
        }
        bm.writeInt(racePlayerInfo.maxCombo.GetValue());
        bm.writeInt(racePlayerInfo.totalCombo.GetValue());
        bm.writeInt(racePlayerInfo.perfectCount.GetValue());
        bm.writeInt(racePlayerInfo.curScore.GetValue());
        bm.writeInt(racePlayerInfo.curGold.GetValue());
        bm.writeInt(racePlayerInfo.curEnergy.GetValue());
        bm.writeInt(racePlayerInfo.fireCircle.GetValue());
        bm.writeInt(racePlayerInfo.jumpCount.GetValue());
        bm.writeInt(racePlayerInfo.slideCount.GetValue());
        bm.writeFloat(racePlayerInfo.nitroTotalDuration.GetValue());
        bm.writeInt(racePlayerInfo.bigMarioCount.GetValue());
        bm.writeFloat(racePlayerInfo.lastTopSpeedDuration.GetValue());
        var suc = SocketClient.getInstance().SendMessage(bm);

        if (!suc)
        {
            // If sending on the current socket fails, the same message is handed to a new
            // connection to the stored lobby address.
            mg.ConnectNewTcpClient(mg.tcpIp, mg.tcpPort, bm);
        }

        // 我状态发送成功则不再发送
        RaceManager.getInstance().raceInfo.isGVGFinish = true;
        //Stop Up GVG
        GVGNetwork.getInstance().StopSyncUpdate();

    }

    // 8.客户端接收服务器发：有人胜利了
    public static void RcvFinishGame(Notification notify)
    {
        ByteMessage bm;
        if (!MessageUtil.PackNormalMessage(out bm, notify))
        {
            // Even when the packet fails its check, the result screen is shown and the result flag
            // is set.
            RaceScene.getInstance().ShowResult();
            RaceManager.getInstance().raceInfo.isGotRaceResult = true;
            return;
        }
        var yourPlayer = RaceManager.getInstance().yourRacePlayerInfo;
        bool isWin = bm.readBool();
        // The server's values overwrite the local player's stats, in the order read here.
        yourPlayer.distance.SetValue(bm.readFloat());
        yourPlayer.watermelonCount.SetValue(bm.readInt());
        yourPlayer.pineappleCount.SetValue(bm.readInt());
        yourPlayer.appleCount.SetValue(bm.readInt());
        yourPlayer.totalCakeCount = bm.readInt();
        yourPlayer.maxCombo.SetValue(bm.readInt());
        yourPlayer.perfectCount.SetValue(bm.readInt());
        yourPlayer.curScore.SetValue(bm.readInt());
        yourPlayer.curGold.SetValue(bm.readInt());
        RewardItem curGoldReward;
        curGoldReward.rewardType = 1;//hack.
        // Gold earned is added to the reward list as an item built here, with a fixed type and id
        // and the gold amount. It goes in ahead of the server's reward items.
        curGoldReward.rewardId = 1001;
        curGoldReward.rewardNum = yourPlayer.curGold.GetValue();
        yourPlayer.rewardItemList.Add(curGoldReward);
        List<RewardItem> tempItemList = new List<RewardItem>();
        // A short count precedes the reward items. MergeReward then runs over the whole list, gold
        // entry included.
        short rewardNum = bm.readArrLength();
        for (int i = 0; i < rewardNum; i++)
        {
            RewardItem rewardItem = new RewardItem(bm);
            yourPlayer.rewardItemList.Add(rewardItem);
        }
        BpUtil.MergeReward(yourPlayer.rewardItemList);

        RaceScene.getInstance().ShowResult();
        RaceManager.getInstance().raceInfo.isGotRaceResult = true;

        if (GameManager.publisher == Publisher.QuaveLor)
        {
            int levelId = RaceManager.getInstance().raceInfo.dataLevel.levelId;
            // The analytics parameter is a comma-separated string with empty slots; for
            // respawnCount 2, curHp 50 and maxCombo 30 it reads " ,2, ,50,2, , ,30".
            string param = @" ,"+yourPlayer.respawnCount+ @", ," + yourPlayer.curHp.GetValue()+@","+ yourPlayer.respawnCount+@", , ,"+yourPlayer.maxCombo.GetValue();
            BpBridge.getInstance().DlogRound(levelId, 6, yourPlayer.curScore.GetValue(), (int)yourPlayer.runTime.GetValue(), yourPlayer.isWin, yourPlayer.raceRank.GetValue(), yourPlayer.curGold.GetValue(), param);
        }
    }

    #endregion

    #region 全部结束

    // 9.客户端接收服务器发：所有人完成比赛得到最终的结果和每个人的信息。
    public static void RcvAllFinish(Notification notify)
    {
        ByteMessage bm = notify.GetBm();
        // This byte, read as a bool, decides win or loss for both SetFinishScore and the analytics
        // event below.
        byte teamIdByte = bm.readByte();
        int scoreIncome = bm.readInt();
        int gradeIncome = bm.readInt();
        // Each list of player ids has a one-byte count, so a list holds at most 255 ids. The four
        // lists come in this order: MVP, best combo, best perfect, team MVP.
        byte mvp_Num = bm.readByte();
        for (int i = 0; i < mvp_Num; i++)
        {
            string playerId = bm.readString();
            mg.SetMvp(playerId);
        }
        byte dataNum = bm.readByte();
        for (int i = 0; i < dataNum; i++)
        {
            string paramId = bm.readString();
            mg.SetComboBest(paramId);
        }
        byte perfectNum = bm.readByte();
        for (int i = 0; i < perfectNum; i++)
        {
            string paramId = bm.readString();
            mg.SetPerfectBest(paramId);
        }
        byte teamMvpNum = bm.readByte();
        for (int i = 0; i < teamMvpNum; i++)
        {
            string paramId = bm.readString();
            mg.SetTeamMvp(paramId);
        }
        int diamondIncome = bm.readInt();
        int badgeIncome = bm.readInt();
        int diamondChange = bm.readInt();
        string roomId = bm.readString();
        // Race count and level id are stored on the same manager fields that RcvMultiplayerEnter
        // fills.
        mg.raceTimes = bm.readInt();
        mg.raceLevelId = bm.readInt();
        mg.SetFinishScore(
            teamIdByte.ToBool(),
            scoreIncome,
            gradeIncome,
            diamondIncome,
            diamondChange,
            roomId);


        if(teamIdByte.ToBool())
        {
            BpBridge.getInstance().DlogCustomEvent("GVG胜利", string.Empty, string.Empty, string.Empty);
        }
        else
        {
            BpBridge.getInstance().DlogCustomEvent("GVG失败", string.Empty, string.Empty, string.Empty);
        }

    }

    // 10.客户端接收服务器发：均分结束后的玩家信息
    public static void RcvFinishPlayerInfo(Notification notify)
    {
        ByteMessage bm = notify.GetBm();
        // For each player, a uid and two flag bytes are read. The three change ints follow only
        // when the first flag is true; otherwise all three stay 0. For example, flags 1,0 read
        // three more ints, while flags 0,1 read none.
        short num = bm.readShort();
        for (int i = 0; i < num; i++)
        {
            string uid = bm.readString();
            byte infoBytes = bm.readByte();
            byte finishBytes = bm.readByte();
            int dChange = 0;
            int bChange = 0;
            int gradeChange = 0;
            if (infoBytes.ToBool())
            {
                dChange = bm.readInt();
                bChange = bm.readInt();
                gradeChange = bm.readInt();
            }
            mg.SetFinishUserInfo(uid, infoBytes.ToBool(), finishBytes.ToBool(), dChange, bChange, gradeChange);
        }
        // The stage canvas is refreshed once, after every player is set.
        LuaCavManager.RefreshCanvas(UIRootType.MultiplayerStage, 0);
    }
    #endregion

    #region 领奖

    // 13.客户端向服务器发消息：我要领奖
    public static void GainReward(string logId)
    {
        Hashtable ht = new Hashtable();
        ht.Add("logId", logId);
        // The logId is also passed as the last Post argument, and RcvGainReward reads it back
        // through GetParas(11019), so both sides use the same command id.
        MessageUtil.Post(11019, ht, logId);
    }
    // 14.客户端接收服务器发消息：我领奖成功，和收到每周得到的关键
    public static void RcvGainReward(Notification notify)
    {
        ByteMessage bm;
        if (!MessageUtil.PackNormalMessage(out bm, notify))
        {
            return;
        }
        // The weekly values arrive as the diamond pair, then the badge pair.
        mg.curDiamondInWeek = bm.readInt();
        mg.maxDiamondInWeek = bm.readInt();
        mg.curBadgeInWeek = bm.readInt();
        mg.maxBadgeInWeek = bm.readInt();

        // The reward handler is registered before GetReward is called.
        RegisterRwdPanel();
       
        string logId = SingletonBase<ServerLoadingManager>.getInstance().GetParas(11019) as string;
        mg.GetReward(logId);
        mg.RefreshUI(0);
    }

    #endregion

    #region 战绩查看

    // 15.客户端向服务器发消息：我要查看对战记录
    public static void RecordList()
    {
        // Sends only the command id; RcvRecordList handles the reply.
        MessageUtil.Post(11017);
    }
    // 16.客户端接收服务器发消息：返回我查看对战记录
    public static void RcvRecordList(Notification notify)
    {
        ByteMessage bm;
        if (!MessageUtil.PackNormalMessage(out bm, notify))
        {
            return;
        }
        short num = bm.readShort();
        List<MultiplayerRecordInfo> rs = new List<MultiplayerRecordInfo>();
        for (int i = 0; i < num; i++)
        {
            rs.Add(new MultiplayerRecordInfo(bm));
        }
        // The stored list is replaced as a whole with this reply's records, in server order,
        // before the record view is pushed.
        mg.recordInfos.Set(rs);
        mg.RefreshUI(0);
        LuaCavManager.PushCavNode(UIRootType.MultiplayerSecond, MultiplayerSecondType.Record);
    }
    // 17.客户端向服务器发消息：我要查看单次详细战绩
    public static void RecordDetail(string logId)
    {
        Hashtable ht = new Hashtable();
        ht.Add("logId", logId);
        MessageUtil.Post(11018, ht, logId);
    }
    // 18.客户端接收服务器发消息：返回我查看的详细战绩
    public static void RcvRecordDetail(Notification notify)
    {
        ByteMessage bm;
        if (!MessageUtil.PackNormalMessage(out bm, notify))
        {
            return;
        }
        // The logId is the parameter RecordDetail attached to command 11018. The matching record
        // is fetched and this reply's player details are unpacked into it.
        string logId = SingletonBase<ServerLoadingManager>.getInstance().GetParas(11018) as string;
        MultiplayerRecordInfo info = mg.GetRecord(logId);
        info.UnpackPlayerInfo(bm);
        LuaCavManager.PushCavNode(UIRootType.MultiplayerStage, MultiplayerStageType.Record, info);
    }

    #endregion

    #region 好友界面

    //11004 查看好友房间号
    public static void SendFriendInfo()
    {
        // Like matching, this opens a new TCP connection to the stored address and sends the
        // player id.
        ByteMessage bm = new ByteMessage(11004);
        bm.writeString(GameManager._Player.PlayerId);
        mg.ConnectNewTcpClient(mg.tcpIp, mg.tcpPort, bm);
    }

    /// <summary>
    /// Reads a friend count and that many friend records, sorts them with the type's default
    /// ordering, and replaces friendInfos before opening the friend view.
    /// </summary>
    public static void RcvFriendInfo(Notification notify)
    {
        ByteMessage bm;
        if (!MessageUtil.PackNormalMessage(out bm, notify))
        {
            return;
        }
        short friendNum = bm.readArrLength();
        List<MultiplayerFriendInfo> result = new List<MultiplayerFriendInfo>();
        for (int i = 0; i < friendNum; i++)
        {
            result.Add(new MultiplayerFriendInfo(bm));
        }
        result.Sort();
        mg.friendInfos.Set(result);

        LuaCavManager.PushCavNode(UIRootType.MultiplayerSecond, MultiplayerSecondType.Friend);

    }

    // 11005 邀请好友

    public static void SendAskFriend(string friendUid)
    {
        ByteMessage bm = new ByteMessage(11005);
        bm.writeString(friendUid);
        // Unlike SendFriendInfo, this sends on the current socket instead of opening a new
        // connection.
        SocketClient.getInstance().SendMessage(bm);
    }


    // 邀请好友的结果
    public static void RcvAskFriend(Notification notify)
    {
        ByteMessage bm;
        if (!MessageUtil.PackNormalMessage(out bm, notify))
        {
            return;
        }
        // A result of 0 means success and carries no name. Any other value is followed by a friend
        // name and is cast to MultiplayerAskFriendResult as is; for example, 3 becomes
        // (MultiplayerAskFriendResult)3.
        short result = bm.readShort();
        string friendName = string.Empty;
        if (result == 0)
        {
            mg.ShowAskTip(MultiplayerAskFriendResult.Ok, friendName);
        }
        else
        {
            friendName = bm.readString();
            mg.ShowAskTip((MultiplayerAskFriendResult)result, friendName);
        }
    }

    // 被邀，只收
    public static void RcvAskMe(Notification notify)
    {
        ByteMessage bm = notify.GetBm();
        string fromId = bm.readString();
        string fromName = bm.readString();
        // Both strings are read first. If a tip message is already the current view, the invite is
        // dropped and no answer is sent.
        if (LuaCavManager.CurrType == UIRootType.TipMessage)
        {
            return;
        }
        // Accept and decline both reply through SendAgreeFriend and then pop the tip; the two
        // lambdas capture the sender id.
        MessageNormalConfirm args = MessageArgsFactory.CreateNormalConfirmArg(string.Format(ExtensionFunction.GetLanguage("gvg_ui_10"), fromName), () =>
        {
            SendAgreeFriend(fromId, true);
            LuaCavManager.PopCavNode(UIRootType.TipMessage);
        }, () =>
        {
            SendAgreeFriend(fromId, false);
            LuaCavManager.PopCavNode(UIRootType.TipMessage);
        });
        LuaCavManager.PushCavNodeInRace(UIRootType.TipMessage, args);

    }
    public static void SendAgreeFriend(string id, bool agree)
    {
        ByteMessage bm = new ByteMessage(11009);
        bm.writeString(id);
        // The answer goes out as byte 1 for agree and 0 for decline.
        bm.writeByte(agree ? (byte)1 : (byte)0);
        SocketClient.getInstance().SendMessage(bm);
    }
    // 收
    public static void RcvAgreeFriend(Notification notify)
    {
        ByteMessage bm;
        // Only the status check runs; nothing else is read from this reply.
        if (!MessageUtil.PackNormalMessage(out bm, notify))
        {
            return;
        }
    }

    public static void RcvFriendStateChange(Notification notify)
    {
        ByteMessage bm = notify.GetBm();

        // Each entry is a uid and a state byte read as a bool. The second view is refreshed once,
        // after the loop.
        short num = bm.readShort();
        for (int i = 0; i < num; i++)
        {
            string uid = bm.readString();
            byte state = bm.readByte();
            mg.SetFriendState(uid, state.ToBool());
        }
        mg.RefreshSecondUI();
    }

    #endregion


    #region 切换socket房间组

    public static void RcvChangeTcpClient(Notification notify)
    {
        ByteMessage bm = notify.GetBm();
        string ip = bm.readString();
        int port = bm.readInt();
        // groupId is stored on the manager before the handshake is built, and SendFinishGame later
        // reads this same field.
        mg.groupId = bm.readString();
        Debug.Log(ip + ":" + port + "," + mg.groupId);
        // The handshake carries the player id and group id. It goes over a new connection to the
        // ip and port from this message, not to the stored lobby address.
        ByteMessage tcpBm = new ByteMessage(11011);
        tcpBm.writeString(GameManager._Player.PlayerId);
        tcpBm.writeString(mg.groupId);
        mg.ConnectNewTcpClient(ip, port, tcpBm);
    }

    #endregion 


    #region 领奖的表现

    public static void RegisterRwdPanel()
    {
        // Unregistering first means repeated calls do not stack extra registrations of ShowRwd.
        ResourceManager.UnResisterRewardEvt(ShowRwd);
        ResourceManager.ResisterRewardEvt(ShowRwd);
    }

    static void ShowRwd(RewardLocalCollection collection)
    {
        // Hands the reward collection to the event controller with the reward text, then
        // unregisters itself, so it handles only the next reward event after RegisterRwdPanel.
        DalsarexEventController.AddGvgRewardInfoToPlan(collection, ExtensionFunction.GetLanguage("gvg_ui_15"));
        ResourceManager.UnResisterRewardEvt(ShowRwd);
    }

    #endregion

}
