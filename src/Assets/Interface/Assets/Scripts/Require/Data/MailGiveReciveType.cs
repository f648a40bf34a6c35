// Whether a friend gift mail was given or received, read as a byte from the mail list (MailFriendGiftInfo).
public enum MailGiveReciveType
{
}
