/// <summary>
/// Reads the system type int before the unlock level, then casts the type to the enum.
/// </summary>
public struct SystemUnlockFromQuestInfo {
  public int unlockLv;
  public SystemOpenEventType sysType;

  public SystemUnlockFromQuestInfo(ByteMessage bm) {
    int systemType=bm.readInt();
    this.unlockLv=bm.readInt();
    this.sysType=(SystemOpenEventType)systemType;
  }
}
