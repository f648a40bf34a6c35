/// <summary>
/// Central table of numeric protocol ids, plus a few result and race-target codes. CmdMessage.init
/// reads every public Int16 field here by reflection and maps its value to "do" plus the field
/// name. Both const short and static short fields therefore become handler names, while int and
/// string fields are left out. Renaming a short field renames its handler, and two fields with one
/// value compete for the same table entry. Every id has to fit a short (at most 32767); the largest
/// here is 11022.
/// </summary>
public class CmdConstant
{
	/// <summary>
	/// Result codes are int, so CmdMessage skips them and they never enter the command table.
	/// </summary>
	public static int CMD_RESULT_SUCCESS = 1;
	/// <summary>
	/// Has no initializer, so its value is 0.
	/// </summary>
	public static int CMD_RESULT_FAIL;
	public static int CMD_RESULT_ALREADY_DONE = 3;
	public static int CMD_RESULT_ERROR = 4;

	/// <summary>
	/// const short, so it is registered: 8109 maps to "doNitroCoreBuy".
	/// </summary>
	public const short NitroCoreBuy = 8109;

	//竞速目标;
	public const int RACE_TARGET_RUNTIME					= 1;     //跑步时间;
	/// <summary>
	/// Race target codes are int and stay out of the command table. They run 1 to 10 and then 17 to
	/// 21; 11 to 16 are not assigned in this class.
	/// </summary>
	public const int RACE_TARGET_NITRO_DURATION				= 2;     //喷射持续时间;
	public const int RACE_TARGET_CURVE_PERFECT				= 3;     //急转补偿次数;
	public const int RACE_TARGET_AIRSLIDE_COUNT				= 4;     //空气墙刮侧治愈;
	public const int RACE_TARGET_SCORE						= 5;     //跑步路程;
	public const int RACE_TARGET_RANK						= 6;     //排名;
	public const int RACE_TARGET_COMBO_COUNT				= 7;     //连击数量;
	public const int RACE_TARGET_PERFECT_COUNT				= 8;     //触发完美数量;
	public const int RACE_TARGET_COOL_COUNT                 = 9;     //恢复生命数量;
	public const int RACE_TARGET_HP                         = 10;    //剩余HP;
	/// <summary>
	/// Sits apart from the 1 to 21 range of the other targets.
	/// </summary>
	public const int RACE_TARGET_RACE_ITEM_BASE             = 200;   //道具;
	public const int RACE_TARGET_JUMP_WITH_SHOE				= 17;	//弹簧鞋弹跳总数
	public const int RACE_TARGET_BIG_MARIO					= 18;	//巨人蘑菇使用总数
	public const int RACE_TARGET_TOP_SPEED					= 19;	//冲线瞬间速度
	public const int RACE_TARGET_FIRE_CIRCLE				= 20;	//火球使用总数
	public const int RACE_TARGET_REMAIN_TIME				= 21;	//决胜模式剩余时间

	/// <summary>
	/// Friend ids are 5001 to 5004, 5013 and 5014. They share the 5000s with the mail ids below and
	/// with RewardList and LevelStarFriendRequest.
	/// </summary>
	public const short ApplyFriendList				= 5001;	//好友申请列表
	public const short FriendReCommend				= 5002;	//推荐
	public const short FriendAdd					= 5003;	//好友申请
	public const short FriendDel					= 5004;	//好友删除
	public const short FriendApplyVit				= 5013;	//体力申请
	public const short SyncFriendList				= 5014;	//好友列表同步;
	
//邮箱
	public const short MailList 					= 5005;	//邮件列表
	/// <summary>
	/// Mail ids take 5005 to 5012 plus 5017, 5018 and 5022. Declaration order doesn't matter, as
	/// MailSystem 5011 placed after MailRead 5012 shows.
	/// </summary>
	public const short MailYesOrNo					= 5006;	//好友邮件，统一接受或拒绝;
	public const short MailGiveOrRecive				= 5007;	//邮箱-赠送就领取;
	public const short MailReciveReward				= 5008;	//系统邮件，领取;
	public const short MailAddFriend				= 5009;	//添加好友
	public const short MailGiveVit					= 5010;	//赠送体力
	public const short MailRead						= 5012;	//一键阅读;
	public const short MailSystem					= 5011;	//系统邮件
	public const short MailFrdUnlock				= 5017;	//名字被解锁;
	public const short MailUnlockPush				= 5018;	//解锁推送;
	public const short MailAllReciveReward			= 5022; //一键领取
	/// <summary>
	/// 9996 fills the gap in the 9992 to 9999 block of static ids further down.
	/// </summary>
	public const short SystemNoticeGet				= 9996;	//系统公告;

