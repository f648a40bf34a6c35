/// <summary>
/// Kinds of level point: ordinary, start or bridge, numbered 0 to 2.
/// </summary>
public enum LevelPointType
{
    Normal,
    Start,
    Bridge
}
