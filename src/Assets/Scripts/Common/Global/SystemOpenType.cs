// System ids passed to SystemInfoManager.IsSystemOpenStatus(int).
public static class SystemOpenType
{
    public const int SystemNitroCore = (int)SystemOpenEventType.Core;
}
