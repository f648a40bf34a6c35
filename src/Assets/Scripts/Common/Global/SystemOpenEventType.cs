// System ids of systemUnlockData and of the server's unlock list.
public enum SystemOpenEventType
{
    None = 0,
    Equip,
    Rabbit,
    WelfareWnd,
    Core,
    Transfer,
    Travel,
    Rank,
    CheckIn,
    GVG
}
