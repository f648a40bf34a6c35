/// <summary>
/// Ladder positions numbered one to three; zero is unnamed.
/// </summary>
public enum LadderPositionType
{
    Outside = 1,
    King = 2,
    Evolute = 3
}
