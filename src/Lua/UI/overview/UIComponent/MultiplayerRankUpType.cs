// Where the 3v3 rank-up view was opened from; passed as its canvas parameter.
public enum MultiplayerRankUpType
{
    Main,
    Result
}
