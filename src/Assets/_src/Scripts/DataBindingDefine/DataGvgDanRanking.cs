/*
 * Holds one dan row from an XML config element: score bounds, several reward ids, score
 * adjustments, star counts, an icon name and a shadow color string. initWithXml fills every
 * property from the attribute with the matching snake_case name, and DeepClone copies them all
 * into a new instance; the type does no score arithmetic of its own.
 */
using System.Security;
using System;

public class DataGvgDanRanking
{
	public int gvgId { get; set; }
	public int danId { get; set; }
	public string danName { get; set; }
	public int scoreMin { get; set; }
	public int scoreMax { get; set; }
	public int winRewardId { get; set; }
	public int failRewardId { get; set; }
	public int resetDanId { get; set; }
	public int mvpAddScore { get; set; }
	public int comboAddScore { get; set; }
	public int prefectAddScore { get; set; }
	public int winAddScore { get; set; }
	public int failLostScore { get; set; }
	public int curStar { get; set; }
	public int danTotalStar { get; set; }
	public string gvgDanIcon { get; set; }
	public string gvgNameShadowColor { get; set; }




    public void initWithXml(SecurityElement child) 
    {
		// Fourteen of the seventeen attributes go through int.Parse, so each must exist and be a
		// whole number; only danName, gvgDanIcon and gvgNameShadowColor are kept as raw strings.
		gvgId = int.Parse(child.Attribute("gvg_id"));
		danId = int.Parse(child.Attribute("dan_id"));
		danName = child.Attribute("dan_name");
		scoreMin = int.Parse(child.Attribute("score_min"));
		scoreMax = int.Parse(child.Attribute("score_max"));
		winRewardId = int.Parse(child.Attribute("win_reward_id"));
		failRewardId = int.Parse(child.Attribute("fail_reward_id"));
		resetDanId = int.Parse(child.Attribute("reset_dan_id"));
		mvpAddScore = int.Parse(child.Attribute("mvp_add_score"));
		comboAddScore = int.Parse(child.Attribute("combo_add_score"));
		// The attribute name prefect_add_score must match the config column exactly as spelled
		// here.
		prefectAddScore = int.Parse(child.Attribute("prefect_add_score"));
		winAddScore = int.Parse(child.Attribute("win_add_score"));
		failLostScore = int.Parse(child.Attribute("fail_lost_score"));
		curStar = int.Parse(child.Attribute("cur_star"));
		danTotalStar = int.Parse(child.Attribute("dan_total_star"));
		gvgDanIcon = child.Attribute("gvg_dan_icon");
		gvgNameShadowColor = child.Attribute("gvg_name_shadow_color");
    }
    



    /// <summary>
    /// 深度克隆
    /// </summary>
    /// <param name="srcData">需要克隆的数据</param>
    public static DataGvgDanRanking DeepClone(DataGvgDanRanking srcData)
    {
        // Every property is a value type or an immutable string, so copying each one gives a fully
        // independent instance.
        DataGvgDanRanking copyedData = new DataGvgDanRanking()
        {
        	gvgId = srcData.gvgId,
			danId = srcData.danId,
			danName = srcData.danName,
			scoreMin = srcData.scoreMin,
			scoreMax = srcData.scoreMax,
			winRewardId = srcData.winRewardId,
			failRewardId = srcData.failRewardId,
			resetDanId = srcData.resetDanId,
			mvpAddScore = srcData.mvpAddScore,
			comboAddScore = srcData.comboAddScore,
			prefectAddScore = srcData.prefectAddScore,
			winAddScore = srcData.winAddScore,
			failLostScore = srcData.failLostScore,
			curStar = srcData.curStar,
			danTotalStar = srcData.danTotalStar,
			gvgDanIcon = srcData.gvgDanIcon,
			gvgNameShadowColor = srcData.gvgNameShadowColor,
        };
        
        return copyedData;
    }
}
