/// <summary>
/// Phases of a continuous gesture, None being the zero default.
/// </summary>
public enum ContinuousGesturePhase
{
    None,
    Started,
    Updated,
    Ended
}
