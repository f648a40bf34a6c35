/*
 * Collects the race's tuning values and lookup tables as public static fields: resource paths with
 * their matching object names, QTE speeds and time windows, heart sizes, buff ids, tag and
 * Animator parameter strings, colours, pool names, an Animator state list, a list of player states
 * and a per-obstacle table of integer pairs. No method here holds logic. All values are set by
 * static initialisers that run before the class is first used, so no instance is needed.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class DalsarexConstant
{
    //lua&protobuf folder
    public static string LUA_SRC_PATH = "iLua";
    /// <summary>
    /// A bare folder name with no slash, unlike the prefab paths below.
    /// </summary>
    public static string LUA_BIN_PATH = "luaBin";

    public static float MAX_APEX_SPEED = 20;        //处于Apex状态锁定最高速度max(currSpd, MAX_APEX_SPEED)

	//prefab key
	public static string PREFAB_WAYPOINT_NAME = "Waypoint";
	public static string PREFAB_WAYPOINT_EVENT_NAME = "WaypointEvent";
	public static string PREFAB_WAYPOINTS_PARENT_NAME = "WaypointsParent";

	/// <summary>
	/// Each path pairs with a *_NAME field equal to its last segment, for example
	/// "Waypoints/Waypoint" and "Waypoint"; renaming a prefab means changing both fields.
	/// </summary>
	public static string PREFAB_WAYPOINT = "Waypoints/Waypoint";
	public static string PREFAB_WAYPOINT_EVENT = "Waypoints/WaypointEvent";
	public static string PREFAB_WAYPOINTS_PARENT = "Waypoints/WaypointsParent";

    public static string PREFAB_CHECK_POINT = "Waypoints/CheckPoint";
    public static string PREFAB_CHECK_POINT_NAME = "CheckPoint";

    public static string PREFAB_OBS_GROUP = "Obstacle/ObstacleGroup";
    public static string PREFAB_OBS_GROUP_NAME = "ObstacleGroup";

    public static string PREFAB_EFFECT_CHECK_POINT_HIT = "iArts/Effect/Effect_obj_checkpoint_hit";
    public static string PREFAB_EFFECT_CHECK_POINT_HIT_NAME = "Effect_obj_checkpoint_hit";

    public static string PREFAB_TRAFFIC_SIGNS = "Obstacle/TrafficSigns";
    public static string PREFAB_TRAFFIC_SIGNS_NAME = "TrafficSigns";

    /// <summary>
    /// These bubble paths have no matching *_NAME fields.
    /// </summary>
    public static string PREFAB_BUBBLE_1 = "2D/Talk_bubble_1";
    public static string PREFAB_BUBBLE_2 = "2D/Talk_bubble_2";
    public static string PREFAB_BUBBLE_3 = "2D/Talk_bubble_3";
    public static string PREFAB_BUBBLE_1_Race = "2D/Talk_bubble_1_Race";
    public static string PREFAB_BUBBLE_2_Race = "2D/Talk_bubble_2_Race";

    public static string PREFAB_PLAYER_MEC = "Player_mec";


    //style speed
    public static float PLAYER_INIT_SPEED0 = 3;
    /// <summary>
    /// The run-style change speeds fall between the initial speeds: 4 lies between 3 and 5, and 6
    /// between 5 and 7.
    /// </summary>
    public static float PLAYER_INIT_SPEED1 = 5;
    public static float PLAYER_INIT_SPEED2 = 7;
    public static float PLAYER_CHANGE_RUN_STYLE_SPEED1 = 4;
    public static float PLAYER_CHANGE_RUN_STYLE_SPEED2 = 6;

    //animation speed
    public static float ANIMATION_MAX_SPEED = 2;

    //balanceBeam QTE
    public static float SPEED_BALANCE_BEAM_BAD = 0.8f;
    /// <summary>
    /// A better grade gets a larger value: bad 0.8, good 1, perfect 1.5.
    /// </summary>
    public static float SPEED_BALANCE_BEAM_GOOD = 1f;
    public static float SPEED_BALANCE_BEAM_PERFECT = 1.5f;

    public static float TIME_QTE_BALANCE_BEAM_PERFECT = 0.2f;   //balanceBeam QTE的时间
    /// <summary>
    /// The windows widen from perfect 0.2 to good 0.5 to bad 1, so a timing test must compare
    /// against the smallest window first, or every perfect hit would also fall inside good.
    /// </summary>
    public static float TIME_QTE_BALANCE_BEAM_GOOD = 0.5f;
    public static float TIME_QTE_BALANCE_BEAM_BAD = 1f;
    /// <summary>
    /// A lower and upper pair: keep the lower value at or below the upper one.
    /// </summary>
    public static float TIME_QTE_BALANCE_BEAM_SHOW_LOWER = 0.5f;//balanceBeam QTE的显示时间
    public static float TIME_QTE_BALANCE_BEAM_SHOW_UPPER = 0.8f;

    public static float TIME_FINISH_LINE = 1f;//rush至最后1s运动结束

    //hp
    public static float HP_ONE_HEART = 20;
    /// <summary>
    /// Kept at exactly half of HP_ONE_HEART.
    /// </summary>
    public static float HP_HALF_HEART = 10;

    //start reaction QTE
    public static float SPEED_START_REACTION_BAD = 0f;
    /// <summary>
    /// Grades rise in steps of 0.1 from bad 0 to perfect 0.2; only the good grade has a time
    /// window.
    /// </summary>
    public static float SPEED_START_REACTION_GOOD = 0.1f;
    public static float SPEED_START_REACTION_PERFECT = 0.2f;
    public static float TIME_QTE_START_REACTION_GOOD = 0.5f;
    
    //curve QTE
    public static float DURATION_QTE_CURVE = 2;

    public static float SPEED_CURVE_BASE =      0.05f;
    /// <summary>
    /// The good extra equals the base value, and the perfect extra is twice it.
    /// </summary>
    public static float SPEED_CURVE_EXTRA_GOOD = 0.05f;
    public static float SPEED_CURVE_EXTRA_PERFECT = 0.1f;
    //nitro
	public static int PERFECT_NITRO_BASE = 50;

    //_mototSpeed coefficient
	public static float MIN_MOTOR_SPEED = 1;

    //count down
    public static int RACE_COUNT_DOWN = 3;

    //obstacle
    public static int BUFF_ID_GOD = 10023;

    /// <summary>
    /// The ids count down as the combo number rises: COMBO1 has the highest id.
    /// </summary>
    public static int BUFF_ID_COMBO1 = 100035;
    public static int BUFF_ID_COMBO2 = 100034;
    public static int BUFF_ID_COMBO3 = 100033;

    public static int BUFF_ID_RESPAWN_MARIO = 100031; // mario entrance buff

    //checkpoint
    public static string CHECKPOINT_KEY = "99_1";

    //route Speed Warning Color,白，黄，红
    public static Color COLOR_SPEED_1 = new Color(1, 252f / 255f, 245f / 255f);
    /// <summary>
    /// Channels are 0-255 values divided by 255 to fit Unity's 0-1 Color range.
    /// </summary>
    public static Color COLOR_SPEED_2 = new Color(246f / 255f, 1, 0);
    public static Color COLOR_SPEED_3 = new Color(253f / 255f, 65f / 255f, 78f / 255f);

    //Tags
	//player
	public static string TAG_RACE_PLAYER = "RacePlayer";
	public static string TAG_RACE_PLAYER_MODEL = "RacePlayerModel";

	//race group
	public static string TAG_OBSTACLE = "Obstacle";
    /// <summary>
    /// Tag strings must match the project's Tag Manager entries exactly, including case.
    /// </summary>
    public static string TAG_PLATFORM = "Platform";
    public static string TAG_SPECIAL_PASS_TRIGGER = "SpecialPassTrigger";
	public static string TAG_BALANCE_BEAM = "BalanceBeam";
    public static string TAG_BUILDING = "Building";
    public static string TAG_SCENE_TRIGGER = "SceneTrigger";

	//Animator Params
	public static string ANIMATOR_PARAM_PLAYER_STATE = "playerState";
	/// <summary>
	/// These must match the parameter names in the Animator Controller exactly.
	/// </summary>
	public static string ANIMATOR_PARAM_CLIMB_STATE = "climbState";

	public static string ANIMATOR_PARAM_IS_THROW = "isThrow";
	public static string ANIMATOR_PARAM_IS_JUMP_2ND_END = "isJump2ndEnd";
    public static string ANIMATOR_PARAM_IS_COOL1 = "isCool1";
	public static string ANIMATOR_PARAM_IS_COOL2 = "isCool2";
	public static string ANIMATOR_PARAM_IS_START_CURVE = "isStartCurve";
	public static string ANIMATOR_PARAM_IS_JUMP_FALL = "isJumpFall";
	public static string ANIMATOR_PARAM_IS_EMOTION = "isEmotion";
	public static string ANIMATOR_PARAM_IS_HIT03 = "isHit03";

    //5 HP_bar color
    public static Color[] HP_COLOR_LAYER = new Color[] { new Color(252f / 255f, 207f / 255f, 3f / 255f),
                                                       new Color(171f / 255f, 227f / 255f, 0f),
                                                       new Color(77f / 255f, 163f / 255f, 244f / 255f),
                                                       new Color(132f / 255f, 72f / 255f, 253f / 255f),
                                                       new Color(193f / 255f, 67f / 255f, 252f / 255f)};

    //1st color
    public static Color COLOR_RANK_1ST = new Color(1, 205f / 255f, 0);

    /// <summary>
    /// Given in degrees, the unit of Unity's Camera.fieldOfView; the out-of-screen value is 5
    /// degrees wider than the nitro one.
    /// </summary>
    public static float NITRO_FOV = 70f;

    public static float OUT_SCREEN_FOV =75f;

    /// <summary>
    /// Each of the four pool names equals its own field name.
    /// </summary>
    public static string BP_POOL = "BP_POOL";

    public static string BP_SFX_POOL = "BP_SFX_POOL";

    public static string BP_WP_POOL = "BP_WP_POOL";

    public static string BP_OBS_POOL = "BP_OBS_POOL";

    /// <summary>
    /// Built the same way as the speed colours, from 0-255 channels divided by 255.
    /// </summary>
    public static Color COLOR_GVG_BLUE = new Color(93f / 255f, 68f / 255f, 202f / 255f);
    public static Color COLOR_GVG_RED = new Color(209f / 255f, 34f / 255f, 105f / 255f);
    public static Color COLOR_ITEM_BG_BLUE = new Color(61f / 255f, 96f / 255f, 186f / 255f);
    public static Color COLOR_ITEM_BG_PURPLE = new Color(186f / 255f, 91f / 255f, 237f / 255f);

    public static Color COLOR_FONT_PURPLE = new Color(75f / 255f, 52f / 255f, 184f / 255f);
    public static Color COLOR_INFO_BG_PURPLE = new Color(167f / 255f, 118f / 255f, 197f / 255f);
    public static Color COLOR_INFO_BG_BLUE = new Color(162f / 255f, 196f / 255f, 223f / 255f);
    public static Color COLOR_FONT_GRAY_BLUE1 = new Color(96f / 255f, 143f / 255f, 168f / 255f);
    public static Color COLOR_FONT_GRAY_BLUE2 = new Color(172f / 255f, 204f / 255f, 221f / 255f);

    public static Color COLOR_FONT_COFFE = new Color(190f / 255f, 127f / 255f, 8f / 255f);
    public static Color COLOR_FONT_YELLOW = new Color(255f / 255f, 204f / 255f, 47f / 255f);

    public static int SHOW_LEVEL_ID = 4001;

    /// <summary>
    /// A count of waypoints.
    /// </summary>
    public static int TRAFFIC_SIGN_PREDICTION_WP_COUNT = 15;

    public static int PVP_FRAME_GAP = 3;

    /// <summary>
    /// Every entry passes 0 as the first argument. The strings use Unity's dotted form, with a
    /// layer or sub-state machine followed by a state name. The order of entries is fixed by this
    /// initialiser.
    /// </summary>
    public static AnimatorState[] ANIMATION_STATE = new AnimatorState[] {
        new AnimatorState(0, "Base Layer.Idle"),
        new AnimatorState(0, "Base Layer.Walk"),
        new AnimatorState(0, "RunFSM.Run0"),
        new AnimatorState(0, "Base Layer.Jump1st"),
        new AnimatorState(0, "Base Layer.Jump_2nd_up"),
        new AnimatorState(0, "Base Layer.AirSlide"),
        new AnimatorState(0, "Base Layer.AirSlideDash"),
        new AnimatorState(0, "Base Layer.NitroCore01"),
        new AnimatorState(0, "Base Layer.Hit01"),
        new AnimatorState(0, "Base Layer.Climb_Hang"),
        new AnimatorState(0, "Base Layer.Stumble"),
        new AnimatorState(0, "Base Layer.Fall"),
        new AnimatorState(0, "Base Layer.ObstacleStay"),
        new AnimatorState(0, "Base Layer.BuffDash"),
        new AnimatorState(0, "Base Layer.BuffSlowRun"),
        new AnimatorState(0, "Base Layer.BuffBananaPeel"),
        new AnimatorState(0, "ReadyFSM.MoveToStartLine"),
        new AnimatorState(0, "ReadyFSM.ReadyShow"),
        new AnimatorState(0, "ReadyFSM.StartRun"),
        new AnimatorState(0, "FinishFSM.FinishRaceWin"),
        new AnimatorState(0, "FinishFSM.FinishRaceLose"),
        new AnimatorState(0, "Base Layer.AirSlideFall"),
        new AnimatorState(0, "Base Layer.BalanceBeam"),
        new AnimatorState(0, "Base Layer.Hit02"),
        new AnimatorState(0, "Base Layer.Hit03"),
        new AnimatorState(0, "Base Layer.NitroCore02"),
        new AnimatorState(0, "RunFSM.Run1"),
        new AnimatorState(0, "RunFSM.Run2"),
        new AnimatorState(0, "Base Layer.Curve_Right0"),
        new AnimatorState(0, "Base Layer.Curve_Right1"),
        new AnimatorState(0, "Base Layer.Curve_Right2"),
        new AnimatorState(0, "Base Layer.Curve_Left0"),
        new AnimatorState(0, "Base Layer.Curve_Left1"),
        new AnimatorState(0, "Base Layer.Curve_Left2"),
        new AnimatorState(0, "Base Layer.Fly"),
        new AnimatorState(0, "Base Layer.NitroCore03"),
        new AnimatorState(0, "Base Layer.Landing1"),
        new AnimatorState(0, "Base Layer.Landing2"),
        new AnimatorState(0, "FinishFSM.ShowDead"),
        new AnimatorState(0, "Base Layer.BossAttack"),
        new AnimatorState(0, "Base Layer.InvertedFly"),
    };

    /// <summary>
    /// Seven player states, covering the three hits, climbing, an obstacle stay and two buff
    /// states.
    /// </summary>
    public static PlayerState[] STATE_BREAK_COMBO = new PlayerState[]
    {
        PlayerState.Hit01,
        PlayerState.Climbing,
        PlayerState.ObstacleStay,
        PlayerState.BuffSlowRun,
        PlayerState.BuffBananaPeel,
        PlayerState.Hit02,
        PlayerState.Hit03,
    };

    /// <summary>
    /// Keyed by obstacle name, each with a two-element int array; in every entry shown the first
    /// element is 1 and the second ranges from 10 to 50.
    /// </summary>
    public static Dictionary<string, int[]> OBS_POOL_SIZE_DICT = new Dictionary<string, int[]>()
    {
        {"Bomb", new int[] {1, 15} },
        {"Bomb_01", new int[] {1, 10} },
        {"Cake01", new int[] {1, 20} },
        {"Cake02", new int[] {1, 10} },
        {"Cake03", new int[] {1, 10} },
        {"Gem1", new int[] {1, 50} },
        {"Gem2", new int[] {1, 10} },
        {"HighWall", new int[] {1, 10} },
        {"LowWall", new int[] {1, 10} },
        {"NitroSprite", new int[] {1, 20} },
        {"Spine_0", new int[] {1, 20} },
        {"Spine_1", new int[] {1, 20} },
        {"Spine_2", new int[] {1, 20} },
        {"Spine_3", new int[] {1, 20} },
    };
}
