// One row of the cake contest ranking (3032 reply).
// Wire layout: s16 rank, str userId, str name, str icon, i32 vip, QQBlueVipInfo, str countryCode, i32 score, b isUp.
public class CakeRankInfo
{
    /// <summary>
    /// Not part of the wire row; SetInfoByBm leaves it as it was.
    /// </summary>
    public int matchGroup;
    public short rank;
    public string userId;
    public string userName;
    public string userIcon;
    public int vipId;
    public QQBlueVipInfo blueVipInfo = new QQBlueVipInfo();
    public string countryCode;
    public int score;
    public bool isUp;

    public void SetInfoByBm(ByteMessage bm)
    {
        // Reads must keep the wire order above; one read out of place shifts every later field.
        rank = bm.readShort();
        userId = bm.readString();
        userName = bm.readString();
        userIcon = bm.readString();
        vipId = bm.readInt();
        blueVipInfo.Unpack(bm);
        countryCode = bm.readString();
        score = bm.readInt();
        isUp = bm.readByte() == 1;
    }
}
