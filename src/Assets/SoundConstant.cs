/// <summary>
/// Maps sound roles to string keys as public static string fields. Music keys start with "bgm_" and
/// effect keys start with "sound_". Renaming a field changes nothing at run time, but changing a
/// value changes the key that every reader of that field gets.
/// </summary>
public class SoundConstant
{
    public static string BGM_CREATE_PLAYER = "bgm_create_player";
    public static string BGM_MAIN = "bgm_main";

    /// <summary>
    /// A prefix, not a whole key: it needs a suffix appended. BGM_CP_PK is one complete key built
    /// on the "bgm_cp_" prefix below.
    /// </summary>
    public static string BGM_RACE_PREFIX = "bgm_race_";

    public static string BGM_CP_PREFIX = "bgm_cp_";
    public static string BGM_CP_PK = "bgm_cp_pk";

    public static string EFFECT_SHIP_BOOM = "sound_ship_boom";
    public static string EFFECT_SHIP_PUNCH = "sound_ship_punch";
    public static string EFFECT_HAHA_BOSS = "sound_haha_boss";

    public static string EFFECT_GET_COIN = "sound_race_get_gold";
    public static string EFFECT_GET_CAKE = "sound_race_get_score";
    public static string EFFECT_GET_RACE_ITEM = "sound_race_get_prop";

    public static string EFFECT_JUMP_1ST = "sound_race_jump";
    public static string EFFECT_JUMP_2ND = "sound_race_jumptwo";

    public static string EFFECT_DRIFT = "sound_race_drift";

    public static string EFFECT_NITRO = "sound_race_nitrogen_sprint";

    public static string EFFECT_SCORE_BONUS = "sound_race_combodouble";

    public static string EFFECT_LOSE = "sound_ui_race_fail";
    public static string EFFECT_WIN = "sound_ui_race_victory";

    public static string EFFECT_SPRINT = "sound_race_speedup";

    public static string EFFECT_TRAMPOLINE = "sound_race_getmat";

    public static string EFFECT_BOMB = "sound_race_hitboom";
    public static string EFFECT_BARREL = "sound_race_woodcask";

    public static string EFFECT_MARIO = "sound_race_huge";
    public static string EFFECT_MARIO_LAND = "sound_race_huge_falltoground";

    public static string EFFECT_CAR_HIT = "sound_race_impact_1";
    public static string EFFECT_CAR_CAM_HIT = "sound_race_impact_2";

    public static string EFFECT_PORTAL = "sound_race_transfer2";

    public static string EFFECT_RACE_READY = "sound_ui_race_ready";

    public static string EFFECT_OPEN_LEVEL = "sound_ui_open_level";

    public static string EFFECT_TELEPORT = "sound_ui_teleport";

    public static string EFFECT_NITRO_BOSS = "sound_nitro_boss";

    public static string EFFECT_PERFECT = "sound_race_perfect";

    public static string EFFECT_OPEN_BOX = "sound_ui_open_box";
}
