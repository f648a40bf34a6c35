/*
 * Builds mail requests as hashtables posted with numbered action codes, and decodes binary replies
 * and server pushes into the mail manager singleton. These cover list fetches, apply, gift and
 * unlock actions, system reward claims and read marks. A send hands context to the post call, and
 * the reply handler fetches it back from the loading manager under the same code, so object array
 * order must match on both sides. The private readers consume a ByteMessage field by field in a
 * fixed order that must stay in step with the server layout.
 */
using System.Collections;
using System.Collections.Generic;

public static class Message_Mail
{
    /// <summary>
    /// Every use fetches the singleton; all list state read or written here lives on that manager.
    /// </summary>
    private static MailManagerNew mg
    {
        get
        {
            return SingletonBase<MailManagerNew>.getInstance();
        }
    }

    public static void GetMailList(MailListType type)
    {
        Hashtable htpost = new Hashtable();
        htpost.Add("actId", "5005");
        htpost.Add("userId", GameManager._Player.PlayerId);
        htpost.Add("mailType", (int)type);
        SingletonBase<HttpClient>.getInstance().post(htpost, (short)5005, null);
    }

    /// <summary>
    /// The first byte picks which list the reply fills; that list is cleared and refilled, so a
    /// reply replaces rather than appends. An unknown type byte reads no list, yet the recount and
    /// done notice after the switch still run.
    /// </summary>
    public static void RcvMaillList(Notification notify)
    {
        ByteMessage bm = notify.GetBm();
        byte listTypeB = bm.readByte();
        MailListType listType = (MailListType)listTypeB;
        short len = 0;
        //列表
        switch (listType)
        {
            case MailListType.Apply:
                mg.applyList.Clear();

                len = bm.readShort();
                for (int i = 0; i < len; i++)
                {
                    mg.applyList.Add(readMailFriendApplyData(bm));
                }
                mg.applyList.Sort();
                break;
            case MailListType.Gift:
                mg.friendGiftList.Clear();

                len = bm.readShort();
                for (int i = 0; i < len; i++)
                {
                    mg.friendGiftList.Add(readMailFriendGiftData(bm));
                }
                mg.friendGiftList.Sort();

                // Gift replies carry two ints after the records, and both are read in this order
                // to keep the stream aligned.
                mg.SetGainNumberInDay(bm.readInt());

                int freeGainLastTime = bm.readInt();

                break;
            case MailListType.System:
                mg.systemList.Clear();

                len = bm.readShort();
                for (int i = 0; i < len; i++)
                {
                    mg.systemList.Add(readMailSystemData(bm));
                }
                mg.systemList.Sort();
                break;
            case MailListType.Unlock:
                mg.levelUnlockList.Clear();

                len = bm.readShort();
                for (int i = 0; i < len; i++)
                {
                    mg.levelUnlockList.Add(readMailUnlockInfo(bm));
                }
                mg.levelUnlockList.Sort();
                break;
        }
        mg.CountMailNoReadNum(listType);
        mg.MailListDone(listType);
    }

    /// <summary>
    /// 申请列表响应
    /// </summary>
    /// <param name="type">MailOpType: agree, refuse, black</param>
    public static void SendApplyMail(MailOpType type, MailInfoBase info = null)
    {
        // Nothing is sent when the apply list is empty, and without info no operateMailId is
        // added, so the request names no single mail.
        if (!mg.HasMail(MailListType.Apply))
        {
            return;
        }
        Hashtable htpost = new Hashtable();
        htpost.Add("actId", "5006");
        htpost.Add("userId", GameManager._Player.PlayerId);
        int param = (int)type;
        if (info != null)
        {
            htpost.Add("operateMailId", info.MailId);
        }
        // System.Convert.ToByte throws OverflowException for values outside 0 to 255.
        byte paramB = System.Convert.ToByte(param);
        htpost.Add("operateType", paramB);

        // RcvApplyMail indexes this array as type then info; the unlock request uses the reverse
        // order.
        SingletonBase<HttpClient>.getInstance().post(htpost, (short)5006, new object[] { type, info });
    }

