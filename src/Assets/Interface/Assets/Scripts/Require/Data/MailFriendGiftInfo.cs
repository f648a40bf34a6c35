/// <summary>
/// Friend gift mail: reuses friend-request mail with different content and button text, and exposes
/// the GiveOrReceive byte as MailGiveReciveType.
/// </summary>
public class MailFriendGiftInfo : MailFriendApplyInfo
{
	public MailGiveReciveType GiveReciveType
	{
		get
		{
			return (MailGiveReciveType)this.GiveOrReceive;
		}
	}

	public override string GetContent()
	{
		return ExtensionFunction.GetLanguage("msg_sendcarrot");
	}

	public override string GetAgreeBtnString()
	{
		return ExtensionFunction.GetLanguage("mission_tip_17");
	}

	public byte GiveOrReceive;
}
