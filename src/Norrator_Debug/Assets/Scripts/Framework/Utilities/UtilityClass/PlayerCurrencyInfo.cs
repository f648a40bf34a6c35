// The player's currencies (PlayerAsset 2000 sets them).
public class PlayerCurrencyInfo
{
    /// <summary>
    /// Plain counters; nothing in this class keeps them in range.
    /// </summary>
    public int gold;
    public int diamond;
    public int carrot;
    public int equipStone;
    public int exchangeTicket;
    public int dalsarexBadge;
    public int EndlessKey;
}
