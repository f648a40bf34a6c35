/// <summary>
/// Quest states numbered 0 to 4, with None as the default value.
/// </summary>
public enum QuestState
{
    None,
    Cannot,
    Waiting,
    Gain,
    Already
}
