/// <summary>
/// Star-invite mail: when IsAsk is set it shows a request naming LevelId with the accept text;
/// otherwise it shows a reward message naming the sender with the other button text.
/// </summary>
public class MailUnlockInfo : MailFriendApplyInfo
{
	public override string GetContent()
	{
		if (this.IsAsk)
		{
			return string.Format(SingletonBase<ConfigDataModel>.getInstance().GetBpWordById("tip_invite_star_1"), this.LevelId);
		}
		return string.Format(SingletonBase<ConfigDataModel>.getInstance().GetBpWordById("msg_star_invite_reward"), base.userInfo.name);
	}

	public override string GetAgreeBtnString()
	{
		string result;
		if (this.IsAsk)
		{
			result = ExtensionFunction.GetLanguage("msg_addfriend_ok");
		}
		else
		{
			result = ExtensionFunction.GetLanguage("mission_tip_17");
		}
		return result;
	}

	public int LevelId;

	public bool IsAsk;
}
