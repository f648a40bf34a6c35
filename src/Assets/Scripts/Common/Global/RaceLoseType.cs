/// <summary>
/// Reasons a race is lost: hit points, time, or target not reached.
/// </summary>
public enum RaceLoseType
{
    HpLimit,
    TimeLimit,
    TargetNotReach
}
