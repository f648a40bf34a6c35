/// <summary>
/// Skill triggers numbered 0 to 7, in the listed order.
/// </summary>
public enum SkillTriggerType
{
    StartRun,
    Time,
    TimeSec,
    HpPercent,
    TopSpeed,
    InAir,
    Nitro,
    Perfect
}
