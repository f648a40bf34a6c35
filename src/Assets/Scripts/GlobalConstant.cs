using System.Collections.Generic;
using UnityEngine;

public class GlobalConstant
{
	// Server base addresses (HttpClient adds "/demo.do" and "/level.lt"). Plain defaults on this machine: whoever
	// starts the login scene may set them first, and the server list of the prewarm reply re-points HttpClient.
	public static string SERVER_LOCAL = "http://127.0.0.1:8080";
	public static string SERVER_DEFAULT = "http://127.0.0.1:8080";
	public static string SERVER_DEFAULT_IP = "http://127.0.0.1:8080";	// used when SERVER_DEFAULT's name does not resolve
	public static string SERVER_DEFAULT_QQ = "http://127.0.0.1:8080";
	public static string SERVER_DEFAULT_TMGP = "http://127.0.0.1:8080";
	public static float SERVER_TIMEOUT = 15f;
	// The patch step's update XML (LoginScene.StartPatch); the player's --patch points it at the server stand-in.
	public static string PATCH_UPDATE_URL = "https://updates.example/games/ltkp/android/update_0081.xml";

	// Pictures the game downloads, from the same host as the default server.
	public static string IMG_URL_9S { get { return SERVER_DEFAULT + "/img/flags/{0}.png"; } }
	public static string IMG_URL_SHARE_BG1 { get { return SERVER_DEFAULT + "/img/share_bg1.jpg"; } }

	public const string CLIENT_VER = "1.4";
	public const int CLIENT_BUILD = 140;

	// First byte of the login reply.
	public const byte LOGIN_OK = 1;
	public const byte LOGIN_NEW_PLAYER = 2;

	// Folders under the player's data folder, with the trailing separator (used as FOLDER + name).
	public static string PATCH_FILE_FOLDER { get { return Application.persistentDataPath + "/Patch/"; } }
	public static string SCREENSHOT_FOLDER { get { return Application.persistentDataPath + "/ScreenShot/"; } }
	public static string HEAD_PIC_FOLDER { get { return Application.persistentDataPath + "/HeadPic/"; } }
	public static string NOTICE_PIC_FOLDER { get { return Application.persistentDataPath + "/NoticePic/"; } }
	public static string ACTIVITY_PIC_FOLDER { get { return Application.persistentDataPath + "/ActivityPic/"; } }
	public static string FLAGS_FOLDER { get { return Application.persistentDataPath + "/Flags/"; } }
	public static string SHARE_BG_FOLDER { get { return Application.persistentDataPath + "/ShareBg/"; } }
	public static string ENDLESS_RACE_FILE { get { return Application.persistentDataPath + "/EndlessRace.dat"; } }

	// Folders under Resources (and the names of the patch bundles that hold them).
	public const string CONFIG_XML_DIR = "ConfigXml";
	public const string WP_XML_DIR = "WaypointXml";
	public const string OB_XML_DIR = "ObstacleXml";

	// PlayerPrefs keys.
	public const string PLAY_PREF_PATCH = "play_pref_patch";
	public const string PLAY_PREF_PATCH_CLEAN = "play_pref_patch_clean";
	public const string PLAY_PREF_SERVER = "play_pref_server";
	public const string PLAY_PREF_LOGIN_UID = "play_pref_login_uid";
	public const string PLAY_PREF_AUTH_TYPE = "play_pref_auth_type";
	public const string PLAY_PREF_DS_AUTH_TYPE = "play_pref_ds_auth_type";
	public const string PLAY_PREF_IS_BGM_ON = "play_pref_is_bgm_on";
	public const string PLAY_PREF_IS_SFX_ON = "play_pref_is_sfx_on";
	public const string PLAY_PREF_LANGUAGE = "play_pref_language";
	public const string PLAY_PREF_GRAPHIC_1 = "play_pref_graphic_1";
	public const string PLAY_PREF_GRAPHIC_2 = "play_pref_graphic_2";
	public const string PLAY_PREF_GRAPHIC_3 = "play_pref_graphic_3";
	public const string PLAY_PREF_REVIEW_TIP = "play_pref_review_tip";
	public const string PLAY_PREF_ORDERID = "play_pref_orderid";
	public const string PLAY_PREF_RECEIPT = "play_pref_receipt";
	public const string PLAY_PREF_BASE64_RECEIPT = "play_pref_base64_receipt";
	public const string PLAY_PREF_PAY_PLAYER_ID = "play_pref_pay_player_id";
	public const string Play_KeyOrder = "play_key_order_";	// + KeyOrder number

