// tencentPrivilegeType of the privilege table (ConfigDataModel reads 1 as the grow-up list).
public enum TencentPrivilegeType
{
    Regis = 0,
    GrowUp = 1,
    Daily = 2
}
