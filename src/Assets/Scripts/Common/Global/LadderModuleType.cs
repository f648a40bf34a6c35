/// <summary>
/// Ladder modules zero to three, Count being four.
/// </summary>
public enum LadderModuleType
{
    LadderList = 0,
    LadderShop,
    FightLoading,
    LadderRule,
    Count
}
