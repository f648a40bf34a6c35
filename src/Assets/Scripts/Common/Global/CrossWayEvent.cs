/// <summary>
/// Curve directions, with None as the zero default.
/// </summary>
public enum CurveDirection
{
    None,
    Left,
    Right
}
