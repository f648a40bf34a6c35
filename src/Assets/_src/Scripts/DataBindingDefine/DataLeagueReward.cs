/*
 * Holds one league reward row from an XML element and builds its reward list during loading.
 * initWithXml parses the attributes, then turns each comma-separated piece of scoreUiReward into a
 * RewardItem and packs it through ResourceManager.
 */
using System.Collections.Generic;
using System.Security;
using System;

public class DataLeagueReward
{


    public List<RewardLocalBase> rewardList = new List<RewardLocalBase>();
	public int leagueId { get; set; }
	public int leagueType { get; set; }
	public int leagueRank { get; set; }
	public string scoreUiReward { get; set; }
	public int rewardId { get; set; }
	public int leagueAdvantage { get; set; }




    public void initWithXml(SecurityElement child) 
    {
		leagueId = int.Parse(child.Attribute("league_id"));
		leagueType = int.Parse(child.Attribute("league_type"));
		leagueRank = int.Parse(child.Attribute("league_rank"));
		scoreUiReward = child.Attribute("score_ui_reward");
		rewardId = int.Parse(child.Attribute("reward_id"));
		leagueAdvantage = int.Parse(child.Attribute("league_advantage"));
        // Clearing first means loading the same instance again replaces the rewards instead of
        // appending duplicates.
        rewardList.Clear();
        string[] rewards = this.scoreUiReward.Split(',');
        for (int i = 0; i < rewards.Length; ++i)
        {
            rewardList.Add(ResourceManager.PackRewardBasePara(new RewardItem(rewards[i])));
        }
    }
    



    /// <summary>
    /// 深度克隆
    /// </summary>
    /// <param name="srcData">需要克隆的数据</param>
    public static DataLeagueReward DeepClone(DataLeagueReward srcData)
    {
        DataLeagueReward copyedData = new DataLeagueReward()
        {
        	leagueId = srcData.leagueId,
			leagueType = srcData.leagueType,
			leagueRank = srcData.leagueRank,
			scoreUiReward = srcData.scoreUiReward,
			rewardId = srcData.rewardId,
			leagueAdvantage = srcData.leagueAdvantage,
        };
        // The clone gets its own list holding the same entries as the source, so adding or
        // removing entries on one leaves the other unchanged.
        copyedData.rewardList.AddRange(srcData.rewardList);
        
        return copyedData;
    }
}
