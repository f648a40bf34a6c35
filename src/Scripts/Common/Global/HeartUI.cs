/// <summary>
/// Heart fill states Empty, Half and Full, zero to two.
/// </summary>
public enum HeartStatus
{
    Empty,
    Half,
    Full
}
