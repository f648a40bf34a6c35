/// <summary>
/// System mail is either a notice (0) or a reward (1).
/// </summary>
public enum SystemMailType
{
    Notice,
    Reward
}
