/// <summary>
/// HaveThis compares with eInst ordinally; RemoveEquip clears the equipment but keeps isUnlock.
/// </summary>
public struct RabbitSlotItem {
  public bool isUnlock;
  public bool haveEquip;
  public string eInst;

  public bool HaveThis(string inst) {
    return string.Equals(inst,eInst);
  }

  public void RemoveEquip() {
    this.haveEquip=false;
    this.eInst=string.Empty;
  }
}
