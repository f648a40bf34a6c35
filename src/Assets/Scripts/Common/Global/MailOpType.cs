/// <summary>
/// Actions on mail, one at a time or all at once, numbered 0 to 3.
/// </summary>
public enum MailOpType
{
    Agree,
    Ignore,
    AllAgree,
    AllIgnore
}
