/// <summary>
/// Pairs a rabbit skill id with whether it is unlocked.
/// </summary>
public struct RabbitSkillItem {
  public int rabbitSkillId;
  public bool isUnlocked;
  public RabbitSkillItem(int id,bool state) {
    this.rabbitSkillId=id;
    this.isUnlocked=state;
  }
}
