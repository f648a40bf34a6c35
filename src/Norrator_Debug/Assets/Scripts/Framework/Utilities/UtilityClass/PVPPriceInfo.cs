// Game struct missing from the first commit: what a ladder (PVP) match costs and pays (7009 reply, PlayerManager.SetPvpPrice).
public struct PVPPriceInfo
{
    public int priceType;
    public int priceNum;
    public int rewardType;
    public int rewardNum;
}
