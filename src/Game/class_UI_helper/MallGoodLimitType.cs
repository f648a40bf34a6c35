// The purchase limit of a mall good, read as a byte from the 2002 reply (MallServerInfo).
public enum MallGoodLimitType
{
    None,
    DaylyLimit,
    OwnLimit
}