	//邀请
	public const short GetInviteBox					= 6300;	//邀请列表（Message_InvitationFriend用的名字）
	public const short UseInviteBox					= 6301;	//领取邀请宝箱
	public const short InviteKey						= 6302;	//提交邀请码
	/// <summary>
	/// Same value as GetInviteBox, so both names map to one table entry.
	/// </summary>
	public const short GetInviteFrd					= 6300;	//邀请列表;
	public const short InviteGetReward				= 6301;	//领取邀请奖励
	public const short InviteRepay					= 6302;	//提交邀请码
	public const short InviteGetRepay				= 6304;	//领取提交邀请码奖励
	public const short ShareOk						= 6305;	//分享成功

	//QQ特权
	public const short QQCheckInEnter				= 1015;	//QQ签到
	/// <summary>
	/// 1015, 1016 and 1018 fall between the static ids 1012 to 1021 declared further down.
	/// </summary>
	public const short QQCheckInGetRwd				= 1016;	//领取QQ签到礼包
	public const short QQGift_GetRwd				= 1018;	//QQ福利礼包

	//侧边栏主船
	public const short SyncMainShipAni				= 3026;	//检查侧边栏主船状态同步
	/// <summary>
	/// 3026 and 3027 fall between the static level ids 3025 and 3028.
	/// </summary>
	public const short PlayMainShipAni				= 3027;	//播放一次侧边栏主船事件

	//生日蜡烛
	public const short GetCakeInfo					= 3032;	//请求蛋糕数据

	//通用活动
	public const short ActivityQuestTab				= 1515;	//全局活动任务标签页;
	/// <summary>
	/// Activity and quest ids share the 1500 to 1546 block, declared out of numeric order.
	/// </summary>
	public const short ActivityRedPointList			= 1507;	//检测任务红点列表;
	public const short ActivityTargetInfo			= 1500;	//目标;
	public const short ActivityTab					= 1502;	//标签页;
	public const short ActivityUpdate				= 1505;	//更新精灵;
	public const short ActivityTargetGain			= 1510;	//领取目标;
	public const short ActivityNotice				= 1503;	//活动公告;
	public const short ActivityVip					= 1540;	//活动累积VIP

	public const short ActivityVipGain				= 1545;	//活动累积VIP领取
	public const short CheckMonthCard				= 1546;	//月卡大厅检测
	public const short QuestCheckIn					= 1520;	//活动签到
	public const short QuestCheckInGain				= 1525;	//领取签到
	public const short QuestDailyVit				= 1530;	//每日提交累充
	public const short QuestDailyVitGain			= 1535;	//领取每日提交令牌;
	public const short QuestOnceCheckIn				= 1526;	//一次性签到
	public const short QuestOnceCheckInGain			= 1527;	//领取一次性签到
	public const short QuestChapterPackage			= 1528;	//关卡宝绘
	public const short QuestChapterPackageGain		= 1529;	//领取关卡宝绘

	//战斗
	public const short LimitedPackage				= 2006;	//限时礼包

	//公共
	public const short LoginExtend					= 1017;	//活动玩法
	/// <summary>
	/// 2004 to 2006 continue the static 2000 to 2003 ids below.
	/// </summary>
	public const short ResPacketGet					= 2004;	//领取活动资源背包
	public const short BuyResPacket					= 2005;	//购买资源背包

	//(11000----12000)全局
	public const short MultiplayerEnter             = 11001;//进入系统
	/// <summary>
	/// 11000 is declared after 11001. The block runs 11000 to 11022 with 11008 and 11016 left out.
	/// </summary>
	public const short MultiplayerSocketInfo        = 11000;//链接socket服务器信息
	
