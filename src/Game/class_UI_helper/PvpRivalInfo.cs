/// <summary>
/// Init reads id, name, icon, a VIP int and address, in that order. Call it on a variable, not on a
/// copy.
/// </summary>
public struct PvpRivalInfo  {
  public string playerId;
  public string playerName;
  public string playerIcon;
  public int playerVip;
  public string address;

  public void Init(ByteMessage bm) {
    this.playerId=bm.readString();
    this.playerName=bm.readString();
    this.playerIcon=bm.readString();
    this.playerVip=bm.readInt();
    this.address=bm.readString();
  }
}
