/*
 * Both types read race stats from a ByteMessage in a fixed field order. PlayerSelfRaceInfo.Refresh
 * reads five counters and then a GVG block. PlayerOtherRaceInfo.Refresh reads the profile through
 * UnpackBaseInfo, then a length-prefixed list of rabbit id pairs, then its own GVG block.
 */
using System.Collections.Generic;

public struct PlayerSelfRaceInfo {
  public int lvStarSum;
  public int lvSGridSum;
  public int endlessScoreBest;
  public int lvPerfectSum;
  public int comboMax;
  public PlayerInfoGvgInfo gvgInfo;


  public void Refresh(ByteMessage bm) {
    this.lvStarSum=bm.readInt();
    this.lvSGridSum=bm.readInt();
    this.endlessScoreBest=bm.readInt();
    this.lvPerfectSum=bm.readInt();
    this.comboMax=bm.readInt();
    this.gvgInfo=new PlayerInfoGvgInfo(bm);
  }
}

public class PlayerOtherRaceInfo {
  public PlayerSelfRaceInfo baseInfo;

  public string playerSid;
  public string playerUid;
  public string playerName;
  public string nation;
  public int levelPercent;
  public int ladderId;
  public bool isKing;
  public int ladderRank;
  public string playerIcon;
  public int vipId;
  public int avId;
  public int rbtId;
  public int rbtLv;
  public int coreId;
  public int coreLv;
  public int coreStar;
  public List<SpawnBase> rabbitList;
  public PlayerInfoGvgInfo gvgInfo;
  /// <summary>
  /// Created up front because UnpackBaseInfo fills it in place rather than replacing it.
  /// </summary>
  public QQBlueVipInfo blueVipInfo = new QQBlueVipInfo();

  public PlayerOtherRaceInfo() {
    this.rabbitList=new List<SpawnBase>();
  }


  public void Refresh(ByteMessage bm,bool isFriend) {
    this.UnpackBaseInfo(bm);

    short num=bm.readArrLength();
    // Cleared first so repeated Refresh calls replace the list instead of appending to it.
    this.rabbitList.Clear();
    for(short i=0;i<num; i++) {
      // Each entry reads two ints and passes them to SpawnBase in read order.
      this.rabbitList.Add(new SpawnBase(bm.readInt(),bm.readInt()));
    }

    this.gvgInfo=new PlayerInfoGvgInfo(bm);
  }

  public void UnpackBaseInfo(ByteMessage bm) {
    this.playerName = bm.readString();
    this.playerIcon = bm.readString();
    this.vipId = bm.readInt();
    this.playerUid = bm.readString();
    this.playerSid = bm.readString();
    this.nation = bm.readString();
    this.avId = bm.readInt();         
    this.rbtId = bm.readInt();
    this.rbtLv = bm.readInt();
    this.coreId = bm.readInt();
    this.coreLv = bm.readInt();
    this.coreStar = bm.readInt();     
    this.blueVipInfo.Unpack(bm);

    // Fills baseInfo's five counters in place. baseInfo.gvgInfo is not read here; the GVG block
    // goes to the outer gvgInfo in Refresh.
    this.baseInfo.lvStarSum = bm.readInt();
    this.baseInfo.lvSGridSum = bm.readInt();
    this.baseInfo.endlessScoreBest = bm.readInt();
    this.baseInfo.lvPerfectSum = bm.readInt();
    this.baseInfo.comboMax = bm.readInt();
  }
}
