/// <summary>
/// Names UI sounds; None is zero and the thirteen sound members follow as one to thirteen in
/// declared order, so inserting one shifts the rest.
/// </summary>
public enum AudioOriginType
{
    None = 0,
    sound_ui_back,
    sound_ui_start,
    sound_ui_open,
    sound_ui_open2,
    sound_ui_receive_reward,
    sound_ui_upgrade_1,
    sound_ui_upgrade_2,
    sound_ui_reloading,
    sound_ui_role_electricity_02,
    sound_ui_diamond_transfer,
    sound_ui_gold_transfer,
    sound_ui_junior_transfer,
    sound_ui_senior_transfer
}
