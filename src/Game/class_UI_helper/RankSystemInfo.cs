/// <summary>
/// Holds one leaderboard row read from a ByteMessage. A common header (rank short, isNpc byte, id,
/// name, icon, VIP int, blue VIP data) is followed by a tail whose shape depends on the rank mode.
/// Construct and Refresh read the same layout, so a change to one must be mirrored in the other,
/// and only Construct stores rankMode. Modes without a case read no tail, so the caller's mode must
/// match what the server wrote.
/// </summary>
public class RankSystemInfo {
  public short num;
  public byte isNpc;

  public string userId;
  public string userName;
  public string userIcon;
  public int vipId;
  public string nationCode;

  public long score;
  public int rbtId;
  public int rbtLv;
  public int avId;
  public int coreId;
  public int coreLv;

  public int combo;
  public int perfact;
  public int integial;
  public int integialLv;

  public RankMode rankMode;
  public RankType rankType;
  public QQBlueVipInfo blueVipInfo;

  public RankSystemInfo() {
  }


  public static RankSystemInfo Construct(ByteMessage bm,RankMode rankMode) {
    RankSystemInfo info=new RankSystemInfo();
    info.rankMode=rankMode;
    info.num=bm.readShort();
    info.isNpc=bm.readByte();
    info.userId=bm.readString();
    info.userName=bm.readString();
    info.userIcon=bm.readString();
    info.vipId=bm.readInt();
    info.blueVipInfo=new QQBlueVipInfo(bm);


    switch(rankMode) {
      // Endless score is the only tail with a long, followed by the rabbit and core ids and
      // levels; avId is not read.
      case RankMode.EndlessScore: {
          info.score=bm.readLong();
          info.rbtId=bm.readInt();
          info.rbtLv=bm.readInt();
          info.coreId=bm.readInt();
          info.coreLv=bm.readInt();
          break;
        }
      case RankMode.ClassicCombo: {
          info.combo=bm.readInt();
          break;
        }
      case RankMode.ClassicPerfact: {
          info.perfact=bm.readInt();
          break;
        }
      // Race points carry two ints: the points, then their level.
      case RankMode.RacePoint: {
          info.integial=bm.readInt();
          info.integialLv=bm.readInt();
          break;
        }
      case RankMode.RaceComno: {
          info.combo=bm.readInt();
          break;
        }
      case RankMode.RacePerfact: {
          info.perfact=bm.readInt();
          break;
        }
    }







    return info;
  }

  /// <summary>
  /// Reuses this object and leaves rankMode and the fields of other modes unchanged.
  /// </summary>
  public void Refresh(ByteMessage bm,RankMode rankMode) {
    this.num=bm.readShort();
    this.isNpc=bm.readByte();
    this.userId=bm.readString();
    this.userName=bm.readString();
    this.userIcon=bm.readString();
    this.vipId=bm.readInt();
    this.blueVipInfo=new QQBlueVipInfo(bm);

    //排行榜数值
    switch(rankMode) {
      case RankMode.EndlessScore: {
          this.score=bm.readLong();
          this.rbtId=bm.readInt();
          this.rbtLv=bm.readInt();
          this.coreId=bm.readInt();
          this.coreLv=bm.readInt();
          break;
        }
      case RankMode.ClassicCombo: {
          this.combo=bm.readInt();
          break;
        }
      case RankMode.ClassicPerfact: {
          this.perfact=bm.readInt();
          break;
        }
      case RankMode.RacePoint: {
          this.integial=bm.readInt();
          this.integialLv=bm.readInt();
          break;
        }
      case RankMode.RaceComno: {
          this.combo=bm.readInt();
          break;
        }
      case RankMode.RacePerfact: {
          this.perfact=bm.readInt();
          break;
        }
    }

  }


}
