// The player's own place in the cake contest (filled by Message_Cake).
public class CakeMyRankInfo
{
    public int matchGroup;
    public string countryCode;
    /// <summary>
    /// A short, like the rank CakeRankInfo reads from the wire.
    /// </summary>
    public short rank;
    public int score;
    public bool isUp;
    public int historyBestScore;
}
