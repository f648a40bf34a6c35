/// <summary>
/// Three gift states under FriendVitTypa, NotGive being zero.
/// </summary>
public enum FriendVitTypa
{
    NotGive,
    AlreadyGive,
    GiveByAskMe,
}
