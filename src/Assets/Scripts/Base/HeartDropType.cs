/// <summary>
/// Three drop sides for a heart, Right being zero.
/// </summary>
public enum HeartDropType
{
    Right,
    Left,
    Full,
}
