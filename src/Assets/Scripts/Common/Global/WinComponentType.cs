/// <summary>
/// A window's logic is written in either C# (0) or Lua (1).
/// </summary>
public enum WinComponentType
{
    CSharp,
    Lua
}
