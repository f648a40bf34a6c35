/// <summary>
/// Two hurdle enums: three cross actions and two height parts, each starting at zero.
/// </summary>
public enum HurdleCrossAction
{
    BlockAction,
    ClimbAction,
    StumbleAction,
}

public enum HurdleHeightType
{
    BlockPart,
    PassPart,
}
