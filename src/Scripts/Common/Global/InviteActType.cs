/// <summary>
/// Invite actions with explicit values zero to five, GetInvite being zero.
/// </summary>
public enum InviteActType
{
    GetInvite = 0,
    GetRepay = 1,
    RepayOk = 2,
    Invite = 3,
    RewardPreview = 4,
    RewardPreviewOver = 5,
}
