/// <summary>
/// Ladder rewards reuse the world and friend numbers, 0 and 1; Ladder is 2.
/// </summary>
public enum RewardRuleType
{
    World = 0,
    Friend = 1,
    Ladder = 2,
    LadderWorld = World,
    LadderFriend = Friend
}
