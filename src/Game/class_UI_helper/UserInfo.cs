/// <summary>
/// PackNormal reads uid, then name, then the icon URL; the name comes before the icon.
/// </summary>
public struct UserInfo {
  public string uid;
  public string iconUrl;
  public string name;

  public void PackNormal(ByteMessage bm) {
    this.uid = bm.readString();
    this.name = bm.readString();
    this.iconUrl = bm.readString();
  }
}
