/// <summary>
/// Last-login buckets from online to five days, OnLine being zero.
/// </summary>
public enum LastLoginState
{
    OnLine,
    Hours,
    OneDay,
    TwoDay,
    ThreeDay,
    FourDay,
    FiveDay,
}