    public static void RcvApplyMail(Notification notify)
    {
        // Pulls back the array passed with the 5006 send; para[1] may be null when no mail was
        // given.
        object[] para = SingletonBase<ServerLoadingManager>.getInstance().GetParas(5006) as object[];
        MailOpType type = (MailOpType)((int)para[0]);
        MailInfoBase info = para[1] as MailInfoBase;
        ByteMessage bm = notify.GetBm();
        ReadMailOp(info, type, MailListType.Apply, bm);
    }

    /// <summary>
    /// 赠送/领取列表响应
    /// </summary>
    /// <param name="type"></param>
    public static void SendGiftMail(MailOpType type, MailInfoBase info = null)
    {
        // Same empty-list guard as the apply request, but here the type is cast directly to byte
        // instead of going through Convert.
        if (!mg.HasMail(MailListType.Gift))
        {
            return;
        }
        Hashtable htpost = new Hashtable();
        htpost.Add("actId", "5007");
        htpost.Add("userId", GameManager._Player.PlayerId);
        htpost.Add("operateType", (byte)((int)type));
        if (info != null)
        {
            htpost.Add("operateMailId", info.MailId);
        }
        SingletonBase<HttpClient>.getInstance().post(htpost, (short)5007, new object[] { type, info });
    }

    public static void RcvGiveAndRecive(Notification notify)
    {
        object[] para = SingletonBase<ServerLoadingManager>.getInstance().GetParas(5007) as object[];
        MailOpType type = (MailOpType)((int)para[0]);
        MailInfoBase info = para[1] as MailInfoBase;
        ByteMessage _bm = notify.GetBm();
        ReadMailOp(info, type, MailListType.Gift, _bm);
    }

    /// <summary>
    /// 领取系统邮件
    /// </summary>
    /// <param name="info"></param>
    public static void GainSystemMailReward(MailInfoBase info)
    {
        Hashtable htpost = new Hashtable();
        htpost.Add("actId", "5008");
        htpost.Add("userId", GameManager._Player.PlayerId);
        htpost.Add("mailId", info.MailId);

        // The mail object travels with the request so the reply can mark that same mail done.
        SingletonBase<HttpClient>.getInstance().post(htpost, (short)5008, info);
    }

    public static void RcvGainSystemMailReward(Notification notify)
    {
        ByteMessage _bm;
        // Only a reply that PackNormalMessage accepts marks the mail; otherwise the list is left
        // as is.
        if (MessageUtil.PackNormalMessage(out _bm, notify))
        {
            MailInfoBase info = SingletonBase<ServerLoadingManager>.getInstance().GetParas(5008) as MailInfoBase;

            mg.MailSuccess(MailListType.System, MailOpType.Agree, info);
        }
    }

    /// <summary>
    /// 领取系统邮件-全部
    /// </summary>
    public static void GetAllReward()
    {
        // The claim-all request goes out only when the manager reports a reward mail; its reply
        // marks the system list with AllAgree and no single mail.
        if (mg.HasRewardMail())
        {
            MessageUtil.Post(5022, null, null);
        }
    }

    public static void RcvAllReciveReward(Notification notify)
    {
        ByteMessage _bm;
        if (MessageUtil.PackNormalMessage(out _bm, notify))
        {
            mg.MailSuccess(MailListType.System, MailOpType.AllAgree, null);
        }
    }

    /// <summary>
    /// 解锁关卡同意/忽略
    /// </summary>
    /// <param name="type"></param>
    /// <param name="info"></param>
    public static void SendUnlockMail(MailOpType type, MailInfoBase info = null)
    {
        if (!mg.HasMail(MailListType.Unlock))
        {
            return;
        }
        Hashtable htpost = MessageUtil.PackHashMessageBase(5017);
        htpost.Add("operateType", (byte)type);
        // Only Agree and Ignore name a mail and they dereference info, so callers must pass a mail
        // for those two types; other types send just the operation byte.
        if (type == MailOpType.Agree || type == MailOpType.Ignore)
        {
            htpost.Add("operateMailId", info.MailId);
        }
        SingletonBase<HttpClient>.getInstance().post(htpost, (short)5017, new object[] { info, type });
    }

