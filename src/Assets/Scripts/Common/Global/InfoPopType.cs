/// <summary>
/// Info popup kinds zero to nine; Count equals ten, the number before it.
/// </summary>
public enum InfoPopType
{
    MatDesc,
    RaceItemDesc,
    EquipDetail,
    CheckIn,
    RewardDetail,
    SkilLDetail,
    CoreDetail,
    Rabbit,
    Avatar,
    Gift,
    Count
}
