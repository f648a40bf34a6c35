/*
 * Holds one season row from an XML config element. initWithXml keeps the times, names, description
 * and reward display text as raw strings and parses only seasonId, upDanIdRewardId,
 * endDanIdCondition and seasonEndRewardId as integers. DeepClone copies all eleven properties into
 * a new instance.
 */
using System.Security;
using System;

public class DataGvgSeason
{
	public int seasonId { get; set; }
	public string startTime { get; set; }
	public string endTime { get; set; }
	public string seasonName { get; set; }
	public string seasonDesc { get; set; }
	public string upDanIdCondition { get; set; }
	public string upDanIdUiReward { get; set; }
	public int upDanIdRewardId { get; set; }
	public int endDanIdCondition { get; set; }
	public string seasonEndUiReward { get; set; }
	public int seasonEndRewardId { get; set; }




    public void initWithXml(SecurityElement child) 
    {
		seasonId = int.Parse(child.Attribute("season_id"));
		// Times are left as text, so any date parsing or comparison happens wherever these strings
		// are used.
		startTime = child.Attribute("start_time");
		endTime = child.Attribute("end_time");
		seasonName = child.Attribute("season_name");
		seasonDesc = child.Attribute("season_desc");
		// upDanIdCondition stays a string while endDanIdCondition is parsed as an int, so the two
		// conditions are not held in the same form.
		upDanIdCondition = child.Attribute("up_dan_id_condition");
		upDanIdUiReward = child.Attribute("up_dan_id_ui_reward");
		upDanIdRewardId = int.Parse(child.Attribute("up_dan_id_reward_id"));
		endDanIdCondition = int.Parse(child.Attribute("end_dan_id_condition"));
		seasonEndUiReward = child.Attribute("season_end_ui_reward");
		seasonEndRewardId = int.Parse(child.Attribute("season_end_reward_id"));
    }
    



    /// <summary>
    /// 深度克隆
    /// </summary>
    /// <param name="srcData">需要克隆的数据</param>
    public static DataGvgSeason DeepClone(DataGvgSeason srcData)
    {
        DataGvgSeason copyedData = new DataGvgSeason()
        {
        	seasonId = srcData.seasonId,
			startTime = srcData.startTime,
			endTime = srcData.endTime,
			seasonName = srcData.seasonName,
			seasonDesc = srcData.seasonDesc,
			upDanIdCondition = srcData.upDanIdCondition,
			upDanIdUiReward = srcData.upDanIdUiReward,
			upDanIdRewardId = srcData.upDanIdRewardId,
			endDanIdCondition = srcData.endDanIdCondition,
			seasonEndUiReward = srcData.seasonEndUiReward,
			seasonEndRewardId = srcData.seasonEndRewardId,
        };
        
        return copyedData;
    }
}
