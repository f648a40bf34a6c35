/// <summary>
/// The two teams: Blue is 0 and Red is 1.
/// </summary>
public enum TeamType
{
    Blue,
    Red
}
