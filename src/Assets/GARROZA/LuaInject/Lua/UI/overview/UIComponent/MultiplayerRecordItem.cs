/*
 * One recycled cell of the match-record list. Init binds the cell to the record at the given index
 * in the multiplayer manager and fills the win and lose layouts with the same player data. Only
 * the layout that matches the result is shown, and the click button is rewired. Best-stat icons
 * are grayed, and their count badges hidden, when the record does not hold that best.
 */
using UnityEngine;
using UnityEngine.UI;


public class MultiplayerRecordItem : UIItemsBase
{
    public UIMultiplayerManager mg
    {
        get { return SingletonBase<UIMultiplayerManager>.getInstance(); }
    }

    public UIPlayerIconItem playerIcon;

    public Text winName, loseName, winCombo, loseCombo, winPerfect, losePerfect, winIntegral, loseIntegral;
    public Text score;
    public Image mvp, combo, perfect;
    public Text mvpSum, comboSum, perfectSum;

    public GameObject winLayer, loseLayer;

    public Text winText, loseText;

    public SingleUIResponse clickBtn;

    public GameObject hasReward;
    public Text HasRewardText;

    private void Awake()
    {
        winText.text = ExtensionFunction.GetLanguage("gvg_ui_13");
        loseText.text = ExtensionFunction.GetLanguage("gvg_ui_14");
    }

    public override void Init(int index)
    {
        MultiplayerRecordInfo info = mg.recordInfos[index];

        // The handler captures this record, so after the grid reuses the cell for another index it
        // acts on the newly bound record. A record with an unclaimed reward claims it; otherwise
        // its details are requested.
        clickBtn.ResetEvent(() => 
        {
            if (info.hasReward)
            {
                Message_Multiplayer.GainReward(info.logId);
            }
            else
            {
                Message_Multiplayer.RecordDetail(info.logId);
            }
        });
       
        playerIcon.ShowMyIcon(GameManager._Player.PlayerIcon); 

        this.Visible(winLayer, info.isWin);
        this.Visible(loseLayer, !info.isWin);

        winName.text = loseName.text = GameManager._Player.PlayerName;
        winCombo.text = loseCombo.text = info.scoreBoard.combo.ToString();
        winPerfect.text = losePerfect.text = info.scoreBoard.perfect.ToString();
        string integral = info.GetIntegral();
        winIntegral.text = loseIntegral.text = integral;
        score.text = info.score.ToString();
        // GetGrayMat gets the negated flag, so a best stat keeps its normal look and a missing one
        // is grayed.
        mvp.material = SingletonBase<GameAssetManager>.getInstance().GetGrayMat(!info.isMvpBest());
        combo.material = SingletonBase<GameAssetManager>.getInstance().GetGrayMat(!info.isComboBest());
        perfect.material = SingletonBase<GameAssetManager>.getInstance().GetGrayMat(!info.isPerfectBest());
        this.Visible(mvpSum.transform.parent, info.isMvpBest());
        this.Visible(comboSum.transform.parent, info.isComboBest());
        this.Visible(perfectSum.transform.parent, info.isPerfectBest());

        mvpSum.text = string.Format(ExtensionFunction.GetLanguage("gvg_ui_08"), info.mvpSum);
        comboSum.text = string.Format(ExtensionFunction.GetLanguage("gvg_ui_08"), info.comboSum);
        perfectSum.text = string.Format(ExtensionFunction.GetLanguage("gvg_ui_08"), info.perfectSum);
        this.Visible(hasReward, info.hasReward);
        HasRewardText.text = ExtensionFunction.GetLanguage("gvg_ui_07");
        base.Init(index);
    }

}
