// First part of unlock_desc in the rabbit table.
public enum RabbitLockType
{
    None = 0,
    BoughtAnyTime = 1
}
