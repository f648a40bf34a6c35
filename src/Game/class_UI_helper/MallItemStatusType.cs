// The frame a mall good shows (MallServerInfo.GetItemState).
public enum MallItemStatusType
{
    Normal,
    HighLight,
    Inactive
}
