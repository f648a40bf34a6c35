/// <summary>
/// World is 0 and Friend is 1, the same numbers as RewardRuleType's World and Friend.
/// </summary>
public enum WorldOrFriend
{
    World = 0,
    Friend = 1
}
