/// <summary>
/// Window kinds numbered 0 to 3; Normal is the default.
/// </summary>
public enum WinType
{
    Normal,
    Normal_Translucence,
    Pop,
    Aid
}
