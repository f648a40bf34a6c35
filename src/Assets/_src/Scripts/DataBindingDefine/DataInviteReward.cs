/*
 * Builds one invite reward box from an XML element: its id, plus a reward list made by handing
 * each comma-separated entry of invite_reward_box_ui to ResourceManager.
 */
using System.Collections.Generic;
using System.Security;
using System;

public class DataInviteReward
{
    public int BoxId;
    public List<RewardLocalBase> Rewards = new List<RewardLocalBase>();

    public void initWithXml(SecurityElement child)
    {
        BoxId = int.Parse(child.Attribute("invite_reward_box_id"));
        string[] rarities = child.Attribute("invite_reward_box_ui").Split(',');
        for (int i = 0; i < rarities.Length; i++)
        {
            Rewards.Add(ResourceManager.PackRewardBasePara(ResourceManager.GetRewardFormatItemSimple(rarities[i])));
        }
    }
}
