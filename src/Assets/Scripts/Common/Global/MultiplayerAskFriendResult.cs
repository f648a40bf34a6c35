// The server's answer code; the tip shown is gvg_tip0<code>.
public enum MultiplayerAskFriendResult
{
    Ok = 0,
    Offline,
    HeHasTeam,
    Refuse,
    Offline2,
    RankValid
}