    public static void RcvUnlockMail(Notification notify)
    {
        ByteMessage _bm = notify.GetBm();
        // This array is info then type, matching the unlock send; swapping either side breaks the
        // cast.
        object[] para = SingletonBase<ServerLoadingManager>.getInstance().GetParas(5017) as object[];
        MailInfoBase info = para[0] as MailInfoBase;
        MailOpType type = (MailOpType)((int)para[1]);

        ReadMailOp(info, type, MailListType.Unlock, _bm);
    }

    #region push
    public static void RcvPushApplyMail(Notification notify)
    {
        // Each push is decoded with the same reader the list reply uses, so a push carries the
        // layout of one list entry.
        ByteMessage bm = notify.GetBm();
        MailFriendApplyInfo info = readMailFriendApplyData(bm);

        mg.GetMailPush(info);
    }

    public static void RcvGiveVit(Notification notify)
    {
        ByteMessage bm = notify.GetBm();
        MailFriendGiftInfo info = readMailFriendGiftData(bm);

        mg.GetMailPush(info);
    }

    public static void RcvSysMailPush(Notification notify)
    {
        ByteMessage bm = notify.GetBm();
        MailSystemInfo info = readMailSystemData(bm);

        mg.GetMailPush(info);
    }

    public static void RcvUnlockPush(Notification notify)
    {
    }
    #endregion

    #region others
    /// <summary>
    /// 修改邮件为已读
    /// </summary>
    /// <param name="mailIds"></param>
    public static void ReadMail(List<string> mailIds)
    {
        // Ids are keyed by position: three ids go out as mailNumber 3 with mailId0, mailId1 and
        // mailId2.
        if (mailIds == null || mailIds.Count <= 0) return;

        Hashtable htpost = new Hashtable();
        htpost.Add("actId", "5012");
        htpost.Add("userId", GameManager._Player.PlayerId);
        int readNumber = mailIds.Count;
        htpost.Add("mailNumber", (short)readNumber);
        for (int i = 0; i < readNumber; i++)
        {
            htpost.Add("mailId" + i, mailIds[i]);
        }
        SingletonBase<HttpClient>.getInstance().post(htpost, (short)5012, null);
    }

    public static void RcvReadMail(Notification notify)
    {
        ByteMessage _bm;
        // Success only triggers a recount of unread mail in the system list.
        if (MessageUtil.PackNormalMessage(out _bm, notify))
        {
            //无返回
            SingletonBase<MailManagerNew>.getInstance().CountMailNoReadNum(MailListType.System);
        }
    }
    #endregion

    #region readPara
    private static MailFriendApplyInfo readMailFriendApplyData(ByteMessage bm)
    {
        // Field order is mail id, sender user block, VIP id, blue VIP block, table code, send
        // time; the gift and unlock readers share the first five fields and then diverge.
        MailFriendApplyInfo info = new MailFriendApplyInfo();
        info.MailId = bm.readString();
        info.MailType = MailListType.Apply;

        info.userInfo.PackNormal(bm);
        info.VipId = bm.readInt();
        info.blueVipInfo.Unpack(bm);

        info.TableCode = bm.readInt();
        info.SendTime = bm.readLong();

        return info;
    }

    private static MailFriendGiftInfo readMailFriendGiftData(ByteMessage bm)
    {
        MailFriendGiftInfo info = new MailFriendGiftInfo();
        info.MailId = bm.readString();
        info.MailType = MailListType.Gift;

        info.userInfo.PackNormal(bm);
        info.VipId = bm.readInt();
        info.blueVipInfo.Unpack(bm);

        info.TableCode = bm.readInt();
        // This byte, read before the send time, is the only field the gift reader adds to the
        // apply layout.
        info.GiveOrReceive = bm.readByte();
        info.SendTime = bm.readLong();

        return info;
    }

