/// <summary>
/// Two enums: finger positions where None aliases Free at zero, and three touch kinds.
/// </summary>
public enum FingerPosType
{
    Free,
    None = Free,
    Start,
    Jump,
    Nitro,
    Left,
    Right
}

public enum FingerTouchType
{
    SINGLE_TAP,
    LONG_TAP,
    RELEASE
}
