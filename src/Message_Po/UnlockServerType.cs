// What a 8000 GameUnlock entry unlocks: its leading byte (ResourceManager.HanlderUnlockContentFromSrv).
public enum UnlockServerType
{
    None,
    Rabbit,
    EquipSlot,
    Level,
    RabbitSkill,
    System
}
