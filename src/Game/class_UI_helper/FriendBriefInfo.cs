/// <summary>
/// 好友简介
/// </summary>
public struct FriendBriefInfo {
  public string playerName;
  public string playerIcon;
  public string playerId;
  public int vipId;
  public QQBlueVipInfo blueVipInfo;

  /// <summary>
  /// Wire order is an optional id string, then name, icon, a VIP int and the blue VIP data. withId
  /// must match whether the sender wrote the id, or every later field is misread.
  /// </summary>
  public FriendBriefInfo(ByteMessage bm,bool withId) {
    if(withId) {
      this.playerId=bm.readString();
    } else {
      this.playerId=string.Empty;
    }
    this.playerName=bm.readString();
    this.playerIcon=bm.readString();
    this.vipId=bm.readInt();
    this.blueVipInfo=new QQBlueVipInfo(bm);
  }


  /// <summary>
  /// Reads the same fields as the constructor, but without an id playerId keeps its old value
  /// instead of becoming empty. Returns a copy of the updated struct.
  /// </summary>
  public FriendBriefInfo ReadBm(ByteMessage bm,bool withId) {
    if(withId) {
      this.playerId=bm.readString();
    }
    this.playerName=bm.readString();
    this.playerIcon=bm.readString();
    this.vipId=bm.readInt();
    this.blueVipInfo=new QQBlueVipInfo(bm);
    return this;
  }

}
