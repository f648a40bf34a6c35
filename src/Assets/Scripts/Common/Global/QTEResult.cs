/// <summary>
/// QTE grades from Perfect down to Miss; None (0) means no grade.
/// </summary>
public enum QTEResult
{
    None,
    Perfect,
    Good,
    Bad,
    Miss
}