    /// <summary>
    /// 系统邮件
    /// </summary>
    /// <param name="bm"></param>
    /// <returns></returns>
    private static MailSystemInfo readMailSystemData(ByteMessage bm)
    {
        MailSystemInfo info = new MailSystemInfo();
        info.MailId = bm.readString();
        info.MailType = MailListType.System;
        // The type byte comes before the read flag but is used after it: 1 is a notice, 2 a reward
        // mail, and any other value reads nothing more, leaving title, content, params and send
        // time unset.
        byte type = bm.readByte();
        info.IsRead = bm.readBool();
        switch (type)
        {
            case 1:
                info.SystemMailType = SystemMailType.Notice;
                string titleCodeStr = bm.readString();
                string contentCodeStr = bm.readString();
                // Title and content arrive as codes and are turned into text through the config
                // word table.
                info.Title = SingletonBase<ConfigDataModel>.getInstance().GetBpWordById(titleCodeStr);
                info.Content = SingletonBase<ConfigDataModel>.getInstance().GetBpWordById(contentCodeStr);
                info.Param = ReadStringParam(bm);
                info.SendTime = bm.readLong();
                break;

            case 2:
                info.SystemMailType = SystemMailType.Reward;
                string titleCodeStr2 = bm.readString();
                string contentCodeStr2 = bm.readString();
                info.Title = SingletonBase<ConfigDataModel>.getInstance().GetBpWordById(titleCodeStr2);
                info.Content = SingletonBase<ConfigDataModel>.getInstance().GetBpWordById(contentCodeStr2);
                info.Param = ReadStringParam(bm);
                // Rewards come in groups: a group count, then per group a type byte and an entry
                // count, each entry an id and an amount. Two groups of 3 and 1 entries add 4
                // rewards, each carrying its group's type; one RewardItem is refilled for every
                // entry before PackRewardBasePara.
                short numList = bm.readShort();
                for (int i = 0; i < numList; i++)
                {
                    RewardItem item;
                    item = new RewardItem();
                    byte rewardType = bm.readByte();
                    short arrLeb = bm.readShort();
                    for (int j = 0; j < arrLeb; j++)
                    {
                        item.rewardType = rewardType;
                        item.rewardId = bm.readInt();
                        item.rewardNum = bm.readInt();

                        info.RewardList.Add(ResourceManager.PackRewardBasePara(item));
                    }
                }

                // Reward mail puts the send time after the reward groups, not after the params as
                // notices do.
                info.SendTime = bm.readLong();
                break;
            default:
                break;
        }
        return info;
    }

    private static string[] ReadStringParam(ByteMessage bm)
    {
        // A count of 0 yields an empty array, not null.
        short len = bm.readShort();
        string[] str = new string[len];
        for (int i = 0; i < len; i++)
        {
            str[i] = bm.readString();
        }
        return str;
    }

    private static MailUnlockInfo readMailUnlockInfo(ByteMessage bm)
    {
        MailUnlockInfo info = new MailUnlockInfo();
        info.MailId = bm.readString();
        info.MailType = MailListType.Unlock;

        info.userInfo.PackNormal(bm);
        info.VipId = bm.readInt();
        info.blueVipInfo.Unpack(bm);

        info.TableCode = bm.readInt();
        info.LevelId = bm.readInt();
        // A zero byte means IsAsk is true; any non-zero value gives false.
        info.IsAsk = bm.readByte() == 0 ? true : false;
        info.SendTime = bm.readLong();

        return info;
    }

    private static List<string> ReadMailOpFew(ByteMessage bm)
    {
        // Lists the ids the server handled when only part of an operation went through.
        short iMailNum = bm.readShort();
        List<string> mailIds = new List<string>();
        for (int i = 0; i < iMailNum; i++)
        {
            mailIds.Add(bm.readString());
        }
        return mailIds;
    }

    private static void ReadMailOp(MailInfoBase info, MailOpType type, MailListType listType, ByteMessage bm)
    {
        // Status 1 applies the operation to the given mail; status 2 is followed by an id list and
        // applies it to those mails only; any other status changes nothing here. Apply, gift and
        // unlock replies all come through this path.
        int result = MessageUtil.PackStatusMessage(bm);

        if (result == 1)
        {
            mg.MailSuccess(listType, type, info);
        }
        else if (result == 2)
        {
            List<string> mailIds = ReadMailOpFew(bm);
            mg.FewMailSucess(mailIds, listType);
        }
    }
    #endregion
}
