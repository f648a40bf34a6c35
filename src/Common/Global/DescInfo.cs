/// <summary>
/// Struct pairing a name string with a description string.
/// </summary>
public struct Descinfo
{
    public string name; 
    public string desc; 
}
