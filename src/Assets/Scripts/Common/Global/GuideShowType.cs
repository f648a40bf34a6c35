/// <summary>
/// Guide display modes, with Dialog pinned to zero and the rest following.
/// </summary>
public enum GuideShowType
{
    Dialog = 0,
    ShowArrow,
    UnlockEffect,
    ShowReward,
    CreatePlayer,
    BackgroundAni
}
