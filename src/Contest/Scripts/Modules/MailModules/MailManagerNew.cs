using System.Collections.Generic;
/// <summary>
/// Keeps one cached list, one unread count and one "needs server fetch" flag per mail type. Both
/// arrays are sized for exactly four types and are indexed through ExtensionFunction.ToIndex.
/// </summary>
public class MailManagerNew : SingletonBase<MailManagerNew>
{
    private int gainNumberInDay;

    public ItemInfosBase<MailInfoBase> applyList = new ItemInfosBase<MailInfoBase>();
    public ItemInfosBase<MailInfoBase> friendGiftList = new ItemInfosBase<MailInfoBase>();
    public ItemInfosBase<MailInfoBase> systemList = new ItemInfosBase<MailInfoBase>();
    public ItemInfosBase<MailInfoBase> levelUnlockList = new ItemInfosBase<MailInfoBase>();
    public List<string> readMailList = new List<string>();
    private bool[] mailNeedInitState = { true, true, true, true };
    private int[] mailNoReadNumbers = new int[4];

    private MailListType currentType = MailListType.Apply;

    public MailManagerNew() { }

    /// <summary>
    /// 为luainterface提供接口
    /// </summary>
    /// <returns></returns>
    public MailManagerNew getInstanceLua()
    {
        return getInstance();
    }

    #region interface

    public int GetGainNumberInDay()
    {
        // The stored count can drop below zero because MailAllOk subtracts a whole list size, so
        // callers always see at least 0.
        return gainNumberInDay < 0 ? 0 : gainNumberInDay;
    }

    public void SetGainNumberInDay(int number)
    {
        gainNumberInDay = number;
    }

    public MailListType GetCurrentType()
    {
        return currentType;
    }

    public MailInfoBase GetInfo(int index)
    {
        ItemInfosBase<MailInfoBase> list = GetList(currentType);
        // GetList returns null for a type outside its four cases, so this method and GetListCount
        // throw there. GetMailCount and HasMail are the versions that tolerate null.
        return list[index];
    }

	// 打开邮箱，自动到达消息最多的面板
	public void OpenMail()
	{
		MailListType type = GetOpenType();
		Message_Mail.GetMailList(type);
	}
	 
    public void ChangePanel(MailListType type)
    {
        // A type is fetched from the server until MailListDone clears its flag; after that the
        // cached list is shown without a request. ResetInitState makes every type fetch again.
        if (GetInitState(type))
        {
            Message_Mail.GetMailList(type);
        }
        else
        {
            MailListDone(type);
        }
    }

    public int GetListCount(MailListType type)
    {
        return GetList(type).Count;
    }

    public MailListType GetOpenType()
    {
        int maxNum = 0;
        int index = 0;
        // The strict ">" keeps the earlier slot on ties, and when every count is zero the loop
        // leaves index 0.
        for (int i = 0; i < mailNoReadNumbers.Length; i++)
        {
            if (mailNoReadNumbers[i] > maxNum)
            {
                index = i;
                maxNum = mailNoReadNumbers[i];
            }
        }
        // Slot i maps back to enum value i + 1, the same conversion TotalNoReadNum uses.
        return (MailListType)(index + 1);
    }

    private void MailPushAddNumNoCheck(MailListType type)
    {
        mailNoReadNumbers[ExtensionFunction.ToIndex(type)]++;
    }

    //通用接口
    public ItemInfosBase<MailInfoBase> GetList(MailListType type)
    {
        switch (type)
        {
            case MailListType.Apply:
                return applyList;
            case MailListType.Gift:
                return friendGiftList;
            case MailListType.System:
                return systemList;
            case MailListType.Unlock:
                return levelUnlockList;
            default:
                return null;
        }
    }

    public void MailListDone(MailListType type)
    {
        currentType = type;
        // Refreshes the mail canvas when it is already current instead of pushing a second one.
        if (LuaCavManager.CurrType == UIRootType.PopMail)
        {
            ResetUI();
        }
        else
        {
            LuaCavManager.PushCavNode(UIRootType.PopMail);
        }
        // The flag is cleared after the UI update, so later ChangePanel calls for this type use
        // the cached list.
        mailNeedInitState[ExtensionFunction.ToIndex(type)] = false;
    }

