/// <summary>
/// Friend order states None, AskHe and GiveHe, numbered zero to two.
/// </summary>
public enum FriendVitOrder
{
    None,
    AskHe,
    GiveHe
}
