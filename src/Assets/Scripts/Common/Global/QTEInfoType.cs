/// <summary>
/// Kinds of QTE moment, numbered 0 to 3 in the listed order.
/// </summary>
public enum QTEInfoType
{
    StartRun,
    SlideDash,
    Obstacle,
    Curve
}
