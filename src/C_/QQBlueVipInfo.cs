// A player's QQ Blue VIP badge, carried in player records on the wire.
// Wire layout: b isBlueVip, then if 1: b isYear, b isSuper, i32 lv.
public class QQBlueVipInfo
{
    public bool isBlueVip;
    public bool isYear;
    public bool isSuper;
    public int lv;

    public QQBlueVipInfo()
    {
    }

    public QQBlueVipInfo(ByteMessage bm)
    {
        Unpack(bm);
    }

    public void Unpack(ByteMessage bm)
    {
        isBlueVip = bm.readByte() == 1;
        // The three extra fields are on the wire only when isBlueVip is set.
        if (isBlueVip)
        {
            isYear = bm.readByte() == 1;
            isSuper = bm.readByte() == 1;
            lv = bm.readInt();
        }
        else
        {
            // Cleared so a reused instance keeps no values from an earlier record.
            isYear = false;
            isSuper = false;
            lv = 0;
        }
    }
}
