// The stage of the nitro store in a race (RaceNitroManager).
public enum NitroStageType
{
    Inactvie,
    Normal,
    Max
}
