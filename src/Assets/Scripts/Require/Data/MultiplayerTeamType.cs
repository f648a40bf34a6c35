// The side of a 3v3 player: seats 1-3 are blue, the rest red (MultiplayerUserInfo).
public enum MultiplayerTeamType
{
    Blue,
    Red
}
