/*
 * Holds one gift row read from an XML config element and expands its reward text into reward
 * objects. initWithXml fills the properties from attributes, GetRewardLocalBases parses giftUiTips
 * again on each call, and DeepClone copies the scalar properties into a new instance.
 */
using System.Collections.Generic;
using System.Security;
using System;

public class DataGift
{
	public int giftId { get; set; }
	public string giftIcon { get; set; }
	public string giftName { get; set; }
	public int rewardId { get; set; }
	public string giftUiTips { get; set; }




    /// <summary>
    /// Each attribute must be present, and the two ids must be numeric; otherwise int.Parse throws,
    /// so a bad row stops loading instead of yielding zero.
    /// </summary>
    public void initWithXml(SecurityElement child) 
    {
		giftId = int.Parse(child.Attribute("gift_id"));
		giftIcon = child.Attribute("gift_icon");
		giftName = child.Attribute("gift_name");
		rewardId = int.Parse(child.Attribute("reward_id"));
		giftUiTips = child.Attribute("gift_ui_tips");
    }
    

    /// <summary>
    /// 获得所有奖励
    /// </summary>
    public List<RewardLocalBase> GetRewardLocalBases()
    {
        List<RewardLocalBase> tempRewardLocalBases = new List<RewardLocalBase>();
        // giftUiTips is a comma list of type_item_amount triples, so "1_1001_5" yields one reward
        // with type 1, id 1001 and amount 5; a fresh list is built on every call.
        string[] rewardStrs = giftUiTips.Split(',');
        for (int i = 0; i < rewardStrs.Length; ++i)
        {
            string[] rewardPartStrs = rewardStrs[i].Split('_');
            int typeId = int.Parse(rewardPartStrs[0]);
            int itemId = int.Parse(rewardPartStrs[1]);
            int amount = int.Parse(rewardPartStrs[2]);
            tempRewardLocalBases.Add(ResourceManager.PackRewardBasePara(new RewardItem
                {
                    rewardId = itemId,
                    rewardType = typeId,
                    rewardNum = amount
                }));
        }
        return tempRewardLocalBases;
    }	




    /// <summary>
    /// 深度克隆
    /// </summary>
    /// <param name="srcData">需要克隆的数据</param>
    public static DataGift DeepClone(DataGift srcData)
    {
        DataGift copyedData = new DataGift()
        {
        	giftId = srcData.giftId,
			giftIcon = srcData.giftIcon,
			giftName = srcData.giftName,
			rewardId = srcData.rewardId,
			giftUiTips = srcData.giftUiTips,
        };
        
        return copyedData;
    }
}
