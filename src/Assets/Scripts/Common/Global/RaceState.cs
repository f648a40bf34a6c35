/// <summary>
/// Race states numbered 0 to 7; None is the default before any state is set.
/// </summary>
public enum RaceState
{
    None,
    SceneShow,
    ReadyMove,
    ReadyShow,
    ReadyPose,
    ReadyCountDown,
    Racing,
    RaceEnd
}
