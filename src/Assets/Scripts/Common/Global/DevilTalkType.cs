/// <summary>
/// Talk kinds numbered one to four; zero names no member.
/// </summary>
public enum DevilTalkType
{
    DefaultRandom = 1,
    FlyRandom,
    Level,
    SingleRandom
}
