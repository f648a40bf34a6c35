/// <summary>
/// Reads five ints in order: division, best division, then the MVP, perfect and combo totals.
/// </summary>
public class PlayerInfoGvgInfo {

  public int division;
  public int divisionBest;
  public int gvgMvpSum;
  public int gvgPerfectSum;
  public int gvgComboSum;

  public PlayerInfoGvgInfo(ByteMessage bm) {
    this.division=bm.readInt();
    this.divisionBest=bm.readInt();
    this.gvgMvpSum=bm.readInt();
    this.gvgPerfectSum=bm.readInt();
    this.gvgComboSum=bm.readInt();
  }
}
