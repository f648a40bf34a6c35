/// <summary>
/// Carries a rabbit skill id and whether this is an upgrade.
/// </summary>
public struct LuaRabbitSkillEffectInfo {
  public int rabbitSkillId;
  public bool isUpgrade;
  public LuaRabbitSkillEffectInfo(int id,bool isUgr) {
    this.rabbitSkillId=id;
    this.isUpgrade=isUgr;
  }
}
