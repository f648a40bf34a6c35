/// <summary>
/// Day, night and the two transitions, numbered one to four; zero is unnamed.
/// </summary>
public enum HomeTimeType
{
    Day = 1, Night = 2, Day2Night = 3, Night2Day = 4
}
