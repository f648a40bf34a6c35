// A friend in the friend list (5001) with today's stamina gifts between us.
// Wire layout: FriendInfoBase, then b isAskHe, b isAskMe, b isFirstGiveHe, b isGiveHeByAsk.
public class FriendInfo : FriendInfoBase
{
    public bool isAskHe;        // I asked him for stamina today
    public bool isAskMe;        // he asked me for stamina today
    public bool isFirstGiveHe;  // I may still give him stamina unasked today
    public bool isGiveHeByAsk;  // I gave him the stamina he asked for

    public FriendInfo(ByteMessage bm) : base(bm)
    {
        // Read order must follow the wire layout above.
        isAskHe = bm.readByte() == 1;
        isAskMe = bm.readByte() == 1;
        isFirstGiveHe = bm.readByte() == 1;
        isGiveHeByAsk = bm.readByte() == 1;
    }

    public FriendVitTypa GetVitType()
    {
        // An unasked gift still open wins over a pending ask.
        if (isFirstGiveHe)
            return FriendVitTypa.NotGive;
        if (isAskMe && !isGiveHeByAsk)
            return FriendVitTypa.GiveByAskMe;
        // Every other case counts as already given.
        return FriendVitTypa.AlreadyGive;
    }
}
