/// <summary>
/// Friend panel modes, Normal being the default zero.
/// </summary>
public enum FriendPanelType
{
    Normal,
    Delete,
    Add,
}
