/*
 * System mail whose title and content pass through ExtensionFunction.ReplaceSymbol. Reward mail
 * always counts as unread and is never marked read by SetReadState.
 */
using System.Collections.Generic;

public class MailSystemInfo : MailInfoBase
{
	public override string GetTitle()
	{
		return ExtensionFunction.ReplaceSymbol(this.Title);
	}

	public override string GetContent()
	{
		return ExtensionFunction.ReplaceSymbol(this.Content);
	}

	public override UserInfo GetUserInfo()
	{
		return default(UserInfo);
	}

	public override bool HasReward()
	{
		return this.SystemMailType == SystemMailType.Reward;
	}

	public override bool IsNoRead()
	{
		return this.HasReward() || !this.IsRead;
	}

	public void SetReadState()
	{
		// Non-reward mail is marked read once, and its id is added to MailManagerNew's
		// readMailList; later calls add nothing.
		if (!this.HasReward() && !this.IsRead)
		{
			SingletonBase<MailManagerNew>.getInstance().readMailList.Add(this.MailId);
			this.IsRead = true;
		}
	}

	public override List<RewardLocalBase> GetRewardList()
	{
		return this.RewardList;
	}

	public override int SelfSort()
	{
		if (this.SystemMailType == SystemMailType.Notice)
		{
			// Unread notices and all non-notice mail sort as 1, while read notices sort as 0.
			return (!this.IsRead) ? 1 : 0;
		}
		return 1;
	}

	public SystemMailType SystemMailType;

	public string Title;

	public string Content;

	public string[] Param;

	public List<RewardLocalBase> RewardList = new List<RewardLocalBase>();
}