	//玩家状态
	public const short T_MultiplayerSingleMatch     = 11002;//玩家进入排队
	/// <summary>
	/// The T_ prefix stays in the handler name, giving for example "doT_MultiplayerAddUser".
	/// </summary>
	public const short T_MultiplayerAddUser         = 11003;//有玩家加入
	public const short T_MultiplayerFriendInfo      = 11004;//好友详情
	public const short T_MultiplayerAskFriend       = 11005;//申请一起玩
	public const short T_MultiplayerAskMe           = 11006;//被申请
	public const short T_MultiplayerFriendStateChange = 11007;//状态变化
	public const short T_MultiplayerAgreeFriendAskMe  = 11009;//回应好友申请
	public const short T_MultiplayerChangeTcp       = 11010;//玩家tcp状态改变
	//玩家游戏状态
	public const short T_MultiplayerStartGame       = 11011;//开始玩
	public const short T_MultiplayerSync            = 11012;//同步信息
	public const short T_MultiplayerFinishGame      = 11013;//单人结束
	public const short T_MultiplayerAllFinish       = 11014;//全部玩家结束
	public const short T_MultiplayerFinishPlayerInfo= 11015;//全部玩家状态改变
	public const short MultiplayerRecordList        = 11017;//获得玩家战绩排行
	public const short MultiplayerRecord            = 11018;//获得玩家最高战绩
	public const short MultiplayerGainReward        = 11019;//领取玩家联机对战奖励
	//新手指引状态
	public const short GuideMultiplayer             = 11020;//玩家引导步状态
	public const short GuideStartGame               = 11021;//玩家引导步状态开始比赛
	public const short GuideFinishGame              = 11022;//玩家引导步状态结束比赛

	/// <summary>
	/// These four also fall in the 1500s block above and are registered the same way.
	/// </summary>
	public const short GlobalTargetQuestList        = 1550;
	public const short GlobalTargetQuestPush        = 1552;
	public const short LoginPackagePop              = 1517;
	public const short SystemUnlockFromQuest        = 1560;

	//代码生成长连发送型指令
	public static short ANTIADDICTION_ALERT 				= 1030;	//健康游戏忠告
	/// <summary>
	/// Like ANTIADDICTION_ALERT, these are static, not const. CmdMessage still registers them but
	/// reads their values only once, in init, so assigning a new value at runtime leaves the table
	/// unchanged.
	/// </summary>
	public static short RACE_START						= 3017;
	public static short RACE_RUN							= 3018;
	public static short APP_PAUSE						= 3019;
	public static short APP_RESUME						= 3020;
	public static short APP_QUIT							= 3021;
	public static short RESUME_RUN						= 3022;

	/// <summary>
	/// PvP ids span 7000 to 7014 plus 7018. 7002 is declared after 7003, which affects only reading
	/// order.
	/// </summary>
	public static short PVP_MATCH_INIT					= 7000; //match
	public static short PVP_MATCH_ENTER					= 7001;	//match
	public static short PVP_MATCH_SUCCESS				= 7003;	//match
	public static short PVP_SCENE_LOADED					= 7002;	//pvp
	public static short PVP_START						= 7004;	//pvp
	public static short PVP_SYNC_ACT						= 7005;	//pvp
	public static short PVP_EXIT							= 7006;	//pvp
	public static short PVP_KICKOUT						= 7007;	//pvp
	public static short PVP_MATCH_RESULT					= 7008;	//pvp
	public static short PvpPriceSearch					= 7009;	//竞技场
	public static short PvpPriceSearch_DATA				= 7018;	//竞技场_DATA
	public static short PVP_OPP_RESULT_INFO				= 7010;	//pvp
	public static short PVP_SYNC_UPDATE					= 7011;	//pvp
	public static short PVP_SERVER_TIME					= 7012;	//pvp
	public static short LEVEL_UFO						= 7013;	//pvp
	public static short PVP_SYNC_UDP_INIT				= 7014;	//pvp upd 初始化
	
