// A nitro core's durability (fatigue), recovered over time and repaired with gold.
// Wire layout (PlayerAsset 2000 per core, and 3016): i32 now, i32 max.
public class CoreFatigueInfo
{
    // Seconds to recover one point; the login reply sends it.
    public static int TimeRecoverPerPoint;

    public int NowPoint;
    public int MaxPoint;

    public bool IsMax
    {
        get { return NowPoint >= MaxPoint; }
    }

    public void SyncSrvFatigue(ByteMessage bm)
    {
        NowPoint = bm.readInt();
        MaxPoint = bm.readInt();
    }

    // 3016 reply: the core's durability now; true when it can still race.
    public bool SyncFatigueBroken(ByteMessage bm)
    {
        SyncSrvFatigue(bm);
        return NowPoint > 0;
    }

    // Fraction left, 0..1.
    public float GetProcess()
    {
        // With no max the core counts as full, which avoids a divide by zero. 30 of 120 gives
        // 0.25. The result is not clamped above 1.
        return MaxPoint <= 0 ? 1f : (float)NowPoint / MaxPoint;
    }

    // Gold to repair the missing points at the given cost per point.
    public int GetRepairCost(int costPerPoint)
    {
        // 40 of 100 at 5 per point costs (100 - 40) * 5 = 300.
        return (MaxPoint - NowPoint) * costPerPoint;
    }

    public void FullFatigueAfterPurchase()
    {
        NowPoint = MaxPoint;
    }
}
