/// <summary>
/// Bronze, Silver and Gold as one to three, None as four; zero names no member.
/// </summary>
public enum LadderMatType
{
    Bronze=1,
    Silver,
    Gold,
    None
}
