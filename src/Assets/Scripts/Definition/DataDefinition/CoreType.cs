// The code names the core tree kind (CoreTreeType) also as CoreType; None is the base tree, which shows no kind icon.
public static class CoreType
{
    public const CoreTreeType None = CoreTreeType.Base;
}
