/*
 * Handles the invite-friend protocol. SendMessageInvite packs command-specific arguments and posts
 * them, unless cached invite data can be reopened directly. RcvGetInvite rebuilds the player's
 * invite friend list from the reply and opens the invite popup. OpenInvite marks the data as
 * loaded, which is what lets later GetInviteBox requests skip the server. The reward replies
 * register OnRewardShow, a one-shot callback that unregisters itself when it shows the reward.
 */
using UnityEngine;
using System.Collections;
using DalsaRexO;
using System;
using System.Collections.Generic;
using UnityEngine.Events;

public class Message_InvitationFriend
{
    static Action om;

    public static void SendMessageInvite(short messageId,params object[] objs)
    {
        
        // Once invite data has been loaded, a GetInviteBox request reopens the popup from the
        // cached list and sends nothing.
        if (GameManager._Player.GetInvite().Inited&& messageId == CmdConstant.GetInviteBox)
        {
            //数据
            OpenInvite();
            return;
        }
       
        // objs are positional per command. InviteKey expects a short-id string in objs[0].
        // UseInviteBox expects an InviteBoxInfo, a friend id string and a callback tag. Too few
        // arguments or a failed cast throws, which the empty catch absorbs, so nothing is posted.
        try
        {
            Hashtable des = MessageUtil.PackHashMessageBase(messageId);
            object tag = null;
            switch (messageId)
            {
                case CmdConstant.InviteKey:
                    string userShortId = objs[0] as string;
                    des.Add("userShortId", userShortId);
                    break;
                case CmdConstant.UseInviteBox:
                    InviteBoxInfo inviteBox = objs[0] as InviteBoxInfo;
                    des.Add("reciveBoxCode", inviteBox.Id);
                    des.Add("reciveFriendId", (string)objs[1]); // InviteFriend.Id
                    tag = objs[2];
                    break;
            }
            // The tag is set only by UseInviteBox. RcvBoxReward later fetches it from
            // ServerLoadingManager under that command and calls it as a UnityAction.
            if (tag == null)
            {
                SingletonBase<HttpClient>.getInstance().post(des, messageId);
            }
            else
            {
                SingletonBase<HttpClient>.getInstance().post(des, messageId, tag);
            }
        }
        catch (Exception)
        {
            //do_nothing...
        }
    }

    public static void RcvGetInvite(Notification notify)
    {
        ByteMessage bm = notify.GetBm();
        if(MessageUtil.PackNormalMessage(out bm,notify))
        {
            GameManager._Player.GetInvite().InviteFriendInfos.Clear();
            GameManager._Player.GetInvite().IsRepay = bm.readByte() == 1;
            short friendCount = bm.readShort();
            for(int i=0; i < friendCount;i ++)
            {
                // Object initializers run in written order, so the reads go Id, Icon, VipId,
                // blue-VIP info, Name, matching the server layout.
                InviteFriendInfo info = new InviteFriendInfo()
                {
                    Id = bm.readString(),
                    Icon = bm.readString(),
                    VipId = bm.readInt(),
                    blueVipInfo = new QQBlueVipInfo(bm),
                    Name = bm.readString(),
                };

                // tn ends as the highest rabbit id seen and becomes the friend's Rate. For ids 3,
                // 1 and 5 the Rate is 5; with no entries it stays 0.
                int tn = 0;

                short rabiInfoCount = bm.readShort();
                for(int k=0 ; k <rabiInfoCount;k++)
                {
                    int rabbitId = bm.readInt();
                    bool used = bm.readByte() == 1;
                    if (rabbitId > tn)
                    {
                        tn = rabbitId;
                    }
                    // Only boxes whose Id matches are updated, becoming Got with the received Used
                    // flag. Ids with no matching box affect only the Rate.
                    for (int j=0; j < info.Boxes.Length ;j++)
                    {
                        if (rabbitId == info.Boxes[j].Id)
                        { 
                            info.Boxes[j].Used = used;
                            //只有拿到了才会存储
                            info.Boxes[j].Got = true;
                        }
                    }
                }
                info.Rate = tn;
                GameManager._Player.GetInvite().InviteFriendInfos.Add(info);
            }
            OpenInvite();
        }
    }
    static void OpenInvite()
    {
        LuaCavManager.PushCavNode(UIRootType.PopInvite, null, delegate () {
            GameManager._Player.GetInvite().ViewAction(InviteActType.GetInvite);
        });
        GameManager._Player.GetInvite().Inited = true;
    }

    /// <summary>
    /// OnRewardShow is registered before the stored callback runs, so it is in place for the reward
    /// event that follows.
    /// </summary>
    public static void RcvBoxReward(Notification notify)
    {
        ByteMessage bm = notify.GetBm();
        if (MessageUtil.PackNormalMessage(out bm,notify))
        {
            UnityAction onBoxUsed = SingletonBase<ServerLoadingManager>.getInstance().GetParas(CmdConstant.UseInviteBox) as UnityAction;

            ResourceManager.ResisterRewardEvt(OnRewardShow);
            if (onBoxUsed != null)
                onBoxUsed();
        }
    }


    public static void RcvRepay(Notification notify)
    {
        ByteMessage bm = notify.GetBm();
        if(MessageUtil.PackStatusMessage(out bm,notify))
        {
            GameManager._Player.GetInvite().IsRepay = true;
            ResourceManager.ResisterRewardEvt(OnRewardShow);
            GameManager._Player.GetInvite().ViewAction(InviteActType.RepayOk);
        }
    }

    /// <summary>
    /// Each reward entry is a type byte followed by id and amount ints. The entries are converted
    /// and passed to the invite view as the GetRepay result.
    /// </summary>
    public static void RcvGetRepay(Notification notify)
    {
        ByteMessage bm = notify.GetBm();
        if (MessageUtil.PackNormalMessage(out bm,notify))
        {
            List<RewardLocalBase> rewards = new List<RewardLocalBase>();
            
            short count = bm.readShort();
            for(int i=0; i < count;i ++)
            {
                RewardItem item;
                item = new RewardItem();
                item.rewardType = bm.readByte();
                item.rewardId = bm.readInt();
                item.rewardNum = bm.readInt();
                rewards.Add(ResourceManager.PackRewardBasePara(item));
            }
            GameManager._Player.GetInvite().ViewAction(InviteActType.GetRepay, rewards);
        }
    }

    static void OnRewardShow(RewardLocalCollection collection)
    {
        ResourceManager.UnResisterRewardEvt(OnRewardShow);
        //显示奖励
        DalsarexEventController.AddRewardInfoToPlan(collection , LanguageConstantType.btn_share);
    }
}
