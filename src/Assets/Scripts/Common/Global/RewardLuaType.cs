/// <summary>
/// Reward kinds numbered 0 to 2: other, core or equip.
/// </summary>
public enum RewardLuaType
{
    Other,
    Core,
    Equip
}