	// Key bindings (the QQ client's key settings change them).
	public static KeyCode StartKey = KeyCode.W;
	public static KeyCode JumpKey = KeyCode.Space;
	public static KeyCode NitroKey = KeyCode.A;
	public static KeyCode LeftKey = KeyCode.LeftArrow;
	public static KeyCode RightKey = KeyCode.RightArrow;

	// Costs and limits; the login reply sends the current ones.
	public const int Endless_Key_Cost = 1;
	public static int ENDLESS_STAMINA_COST = 5;
	public static int LEVEL_CHALLEGE_RESET_COST = 20;
	public static int WIPE_OUT_MAX_COUNT = 10;

	public static bool INIT_BUGLY_DONE = false;

	public const int DESIGN_WIDTH = 1280;
	public const int DESIGN_HEIGHT = 720;

	// Where a hidden canvas is parked.
	public static readonly Vector2 AnchoredHidenPosition = new Vector2(-10000f, -10000f);

	// Range of the curve QTE score (x min, y max); CurveInfo's perfect point lies inside it.
	public static readonly Vector2 QTE_CURVE_C_RANGE = new Vector2(0f, 100f);
	public const float NITRO_COLLECT_DAMPING = 5f;
	public const int SHARE_JOKE_COUNT = 6;

	// Loading pictures by level id, and the levels to pick one from at random.
	public static readonly Dictionary<int, string> LOADING_IMG_DICT = new Dictionary<int, string>()
	{
		{ 1001, "loading_1001" }, { 1002, "loading_1002" }, { 1003, "loading_1003" }, { 1004, "loading_1004" },
		{ 1007, "loading_1007" }, { 1011, "loading_1011" }, { 1012, "loading_1012" }, { 4001, "loading_4001" },
	};
	public static readonly int[] LOADING_KEYS = { 1001, 1002, 1003, 1004, 1007, 1011, 1012 };
	public static readonly Dictionary<int, string> LOADING_IMG_DICT_QQ = new Dictionary<int, string>()
	{
		{ 1001, "QQGame/loading_1001" }, { 1002, "QQGame/loading_1002" }, { 1003, "QQGame/loading_1003" },
		{ 1004, "QQGame/loading_1004" }, { 4001, "loading_4001" },
	};
	public static readonly int[] LOADING_KEYS_QQ = { 1001, 1002, 1003, 1004 };

	// Sprite paths.
	public const string PlayerIconFolder = "PlayerIcon/";
	public static readonly string[] PlayerLocalIconPath = { "1", "2", "3", "4", "5", "6" };
	public static readonly string[] StoreItemIcon = { "Stamina", "Gold", "Diamond", "CoreEnergy", "DalsarexBadge" };	// by storeType - 1
	public static readonly string[] RabbitStarPaths = { "Star/rabbit_star_0", "Star/rabbit_star_1", "Star/rabbit_star_2", "Star/rabbit_star_3", "Star/rabbit_star_4", "Star/rabbit_star_5" };	// by quality
	public static readonly string[] IconAvFramePaths = { "Frame/UI_Win_Icon_GreenBG", "Frame/UI_Win_Icon_BlueBG", "Frame/UI_Win_Icon_PurpleBG", "Frame/UI_Win_Icon_OrangeBG" };	// by avatar quality - 1
	public static readonly string[][] RankMetalSpritePath =	// [RankType][rank - 1] for the top three
	{
		new string[] { "Rank/rank_icon_1", "Rank/rank_icon_2", "Rank/rank_icon_3" },
		new string[] { "Rank/rank_friend_icon_1", "Rank/rank_friend_icon_2", "Rank/rank_friend_icon_3" },
	};

	// The value shown in an equipment slot's unlock condition, by the condition word the server sends.
	public static readonly string[] EquipUnlockConditionStrs = { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9", "10" };
}
