// The label of a mall good, read as a byte from the 2002 reply (MallServerInfo).
public enum MallGoodTipType
{
    None,
    Hot,
    Discount
}
