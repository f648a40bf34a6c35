/*
 * Base class for mailbox entries. Subclasses supply the title, content, sender and rewards, while
 * CompareTo gives the sort order: higher SelfSort first, then newer SendTime first.
 */
using System;
using System.Collections.Generic;

public abstract class MailInfoBase : IComparable<MailInfoBase>
{
	public virtual string GetAgreeBtnString()
	{
		return ExtensionFunction.GetLanguage("msg_addfriend_ok");
	}

	public virtual bool HasReward()
	{
		return false;
	}

	public virtual bool IsNoRead()
	{
		return true;
	}

	public abstract string GetTitle();

	public abstract string GetContent();

	public abstract UserInfo GetUserInfo();

	public abstract List<RewardLocalBase> GetRewardList();

	public virtual int SelfSort()
	{
		return 0;
	}

	public int CompareTo(MailInfoBase o)
	{
		// The comparison is reversed to sort descending, so SelfSort 1 comes before 0; equal
		// values fall through to time, where a larger SendTime comes first.
		if (this.SelfSort() > o.SelfSort())
		{
			return -1;
		}
		if (this.SelfSort() < o.SelfSort())
		{
			return 1;
		}
		return this.CompareTime(o);
	}

	private int CompareTime(MailInfoBase o)
	{
		if (this.SendTime > o.SendTime)
		{
			return -1;
		}
		if (this.SendTime < o.SendTime)
		{
			return 1;
		}
		return 0;
	}

	public string MailId;

	public QQBlueVipInfo blueVipInfo = new QQBlueVipInfo();

	public UserInfo userInfo = default(UserInfo);

	public long SendTime;

	public bool IsRead;

	public MailListType MailType;
}
