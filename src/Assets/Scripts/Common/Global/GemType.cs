/// <summary>
/// Four gem slots zero to three; Num equals four, the member count before it.
/// </summary>
public enum GemType
{
    One = 0,
    Two = 1,
    Three = 2,
    Four = 3,
    Num = 4
}
