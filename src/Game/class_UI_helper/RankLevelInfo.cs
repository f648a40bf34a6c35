/// <summary>
/// Refresh reads a rank short, then id, name, rabbit id and level, icon, a VIP int and the blue VIP
/// data. It then truncates a float score to int and sets IsScoreModel to true. Construct allocates
/// and refreshes in one step.
/// </summary>
public class RankLevelInfo {
  public short rankNo;
  //排行榜模式数值
  public string playerId;
  public string playerIcon;
  public string playerName;
  public int score;
  public float runTime;

  public bool IsScoreModel;
  public int rabbitId;
  public int rabbitLv;
  public int vipLv;
  public QQBlueVipInfo blueVipInfo;

  public RankLevelInfo() {
  }

  public void Refresh(ByteMessage bm) {
    this.rankNo=bm.readShort();
    this.playerId=bm.readString();
    this.playerName=bm.readString();
    this.rabbitId=bm.readInt();
    this.rabbitLv=bm.readInt();
    this.playerIcon=bm.readString();
    this.vipLv=bm.readInt();
    this.blueVipInfo=new QQBlueVipInfo(bm);
    this.IsScoreModel=true;
    this.score=(int)bm.readFloat();
  }


  public static RankLevelInfo Construct(ByteMessage bm) {
    RankLevelInfo info=new RankLevelInfo();
    info.Refresh(bm);
    return info;
  }
}
