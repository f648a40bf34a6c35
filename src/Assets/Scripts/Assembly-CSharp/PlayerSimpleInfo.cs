/// <summary>
/// Reads a player's id, name, icon, last level, VIP level and blue VIP info from one byte message,
/// in exactly this order.
/// </summary>
public class PlayerSimpleInfo
{
    public string playerId;

    public string playerName;

    public string playerIcon;

    public int lastLevelId;

    public int playerVip;

    public QQBlueVipInfo blueVipInfo;

    public void InitWithBm(ByteMessage bm)
    {
        playerId = bm.readString();
        playerName = bm.readString();
        playerIcon = bm.readString();
        lastLevelId = bm.readInt();
        playerVip = bm.readInt();
        blueVipInfo = new QQBlueVipInfo(bm);
    }
}
