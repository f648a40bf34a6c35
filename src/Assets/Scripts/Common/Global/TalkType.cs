/// <summary>
/// Whether a talk comes at the start (0) or at the end (1).
/// </summary>
public enum TalkType
{
    Start,
    End
}
