/*
 * Holds one endless-mode rank reward band read from an XML element. initWithXml resolves the UI
 * name through ConfigDataModel, builds the reward collection from rankUiReward, and parses
 * rank_range into rankRangeVec, which IsInRange checks ranks against.
 */
using UnityEngine;
using System;
using System.Security;

public class DataEndlessRankReward
{
	//UI界面ui_word需要的数据
	public string rankUIName;
	public RewardLocalCollection collection;
	public Vector2 rankRangeVec;
	public DataEndlessRankReward()
    {
        
    }

    public int rankId { get; set; }

    public int rankType { get; set; }

    public string rankRange { get; set; }

    public int rankReward { get; set; }

    public string rankUiReward { get; set; }

	//返回是否在某名次阶段内
	public bool IsInRange(int rankNo)
	{
		// A band that starts above 1000 matches every rank above 1000, whatever its upper bound.
		// Otherwise both ends are inclusive, so a range of "4,10" matches ranks 4 through 10.
		if (rankRangeVec.x > 1000 && rankNo > 1000) {
			return true;
		}
		return rankNo >= rankRangeVec.x && rankNo <= rankRangeVec.y;
	}

    public void initWithXml(SecurityElement child)
    {
		rankId = int.Parse(child.Attribute("rank_id"));
		rankType = int.Parse(child.Attribute("rank_type"));
		rankRange = child.Attribute("rank_range");
		rankReward = int.Parse(child.Attribute("rank_reward"));
		rankUiReward = child.Attribute("rank_ui_reward");

		rankUIName = child.Attribute("rank_ui_name");
		// The attribute value is replaced by its looked-up word, so rankUIName holds that text and
		// DeepClone copies the text.
		rankUIName = SingletonBase<ConfigDataModel>.getInstance().GetBpWordById(rankUIName);
       
		//reward
		collection = new RewardLocalCollection(rankUiReward);
		//range
		String[] arr = rankRange.Split(',');
		rankRangeVec = new Vector2(
			int.Parse(arr[0]),
			int.Parse(arr[1])
			);
    }

    public static DataEndlessRankReward DeepClone(DataEndlessRankReward srcData)
    {
        return new DataEndlessRankReward
        {
            rankId = srcData.rankId,
            rankType = srcData.rankType,
            rankRange = srcData.rankRange,
            rankReward = srcData.rankReward,
            rankUiReward = srcData.rankUiReward,
            rankUIName = srcData.rankUIName,
            rankRangeVec = srcData.rankRangeVec,
            collection = srcData.collection != null ? new RewardLocalCollection(srcData.rankUiReward) : null,
        };
    }
}
