/*
 * Friend-request mail: the title is the sender's name, the content is fixed localized text,
 * GetRewardList returns null, and SelfSort is 0.
 */
using System.Collections.Generic;

public class MailFriendApplyInfo : MailInfoBase
{
	public override int SelfSort()
	{
		return 0;
	}

	public override string GetTitle()
	{
		return base.userInfo.name;
	}

	public override string GetContent()
	{
		return ExtensionFunction.GetLanguage("msg_addfriend");
	}

	public override UserInfo GetUserInfo()
	{
		return base.userInfo;
	}

	public override List<RewardLocalBase> GetRewardList()
	{
		return null;
	}

	public int VipId;

	public int TableCode;
}
