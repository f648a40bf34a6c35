// Binds each command id to its one Message_* handler (Message_Login.cs says
// "MessageDispatcher associates a protocol id with only one handler"). CmdMessage.init() calls Init() after building
// the id -> name table; replies then reach their handlers over HTTP (by id) and over TCP/UDP (by name, which
// NotificationDelegateCenter maps back to the id). The PVP race sync (7002/7004/7005/7011) registers itself.
using System;

/// <summary>
/// Holds no state of its own: every binding lives in the NotificationDelegateCenter singleton, so
/// the calls below are the whole mapping from command id to handler.
/// </summary>
public static class MessageDispatcher
{
    /// <summary>
    /// Does nothing but call AddObserver once per line, grouped by feature only for reading. What a
    /// second Init or a repeated id does is therefore up to NotificationDelegateCenter.
    /// </summary>
    public static void Init()
    {
        // The center is fetched once and captured by the bind lambda, so every registration goes
        // to the same instance.
        NotificationDelegateCenter center = SingletonBase<NotificationDelegateCenter>.getInstance();
        // The id parameter is a short, so each CmdConstant must convert to short. Each handler is
        // a method group turned into Action<Notification>, so it must be a static void method
        // taking one Notification; a handler with another signature fails to compile here rather
        // than at dispatch.
        Action<short, Action<Notification>> bind = (id, handler) => center.AddObserver(id, handler);

        // login, player, prewarm
        bind(CmdConstant.GameStart, Message_Login.OnGameStart);
        // Each login step answers on its own id: GameLogin goes to OnRoleLogin, GameRelogin to
        // OnReloginRcv and GameBind to OnGameBind.
        bind(CmdConstant.GameLogin, Message_Login.OnRoleLogin);
        bind(CmdConstant.RoleCreate, Message_Login.OnRoleCreate);
        bind(CmdConstant.RandomRoleName, Message_Login.OnRoleNameRandom);
        bind(CmdConstant.ChangeName, Message_Login.OnChangeName);
        bind(CmdConstant.LoginExtend, Message_Login.RcvLoginExtend);
        bind(CmdConstant.GameBind, Message_Login.OnGameBind);
        bind(CmdConstant.GameRelogin, Message_Login.OnReloginRcv);
        bind(CmdConstant.PlayerAsset, Message_Login.OnPlayerAssetReflesh);
        bind(CmdConstant.LevelList, Message_Login.OnLevelListRefresh);
        bind(CmdConstant.QuestList, Message_Login.OnQuestListRcv);
        // QQBP.OnQQUserInfoRcv stores the hall user's nickname, picture and VIP data and then
        // sends the role login with the open id. This binding is what carries the hall login from
        // SendUserInfoMsg on to the role login.
        bind(CmdConstant.QQ_GET_USER_INFO, QQBP.OnQQUserInfoRcv);
        // Player data and icon replies go to Message_Player, apart from the login class that
        // handles the rest of this group.
        bind(CmdConstant.PlayerInfo, Message_Player.OnPlayerInfoRcv);
        bind(CmdConstant.PlayerIcon, Message_Player.OnPlayerIconRcv);

        // game, system
        bind(CmdConstant.GamePrewarm, Message_Game.OnGamePrewarm);
        bind(CmdConstant.GameUnlock, Message_Game.OnGameUnlock);
        bind(CmdConstant.SystemUnlock, Message_Game.OnSystemUnlockRcv);
        bind(CmdConstant.SystemUnlockFromQuest, Message_Game.RcvSystemLockFromQuest);
        bind(CmdConstant.GameAlert, Message_Game.OnGameAlert);
        bind(CmdConstant.GameAlertPay, Message_Game.OnGameAlertPay);
        bind(CmdConstant.ServerTime, Message_Game.OnServerTimeRefresh);
        bind(CmdConstant.StorePurchase, Message_Game.OnStorePurchaseReceive);
        bind(CmdConstant.DiamondStore, Message_Game.OnDimaondListRcv);
        bind(CmdConstant.ENCRYPT_INFO, Message_Game.OnEncryptInfo);
        bind(CmdConstant.AD_HOME, Message_Game.OnADHome);
        bind(CmdConstant.SpecialMenuItem, Message_Game.OnSpecialMenuItem);
        // Three ids in this group go to classes of their own (Message_Push, Message_QQError,
        // Message_UpgradePoit) rather than to Message_Game.
        bind(CmdConstant.ServerPush, Message_Push.OnServerPushMessage);
        bind(CmdConstant.ANTIADDICTION_ALERT, Message_QQError.OnQQErrorTip);
        bind(CmdConstant.CanUpgradeRedPoit, Message_UpgradePoit.OnUpgradePoit);

        // items, rewards, guide
        bind(CmdConstant.ItemList, Message_Item.OnItemListRcv);
        // Item and reward lists go to Message_Item and the guide ids to Message_Guide, though both
        // sit in one group.
        bind(CmdConstant.RewardList, Message_Item.OnRewardListRcv);
        bind(CmdConstant.ResPacketGet, Message_Item.RcvNotEnoughResGetPacket);
        bind(CmdConstant.BuyResPacket, Message_Item.RcvBuyResPacket);
        bind(CmdConstant.LimitedPackage, Message_Item.RcvLimitedPackage);
        bind(CmdConstant.GuideStagePush, Message_Guide.OnGuideStageRcv);
        bind(CmdConstant.GuideWeakness, Message_Guide.OnGuideWeaknessRcv);

        // rabbits, cores
        bind(CmdConstant.RabbitUpgrade, Message_Rabbit.OnRabbitUpgradeRcv);
        // Id and handler names do not always match (RabbutSummon to OnRabbitPurchaseRcv,
        // OnRaceCoreAsk to OnNitroBrokenRcv below), so search by the CmdConstant name when tracing
        // a message.
        bind(CmdConstant.RabbutSummon, Message_Rabbit.OnRabbitPurchaseRcv);
        bind(CmdConstant.RabbitGoRace, Message_Rabbit.OnRabbitGoRaceRcv);
        bind(CmdConstant.RabbitDress, Message_Rabbit.OnRabbitDressRcv);
        bind(CmdConstant.RabbitAvPurchase, Message_Rabbit.OnRabbitAvPurchaseRcv);
        bind(CmdConstant.CoreList, Message_Core.OnNitroCoreListRcv);
        bind(CmdConstant.CoreUpgrade, Message_Core.OnNitroUpgradeRcv);
        bind(CmdConstant.CoreWear, Message_Core.OnNitroWearRcv);
        bind(CmdConstant.CoreEnergyPurchase, Message_Core.OnNitroEnergyPurchaseRcv);
        bind(CmdConstant.CoreForge, Message_Core.OnNitroForgeRcv);
        bind(CmdConstant.CoreRepair, Message_Core.OnNitroRepairRcv);
        bind(CmdConstant.CoreEvolute, Message_Core.OnNitroEvoluteRcv);
        bind(CmdConstant.OnRaceCoreAsk, Message_Core.OnNitroBrokenRcv);
        bind(CmdConstant.NitroCoreBuy, Message_Core.OnCoreBuy);

        // levels, races
        bind(CmdConstant.LevelChanllageReset, Message_Level.OnLevelChallengeResetRcv);
        bind(CmdConstant.LevelFriendRank, Message_Level.OnLevelEnterRequestRcv);
        // LevelEnter is the reply that the level detail's start button leads to through
        // DisposeLevelEnterRequest. LevelFriendRank, which answers that panel's rank request, is
        // handled by OnLevelEnterRequestRcv above.
        bind(CmdConstant.LevelEnter, Message_Level.OnLevelEnterRcv);
        bind(CmdConstant.LevelRestart, Message_Level.OnLevelRestartRcv);
        bind(CmdConstant.LevelResult, Message_Level.OnLevelResultRcv);
        bind(CmdConstant.LevelShowResult, Message_Level.OnLevelShowResultRcv);
        // Each race mode has its own respawn id and handler: LevelRespawn, LevelPVERespawn and
        // GVGRespawn.
        bind(CmdConstant.LevelRespawn, Message_Level.OnLevelRespawnRcv);
        bind(CmdConstant.LevelPVERespawn, Message_Level.OnLevelPVERespawnRcv);
        bind(CmdConstant.GVGRespawn, Message_Level.OnGVGRespawnRcv);
        bind(CmdConstant.LevelEndlessFriend, Message_Level.OnLevelEndlessFriendRcv);
        bind(CmdConstant.LEVEL_UFO, Message_Level.OnLevelUFORcv);
        bind(CmdConstant.LevelListOpen, Message_Level.OnLevelListOpenRcv);
        // Ids ending in _DATA are bound separately from their base id, each with its own handler
        // (LevelListOpen, PvpPriceSearch, and RacePrepareList with RaceItem_DATA). Adding one
        // without the other leaves that message with no handler.
        bind(CmdConstant.LevelListOpen_DATA, Message_Level.OnLevelListOpenDataRcv);
        bind(CmdConstant.LevelTreasure, Message_Level.OnLevelTreasureRcv);
        bind(CmdConstant.FriendLevelUnlock, Message_Level.OnLevelFriendUnlockRcv);
        bind(CmdConstant.LevelUnlockRegion, Message_Level.OnLevelRegionUnlockRcv);
        bind(CmdConstant.LevelStarFriendRequest, Message_Level.OnLevelFriendRequestRcv);
        bind(CmdConstant.LevelSweep, Message_Level.OnLevelSweepRcv);
        // The treasure and piece screens (TreasureMain, TreasureChangeRabbit, TreasureChangeCore,
        // PieceMain) are answered by Message_Level, not by a class of their own.
        bind(CmdConstant.LevelShow, Message_Level.OnLevelShowRcv);
        bind(CmdConstant.TreasureMain, Message_Level.OnTreasureMainRcv);
        bind(CmdConstant.TreasureChangeRabbit, Message_Level.OnTreasureChangeRabbitRcv);
        bind(CmdConstant.TreasureChangeCore, Message_Level.OnTreasureChangeCoreRcv);
        bind(CmdConstant.PieceMain, Message_Level.OnPieceMainRcv);
        bind(CmdConstant.RaceItemPurchase, Message_Level.OnRaceItemPurchase);
        bind(CmdConstant.ChapterFriend, Message_Level.OnChapterFriendListRcv);
        bind(CmdConstant.AddPoint, Message_AddPoint.OnAddPoint);
        bind(CmdConstant.GetCakeInfo, Message_Cake.RcvGetCakeInfo);

        // ladder (PVP)
        bind(CmdConstant.PvpPriceSearch, Message_Rank.OnPvpPriceRcv);
        bind(CmdConstant.PvpPriceSearch_DATA, Message_Rank.OnPvpPriceDataRcv);
        // Matching is handled by Message_Pvp, but the match result and opponent result below go to
        // Message_Level with the other race results.
        bind(CmdConstant.PVP_MATCH_INIT, Message_Pvp.OnPVPMatchInit);
        bind(CmdConstant.PVP_MATCH_ENTER, Message_Pvp.OnPVPMatchEnter);
        bind(CmdConstant.PVP_MATCH_SUCCESS, Message_Pvp.OnPVPMatchSuccess);
        bind(CmdConstant.PVP_KICKOUT, Message_Pvp.OnPVPKickout);
        bind(CmdConstant.PVP_MATCH_RESULT, Message_Level.OnPVPMatchResult);
        bind(CmdConstant.PVP_OPP_RESULT_INFO, Message_Level.OnPVPOppResultInfo);

        // 3v3 (GVG)
        bind(CmdConstant.MultiplayerSocketInfo, Message_Multiplayer.RcvMultiplayerSocketInfo);
        bind(CmdConstant.MultiplayerEnter, Message_Multiplayer.RcvMultiplayerEnter);
        bind(CmdConstant.T_MultiplayerSingleMatch, Message_Multiplayer.RcvSingleMatch);
        bind(CmdConstant.T_MultiplayerAddUser, Message_Multiplayer.RcvAddUser);
        bind(CmdConstant.T_MultiplayerFriendInfo, Message_Multiplayer.RcvFriendInfo);
        bind(CmdConstant.T_MultiplayerAskFriend, Message_Multiplayer.RcvAskFriend);
        bind(CmdConstant.T_MultiplayerAskMe, Message_Multiplayer.RcvAskMe);
        bind(CmdConstant.T_MultiplayerFriendStateChange, Message_Multiplayer.RcvFriendStateChange);
        bind(CmdConstant.T_MultiplayerAgreeFriendAskMe, Message_Multiplayer.RcvAgreeFriend);
        bind(CmdConstant.T_MultiplayerChangeTcp, Message_Multiplayer.RcvChangeTcpClient);
        bind(CmdConstant.T_MultiplayerStartGame, Message_Multiplayer.RcvStartGame);
        // GVGNetwork sends T_MultiplayerSync every half second while a 3v3 race syncs, so
        // RcvSyncInfo is called on each reply for as long as that runs.
        bind(CmdConstant.T_MultiplayerSync, Message_Multiplayer.RcvSyncInfo);
        bind(CmdConstant.T_MultiplayerFinishGame, Message_Multiplayer.RcvFinishGame);
        bind(CmdConstant.T_MultiplayerAllFinish, Message_Multiplayer.RcvAllFinish);
        bind(CmdConstant.T_MultiplayerFinishPlayerInfo, Message_Multiplayer.RcvFinishPlayerInfo);
        // The 3v3 history and reward ids end the group and, like the first two, carry no T_
        // prefix.
        bind(CmdConstant.MultiplayerRecordList, Message_Multiplayer.RcvRecordList);
        bind(CmdConstant.MultiplayerRecord, Message_Multiplayer.RcvRecordDetail);
        bind(CmdConstant.MultiplayerGainReward, Message_Multiplayer.RcvGainReward);

        // ranks, race items
        bind(CmdConstant.RankList, Message_Rank.OnRankRcv);
        // RacePrepareList and RaceItem_DATA are handled by Message_Rank, not by a race class.
        bind(CmdConstant.RacePrepareList, Message_Rank.OnRacePrepareRcv);
        bind(CmdConstant.RaceItem_DATA, Message_Rank.OnRacePrepareDataRcv);

        // activities, quests, check-in
        bind(CmdConstant.ActivityRedPointList, Message_SystemActivity.RcvRedPointList);
        bind(CmdConstant.ActivityQuestTab, Message_SystemActivity.RcvWelfareTab);
        bind(CmdConstant.ActivityTab, Message_SystemActivity.RcvTargetTab);
        bind(CmdConstant.ActivityTargetInfo, Message_SystemActivity.RcvActivityTargetInfo);
        bind(CmdConstant.ActivityTargetGain, Message_SystemActivity.RcvTargetGain);
        bind(CmdConstant.ActivityNotice, Message_SystemActivity.RcvActivityNotice);
        bind(CmdConstant.ActivityVip, Message_SystemActivity.RcvVipInfo);
        bind(CmdConstant.ActivityVipGain, Message_SystemActivity.RcvVipGain);
        bind(CmdConstant.QuestCheckIn, Message_SystemActivity.RcvQuestCheckIn);
        bind(CmdConstant.QuestCheckInGain, Message_SystemActivity.RcvCheckInGain);
        bind(CmdConstant.QuestChapterPackageGain, Message_SystemActivity.RcvChapterPackageGain);
        bind(CmdConstant.QuestDailyVit, Message_SystemActivity.RcvQuestDailyVit);
        bind(CmdConstant.QuestDailyVitGain, Message_SystemActivity.RcvQuestDailyVitGain);
        // Quest completion and progress ids and the check-in pushes also go to
        // Message_SystemActivity. Only the global target quests use Message_Quest.
        bind(CmdConstant.AchieveReceive, Message_SystemActivity.OnQuestReceiveRcvMessage);
        bind(CmdConstant.QuestProcessPush, Message_SystemActivity.OnQuestProcessBitchUpdate);
        bind(CmdConstant.CheckInPush, Message_SystemActivity.OnCheckInDataPushRcv);
        bind(CmdConstant.CheckInReward, Message_SystemActivity.OnCheckInRewardRcv);
        bind(CmdConstant.InvtCode, Message_SystemActivity.OnInvtCodeRcv);
        bind(CmdConstant.LoginPackagePop, Message_SystemActivity.RcvLoginPackagePop);
        bind(CmdConstant.GlobalTargetQuestList, Message_Quest.RcvGlobalQuestList);
        bind(CmdConstant.GlobalTargetQuestPush, Message_Quest.RcvGlobalQuestPush);

        // friends, invitation, share, mail
        bind(CmdConstant.ApplyFriendList, Message_FriendNew.RcvFriendList);
        bind(CmdConstant.FriendReCommend, Message_FriendNew.RcvFriendAddList);
        bind(CmdConstant.FriendAdd, Message_FriendNew.RcvAddFriend);
        bind(CmdConstant.FriendDel, Message_FriendNew.RcvDeleteFriend);
        bind(CmdConstant.FriendApplyVit, Message_FriendNew.RcvVitOrder);
        bind(CmdConstant.GetInviteFrd, Message_InvitationFriend.RcvGetInvite);
        bind(CmdConstant.InviteGetReward, Message_InvitationFriend.RcvBoxReward);
        bind(CmdConstant.InviteRepay, Message_InvitationFriend.RcvRepay);
        bind(CmdConstant.InviteGetRepay, Message_InvitationFriend.RcvGetRepay);
        bind(CmdConstant.ShareOk, Message_Share.RcvShareOk);
        // Mail ids include both replies to requests and ids whose names say Push or System.
        // Nothing in this table tells them apart, so each handler is called the same way either
        // way.
        bind(CmdConstant.MailList, Message_Mail.RcvMaillList);
        bind(CmdConstant.MailYesOrNo, Message_Mail.RcvApplyMail);
        bind(CmdConstant.MailGiveOrRecive, Message_Mail.RcvGiveAndRecive);
        bind(CmdConstant.MailReciveReward, Message_Mail.RcvGainSystemMailReward);
        bind(CmdConstant.MailAllReciveReward, Message_Mail.RcvAllReciveReward);
        bind(CmdConstant.MailFrdUnlock, Message_Mail.RcvUnlockMail);
        bind(CmdConstant.MailRead, Message_Mail.RcvReadMail);
        bind(CmdConstant.MailAddFriend, Message_Mail.RcvPushApplyMail);
        bind(CmdConstant.MailGiveVit, Message_Mail.RcvGiveVit);
        bind(CmdConstant.MailSystem, Message_Mail.RcvSysMailPush);
        bind(CmdConstant.MailUnlockPush, Message_Mail.RcvUnlockPush);

        // store, mall, payment, QQ hall
        bind(CmdConstant.MallTabInfo, Message_Mall.OnMallTabQuery);
        bind(CmdConstant.MallPurchase, Message_Mall.OnMallPurchase);
        // Payment ids are split per channel (order, result, SMS, App Store, YSDK), all handled in
        // Message_Pay. A new channel therefore needs both a CmdConstant and its binding here.
        bind(CmdConstant.PayOrder, Message_Pay.OnPayOrderRcv);
        bind(CmdConstant.PayResult, Message_Pay.OnPayResultRcv);
        bind(CmdConstant.PayDSResult, Message_Pay.OnPayDSResultRcv);
        bind(CmdConstant.PaySMS, Message_Pay.OnPaySMSRcv);
        bind(CmdConstant.PayApple, Message_Pay.OnPayAppStoreRcv);
        bind(CmdConstant.PayYSDK, Message_Pay.OnPurchaseUpdate);
        bind(CmdConstant.CheckMonthCard, Message_Pay.OnCheckMonthCardRcv);
        // The one sender of 10005 (QQBP.QQRMBPurchase) waits for Message_Pay's result; Message_QQ.OnQQPayRcv has no sender.
        bind(CmdConstant.PayQQ, Message_Pay.OnQQpayRcv);
        // The hall's check-in and gift ids go to Message_QQCheckIn and Message_QQGift, apart from
        // the activity check-in above.
        bind(CmdConstant.QQCheckInEnter, Message_QQCheckIn.RcvSendQQCheckIn);
        bind(CmdConstant.QQCheckInGetRwd, Message_QQCheckIn.RcvPullRwd);
        bind(CmdConstant.QQGift_GetRwd, Message_QQGift.RcvSendGetGift);
    }
}
