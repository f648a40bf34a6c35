/// <summary>
/// Two guide kinds; Count equals two, their number.
/// </summary>
public enum GuideType
{
    WinLink,
    RewardPop,
    Count

}
