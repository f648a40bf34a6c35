// Whether some nitro core wants a red point, among the unlocked and among the locked ones.
public struct NitroCoreTipStatus
{
    public bool haveTipInUnlock;
    public bool haveTipInLock;
}
