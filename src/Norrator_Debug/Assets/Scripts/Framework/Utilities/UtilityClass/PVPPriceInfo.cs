// What a ladder (PVP) match costs and pays (7009 reply, PlayerManager.SetPvpPrice).
public struct PVPPriceInfo
{
    /// <summary>
    /// Being a struct, every assignment copies all four fields.
    /// </summary>
    public int priceType;
    public int priceNum;
    public int rewardType;
    public int rewardNum;
}
