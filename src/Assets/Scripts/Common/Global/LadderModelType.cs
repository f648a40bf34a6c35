/// <summary>
/// Ladder models with explicit values; Ladder_03 is zero and hence the default.
/// </summary>
public enum LadderModelType
{
    Ladder_01 = 1,
    Ladder_02 = 2,
    Ladder_03 = 0,
    Ladder_10 = 10,
    Ladder_King = 12,
}
