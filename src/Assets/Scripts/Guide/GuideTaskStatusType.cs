/// <summary>
/// Guide task stages in order, Init being zero.
/// </summary>
public enum GuideTaskStatusType
{
    Init,
    Process,
    WaitForEnd
}
