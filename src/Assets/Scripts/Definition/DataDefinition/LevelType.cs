// level_type of the level table; 1 and 2 are plain story levels.
public enum LevelType
{
    Normal = 1,
    New = 2,
    Reward = 3,
    Adorn = 4
}
