// A player as the friend lists show him (5002 applications; base of FriendInfo
// and MultiplayerFriendInfo). Wire layout: str userId, str shortId, str name, str icon, i32 vip, QQBlueVipInfo, i32 rabbitCode, i32 rabbitLv.
public class FriendInfoBase
{
    public string UserId;
    public string ShortId;
    public string UserName;
    public string UserIcon;
    public int VipId;
    /// <summary>
    /// Created here, so the parameterless constructor also leaves it non-null.
    /// </summary>
    public QQBlueVipInfo blueVipInfo = new QQBlueVipInfo();
    public int rabbitCode;
    public int RabbitLv;

    public FriendInfoBase()
    {
    }

    public FriendInfoBase(ByteMessage bm)
    {
        UserId = bm.readString();
        ShortId = bm.readString();
        UserName = bm.readString();
        UserIcon = bm.readString();
        VipId = bm.readInt();
        // Its length varies (one byte, or seven when blue VIP), so the rabbit fields' offset
        // depends on it.
        blueVipInfo.Unpack(bm);
        rabbitCode = bm.readInt();
        RabbitLv = bm.readInt();
    }
}