    public void MailSuccess(MailListType type, MailOpType opType, MailInfoBase info = null)
    {
        switch (opType)
        {
            case MailOpType.Agree:
                DoMailOk(info);
                break;
            case MailOpType.Ignore:
                DeleteMail(info);
				SingletonBase<GameManager>.getInstance().ShowUITip("tip_friendmail_ok");
                RefreshUINoRefill();
                break;
            case MailOpType.AllAgree:
                MailAllOk(type);
                break;
            case MailOpType.AllIgnore:
                // Ignore-all never clears system mail, but the recount below still runs for it.
                if (type != MailListType.System)
                {
                    ItemInfosBase<MailInfoBase> list = GetList(type);
                    list.Clear();
					SingletonBase<GameManager>.getInstance().ShowUITip("tip_friendmail_ok");
                    ResetUI();
                }
                break;
        }
        // Unread counts are recomputed after every operation, including ones that removed a single
        // mail.
        CountMailNoReadNum(type);
        
    }
    
    private void DoMailOk(MailInfoBase info)
    {
        if (info == null)
            return;
        switch (info.MailType)
        {
            case MailListType.Apply:
                DeleteMail(info);
                SingletonBase<GameManager>.getInstance().ShowUITip(ExtensionFunction.GetLanguage("tip_friend_success"));
                break;
            case MailListType.Gift:
                DeleteMail(info);
                FriendGiftGainOk();
                SingletonBase<GameManager>.getInstance().ShowUITip(ExtensionFunction.GetLanguage("tip_carrot_ok"));
                break;
            case MailListType.Unlock:
                // Unlock mails must be MailUnlockInfo, or this cast throws.
                MailUnlockInfo unlockInfo = (MailUnlockInfo)info;
                if (unlockInfo.IsAsk)
                    SingletonBase<GameManager>.getInstance().ShowUITip(ExtensionFunction.GetLanguage("tip_star_give"));
                else
                    SingletonBase<GameManager>.getInstance().ShowUITip(ExtensionFunction.GetLanguage("tip_star_ok"));
                DeleteMail(info);
                break; 
            case MailListType.System:
                DeleteMail(info);
                LuaCavManager.PopCavNode(UIRootType.PopMailDetail, null);
                GameManager.RegisterRwdPanel(string.Empty);
                break;
        }
        // Single-mail operations refresh without refill, while the bulk paths use ResetUI.
        RefreshUINoRefill();
    }

	public void FewMailSucess(List<string> okList, MailListType type)
	{
		ItemInfosBase<MailInfoBase> list = GetList(type);
		for (int i = 0; i < okList.Count; i++)
		{
			for (int j = 0; j < list.Count; j++)
			{
				if (list[j].MailId == okList[i])
				{
					list.Remove(list[j]);
				}
			}
		}
		SingletonBase<GameManager>.getInstance().ShowUITip("tip_friendmail_ok");
		ResetUI();
	}

    private void MailAllOk(MailListType type)
    {
        ItemInfosBase<MailInfoBase> list = GetList(type);
        switch (type)
        {
            case MailListType.Apply:
                list.Clear();
                SingletonBase<GameManager>.getInstance().ShowUITip(ExtensionFunction.GetLanguage("tip_friendmail_ok"));
                break;
            case MailListType.Gift:
                // Subtract before Clear, because Clear drops Count to zero. For example, 5 left
                // today with 3 gifts claimed leaves 2.
                gainNumberInDay -= list.Count;
                list.Clear();
                SingletonBase<GameManager>.getInstance().ShowUITip(ExtensionFunction.GetLanguage("tip_carrot_allok"));
                break;
            case MailListType.System:
                // Only system mails that still carry rewards are dropped; mails without rewards
                // stay.
                GainAllSystemRewardDone();
                SingletonBase<GameManager>.getInstance().ShowUITip(ExtensionFunction.GetLanguage("tip_get_all_reward"));
                break;
            case MailListType.Unlock:
                list.Clear();
                SingletonBase<GameManager>.getInstance().ShowUITip(ExtensionFunction.GetLanguage("tip_friendmail_ok"));
                break;
        }
        ResetUI();
    }

    // 领取全部奖励ok，只保留没有奖励的mail
    public void GainAllSystemRewardDone()
    {
        ItemInfosBase<MailInfoBase> list = GetList(MailListType.System);
        // Kept mails go into a new list that is swapped in with Set, so nothing is removed while
        // the loop walks the list.
        List<MailInfoBase> newList = new List<MailInfoBase>();
        for (int i = 0; i < list.Count; i++)
        {
			if (!list[i].HasReward())
			{
				newList.Add(list[i]);
			}
        }
        list.Set(newList);
    }

