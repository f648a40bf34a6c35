/// <summary>
/// Welfare is 0, so an unset field of this type reads Welfare.
/// </summary>
public enum ActivityRootType
{
    Welfare,        //福利
    Activity,       //活动
}
