/// <summary>
/// Reward data for Lua; GetType hides object.GetType and returns the type enum as an int.
/// </summary>
public struct LuaRewardInfo {

  public RewardLocalCollection collection;
  public RewardLuaType type;
  public string tittle;
  public int equipId;
  public int coreId;
  public bool showLimit;

  public int GetType() {
    return (int) this.type;
  }
}
