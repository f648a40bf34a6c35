// The buy button a mall good shows (MallServerInfo.GetBtnType).
public enum MallBtnStatusType
{
    Noraml,
    Discount,
    Inactive
}
