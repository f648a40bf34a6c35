// The level mark on the map: the level_mode (1..4) of a normal level, or the kind of a special level.
public enum LevelUITargetType
{
    level_ui_new = 5,
    level_ui_reward = 6,
    level_ui_adorn = 7
}
