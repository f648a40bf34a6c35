/*
 * Describes one invited friend: identity, icon, VIP data, progress rate and exactly four reward
 * boxes. Each box is given an Id from 1 to 4 and a copy of that Id's rewards from config.
 */
using System.Collections.Generic;

public class InviteFriendInfo
{
    public string Id;
    public string Icon;
    public int VipId;
    public string Name;
    public int Rate;
    public QQBlueVipInfo blueVipInfo;
    public InviteBoxInfo[] Boxes = new InviteBoxInfo[4];

    public InviteFriendInfo()
    {
        for (int i = 0; i < Boxes.Length; i++)
        {
            Boxes[i] = new InviteBoxInfo();
            // Box Ids start at 1. InviteFriendItem maps them back to slots with Id - 1.
            Boxes[i].Id = i + 1;
            Boxes[i].Rewards.Clear();
            var rewards = SingletonBase<ConfigDataModel>.getInstance().GetInviteReward(Boxes[i].Id);
            for (int j = 0;j<rewards.Count;j++)
            {
                Boxes[i].Rewards.Add(rewards[j]);
            }
        }
    }
}

public class InviteBoxInfo
{
    public int Id;
    /// <summary>
    /// Got marks a box as earned and Used marks it as claimed. A box can be opened only when Got is
    /// true and Used is false.
    /// </summary>
    public bool Used;
    public bool Got;
    public List<RewardLocalBase> Rewards = new List<RewardLocalBase>();
}
