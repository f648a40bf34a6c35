/// <summary>
/// Multiplayer sub-views: Record is 0 and Friend is 1.
/// </summary>
public enum MultiplayerSecondType
{
    Record,
    Friend
}
