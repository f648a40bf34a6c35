/// <summary>
/// Mail list tabs numbered 1 to 4: apply, gift, system and unlock.
/// </summary>
public enum MailListType
{
    Apply = 1,
    Gift,
    System,
    Unlock
}