	public static short RandomRoleName 					= 1002;
	public static short RoleCreate 						= 1001;
	public static short ChangeName						= 1014;
	public static short GameLogin 						= 1000;
	/// <summary>
	/// 10004 lies inside the 10000 to 10008 range of the Pay ids below.
	/// </summary>
	public static short GameRelogin 						= 10004;
	public static short PlayerAsset 						= 2000;
	public static short GameBind							= 1019;
	public static short AD_HOME							= 1020;
	public static short SpecialMenuItem					= 1021;
	/// <summary>
	/// 3, 5 and 34 are the smallest ids in the table.
	/// </summary>
	public static short GameStart 						= 3;
	public static short GameVersion 						= 5;
	public static short RabbitDress 						= 1006;
	public static short UserIdGen						= 34;
	public static short RabbitUpgrade					= 1003;
	public static short RabbutSummon 					= 1004;
	public static short RabbitGoRace 					= 1005;
	public static short RabbitAvPurchase					= 1007;
	public static short LevelList 						= 3000;
	public static short LevelEnter 						= 3001;
	public static short LevelResult 						= 3002;
	public static short LevelRespawn						= 3004;
	public static short LevelEndlessFriend				= 3006;
	public static short LevelFriendRank					= 3007;
	public static short LevelListOpen					= 3010;
	public static short LevelListOpen_DATA				= 3015;//龙穴
	public static short LevelTreasure 					= 3011;
	public static short LevelUnlockRegion				= 3012;
	public static short LevelChanllageReset				= 3013;
	public static short LevelRestart						= 3014;
	/// <summary>
	/// A 5000s id placed among the 3000s level ids.
	/// </summary>
	public static short LevelStarFriendRequest			= 5016;
	public static short LevelSweep						= 3008;//穿越
	public static short LevelPVERespawn					= 3025;
	public static short LevelShow						= 3023;
	public static short LevelShowResult					= 3024;
	/// <summary>
	/// 3028 to 3031 continue the 3000s block.
	/// </summary>
	public static short TreasureMain						= 3028;	//宝箱大厅
	public static short TreasureChangeRabbit				= 3029;	//更改宝箱中的兔子
	public static short TreasureChangeCore				= 3030;	//更改宝箱中的核心
	public static short PieceMain						= 3031;	//碎片升级大厅
	public static short ChapterFriend					= 3033;	//首次章节联机
	public static short GVGRespawn						= 3034;
	public static short ItemList 						= 2020;
	public static short ClearNewStatus 					= 8001;
	public static short RewardList 						= 5000;
	public static short GameUnlock 						= 8000;
	public static short AddPoint 						= 3035;
	public static short RankList 						= 3003;
	public static short OnRaceCoreAsk 					= 3016;
	public static short DiamondStore 					= 2001;
	public static short QuestRefresh 					= 4002;
	public static short AchieveReceive 					= 4003;
	public static short QuestList 						= 4000;
	public static short QuestProcessPush 				= 4001;
	public static short CheckInPush 						= 6100;
	public static short CheckInReward 					= 6101;
	public static short StorePurchase 					= 6200;
	public static short SystemUnlock 					= 6201;
	public static short InvtCode 						= 8200;
	public static short RacePrepareList 					= 8002;
	public static short RaceItemPurchase 				= 8003;
	public static short CanUpgradeRedPoit 				= 8004;
	public static short PlayerInfo 						= 1008;
	public static short PlayerIcon 						= 1009;
	/// <summary>
	/// 8010 to 8013 are declared out of order; only the values matter.
	/// </summary>
	public static short GuideComplete 					= 8011;
	public static short GuideStagePush 					= 8010;
	public static short GuideWeakness 					= 8012;
	public static short GuideWeaknessComplete			= 8013;
	/// <summary>
	/// Core ids run 8100 to 8107 in declaration order.
	/// </summary>
	public static short CoreList 						= 8100;
	public static short CoreUpgrade 						= 8101;
	public static short CoreWear 						= 8102;
	public static short CoreUnload 						= 8103;
	public static short CoreEnergyPurchase 				= 8104;
	public static short CoreForge 						= 8105;
	public static short CoreRepair 						= 8106;
	public static short CoreEvolute 						= 8107;
	/// <summary>
	/// 9995 here and 9992 to 9999 below, together with SystemNoticeGet's 9996, form a run of eight
	/// consecutive ids.
	/// </summary>
	public static short ServerPush 						= 9995;
	/// <summary>
	/// 10000 to 10008, with 10004 held by GameRelogin and 10006 by NicePlayBilling.
	/// </summary>
	public static short PayOrder 						= 10000;
	public static short PayResult 						= 10001;
	public static short PayApple							= 10002;
	public static short PaySMS							= 10003;
	public static short PayQQ							= 10005;
	public static short PayYSDK							= 10007;
	public static short PayDSResult						= 10008;
	public static short NicePlayBilling					= 10006;
	public static short GameAlert 						= 9000;
	public static short GameException 					= 9001;
	public static short GameAlertPay 					= 9002;
	public static short CHEAT_RECORD						= 9993;
	public static short HeartHttp						= 9999;
	public static short ServerTime						= 9998;
	public static short HeartSocket						= 9997;
	public static short GamePrewarm						= 9994;
	public static short ENCRYPT_INFO						= 9992;
	/// <summary>
	/// 8108 comes right after 8100 to 8107 and before NitroCoreBuy's 8109.
	/// </summary>
	public static short RaceItem_DATA					= 8108;
	public static short MallTabInfo						= 2002;
	public static short MallPurchase						= 2003;
	/// <summary>
	/// A string field, so CmdMessage leaves it out of the command table.
	/// </summary>
	public static string RACE_TARGET_PREFIX				= "race_target_";
	public static short FriendLevelUnlock				= 3009;//好友推荐关卡解锁
	public static short QQ_GET_USER_INFO					= 1012;
	public static short QQ_IS_LOGIN						= 1013;
}
