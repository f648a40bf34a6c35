/// <summary>
/// Multiplayer stages, numbered 0 to 2: matches, result, then record.
/// </summary>
public enum MultiplayerStageType
{
    Matches,
    Result,
    Record
}
