// What a skill does (skillData.xml effect_type), in the order RacePlayerSkillInfo reads them.
public enum SkillEffectType
{
    Buff = 1,
    ObstacleType = 2,
    MotorSpeed = 3,
    NitroConsume = 4,
    NitroSpeed = 5,
    NitroHp = 6
}
