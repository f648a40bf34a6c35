using System.Security;

public class DataScoreReward
{
    // treasure space type, or the rabbit id of a piece race
    public int scoreType { get; set; }

    public int scoreMin { get; set; }

    // -1: no upper bound
    public int scoreMax { get; set; }

    public string scoreUiReward { get; set; }

    public void initWithXml(SecurityElement child)
    {
        scoreType = int.Parse(child.Attribute("score_type"));
        scoreMin = int.Parse(child.Attribute("score_min"));
        scoreMax = int.Parse(child.Attribute("score_max"));
        scoreUiReward = child.Attribute("score_ui_reward");
    }
}
