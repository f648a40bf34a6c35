/// <summary>
/// Four core tree branches, Base being the default zero.
/// </summary>
public enum CoreTreeType
{
    Base,
    Survival,
    Resource,
    Speed
}
