// The player's core energy, with a daily amount that can be bought at once.
// Wire layout (tail of PlayerAsset 2000): i32 energy, i32 todayGot, i32 todayMax, i32 diamondPerPoint.
public class CoreEnergyInfo
{
    public int Energy;
    public int TodayGot;
    public int TodayMax;
    public int DiamondPerPoint;

    public void SyncEnergy(ByteMessage bm)
    {
        // The read order must follow the wire layout above.
        Energy = bm.readInt();
        TodayGot = bm.readInt();
        TodayMax = bm.readInt();
        DiamondPerPoint = bm.readInt();
    }

    public bool HaveEnough(int num)
    {
        return Energy >= num;
    }

    public void Speed(int num)
    {
        // There is no lower bound here. Without a HaveEnough check first, Energy can go negative.
        Energy -= num;
    }

    public void Add(int num)
    {
        Energy += num;
    }

    public string GetDaylyEnergyStr()
    {
        return TodayGot + "/" + TodayMax;
    }

    // True while part of today's energy is still to collect; count is what is left.
    public bool IsEnergyMaximaCollection(out int count)
    {
        count = TodayMax - TodayGot;
        return count > 0;
    }

    // Diamonds to buy the rest of today's energy.
    public int GetLerpEnergyCost()
    {
        // For example, max 10, got 4 and 5 per point costs 30 diamonds. The result is negative if
        // TodayGot exceeds TodayMax.
        return (TodayMax - TodayGot) * DiamondPerPoint;
    }

    /// <summary>
    /// This also marks today's cap reached, so a second call adds nothing.
    /// </summary>
    public void FullEnergyAfterPurchase()
    {
        Energy += TodayMax - TodayGot;
        TodayGot = TodayMax;
    }
}
