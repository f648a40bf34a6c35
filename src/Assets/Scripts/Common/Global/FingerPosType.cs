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
    TAP,
    LONG_TAP,
    RELEASE
}
