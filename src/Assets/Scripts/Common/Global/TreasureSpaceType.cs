/// <summary>
/// Treasure space contents: none, gold, energy or a box, numbered 0 to 3.
/// </summary>
public enum TreasureSpaceType
{
    None,
    Gold,
    Energy,
    Box
}
