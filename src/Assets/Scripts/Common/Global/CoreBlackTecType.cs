/// <summary>
/// Six keys in two groups of three, Level and Star, each with id, property and max property.
/// </summary>
public enum CoreBlackTecType
{
    LevelId,
    LevelPropertry,
    LevelMaxPropertry,

    StarId,
    StarPropertry,
    StarMaxPropertry
}
