/*
 * Shows one score reward tier. The tier that holds the current treasure's best score gets the
 * second background, which shows the tier minimum plus the best score; every other tier shows only
 * its minimum. Every tier shows its reward icon.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 分数奖励项
/// </summary>
public class ScoreRewardItem : MonoBehaviour, IItems<DataScoreReward>
{
    /// <summary>
    /// 完成分数背景
    /// </summary>
    public Image imgBg1;
    /// <summary>
    /// 未完成分数背景
    /// </summary>
    public Image imgBg2;

    public Text lbScore1;

    public Text lbScore2;
    /// <summary>
    /// “最高” 汉字
    /// </summary>
    public Text lbBestTxt;
    /// <summary>
    /// 最高分数
    /// </summary>
    public Text lbBestScore;
    /// <summary>
    /// 奖励
    /// </summary>
    public uGUICommonIcon rewardIcon;

    public void Init(DataScoreReward info, int index, object[] objs)
    {
        TreasureSpaceInfo tsInfo = SingletonBase<TreasureSpaceManager>.getInstance().GetTSInfo();

        // Both bounds are strict, and a scoreMax of -1 leaves the tier open at the top. With
        // scoreMin 1000 and scoreMax 2000, a best score of 1500 matches, while exactly 1000 or
        // 2000 does not.
        if (info.scoreMin < tsInfo.bestScore && (tsInfo.bestScore < info.scoreMax || info.scoreMax == -1))
        {
            imgBg1.gameObject.SetActive(false);
            lbScore1.gameObject.SetActive(false);
            imgBg2.gameObject.SetActive(true);
            lbScore2.gameObject.SetActive(true);
            lbBestTxt.gameObject.SetActive(true);
            lbBestScore.gameObject.SetActive(true);

            lbScore2.text = info.scoreMin.ToString();
            lbBestScore.text = tsInfo.bestScore.ToString();
        }
        else
        {
            imgBg1.gameObject.SetActive(true);
            lbScore1.gameObject.SetActive(true);
            imgBg2.gameObject.SetActive(false);
            lbScore2.gameObject.SetActive(false);
            lbBestTxt.gameObject.SetActive(false);
            lbBestScore.gameObject.SetActive(false);

            lbScore1.text = info.scoreMin.ToString();
        }

        rewardIcon.ShowIcon(ResourceManager.PackRewardBasePara(new RewardItem(info.scoreUiReward)));
    }
}
