// Sent as type; Endless is the world list. Count is the number of tabs (world, friend).
public enum RankType
{
    Endless = 0,
    Friend = 1,
    FriendRank = Friend,
    Count = 2,
    Nation = 3
}
