/// <summary>
/// Three avatar transfer cases numbered one to three; zero names no member.
/// </summary>
public enum AvatarTransferType
{
    RewardTransferToTicket = 1,
    OldTransferToTicketNotInList = 2,
    OldTransferToTicketInList = 3
}
