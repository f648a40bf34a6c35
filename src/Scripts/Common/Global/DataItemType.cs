/// <summary>
/// Data item kinds with explicit values one to six; zero names no member.
/// </summary>
public enum DataItemType
{
    Res=1,
    Mat=2,
    RaceItem=3,
    RaceCollection=4,
    NitroSplit=5,
    EquipSplit=6,

}