    private void DeleteMail(MailInfoBase info)
    {
        if (info == null)
            return;
        // The list comes from the mail's own type, not currentType, so this works while another
        // panel is shown.
        ItemInfosBase<MailInfoBase> list = GetList(info.MailType);
        list.Remove(info);
    }

    public void FriendGiftGainOk()
    {
        gainNumberInDay--;
    }

    public int TotalNoReadNum()
    {
        int num = 0;
        // Fixed at four types, matching the size of mailNoReadNumbers.
        for (int i = 0; i < 4; i++)
        {
            num += GetMailNoReadNum((MailListType)(i + 1));
        }
        return num;
    }

    public int GetMailCount(MailListType type)
    {
        ItemInfosBase<MailInfoBase> list = GetList(type);
        return list == null ? 0 : list.Count;
    }

    public bool HasMail(MailListType type)
    {
        ItemInfosBase<MailInfoBase> list = GetList(type);
        return list != null && list.Count > 0;
    }

    public bool HasRewardMail()
    {
        ItemInfosBase<MailInfoBase> list = GetList(MailListType.System);
        for (int i=0;i<list.Count;i++)
        {
            if (list[i].HasReward())
            {
                return true;
            }
        }
        return false;
    }

    //强制已读未读数，平时需小心
    public void ForceMailNoReadNum(MailListType type, int noReadNum)
    {
        mailNoReadNumbers[ExtensionFunction.ToIndex(type)] = noReadNum;
    }

    /// <summary>
    /// 将各个mail列表中展示的未读信息计算
    /// </summary>
    public void CountMailNoReadNum(MailListType type)
    {
        // Non-system lists count every held mail as unread; for system mail only those whose
        // IsNoRead is true count.
        if (type == MailListType.System)
        {
            CountSystemMailNoReadNum();
        }
        else
        {
            ForceMailNoReadNum(type, GetList(type).Count);
        }
    }

    private void CountSystemMailNoReadNum()
    {
        int num = 0;
        ItemInfosBase<MailInfoBase> list = GetList(MailListType.System);

        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].IsNoRead())
            {
                num++;
            }
        }

        ForceMailNoReadNum(MailListType.System, num);
    }

    public int GetMailNoReadNum(MailListType type)
    {
        return mailNoReadNumbers[ExtensionFunction.ToIndex(type)];
    }

    public void SendMailAll(MailOpType opType)
    {
        // Acts on the panel shown last and passes no single mail. The system case ignores opType
        // and requests all rewards.
        switch (currentType)
        {
            case MailListType.Apply:
                Message_Mail.SendApplyMail(opType, null);
                break;
            case MailListType.Gift:
                Message_Mail.SendGiftMail(opType, null);
                break;
            case MailListType.System:
                Message_Mail.GetAllReward();
                break;
            case MailListType.Unlock:
                Message_Mail.SendUnlockMail(opType, null);
                break;
        }
    }

    public void SendReadMailList()
    {
        Message_Mail.ReadMail(readMailList);
    }

    public bool GetInitState(MailListType type)
    {
	    return mailNeedInitState[ExtensionFunction.ToIndex(type)];
    }

    public void ResetInitState()
    {
        for (int i = 0; i < mailNeedInitState.Length; i++)
        {
            mailNeedInitState[i] = true;
        }
    }

    #endregion


    #region push

    public void GetMailPush(MailInfoBase info)
    {
        if (info == null)
            return;
        ItemInfosBase<MailInfoBase> list = GetList(info.MailType);
        // A push for a MailId already held is dropped, so the unread count is not raised twice.
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].MailId == info.MailId)
            {
                return;
            }
        }
        // The count is raised by one here rather than recomputed from the list.
        MailPushAddNumNoCheck(info.MailType);
        list.Add(info);
        list.Sort();
    }

    public void ResetUI()
    {
        LuaCavManager.RefreshCanvas(UIRootType.PopMail, 1);
    }

	public void RefreshUINoRefill()
	{
		LuaCavManager.RefreshCanvas(UIRootType.PopMail, 0);
	}
    
    #endregion
}
