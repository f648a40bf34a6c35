/*
 * Drives one podium slot of the multiplayer stage. MatchesInit shows the matchmaking layout with
 * the player's name, and ResultInit shows the result layout with score, combo, perfect and award
 * flags. Both fill the name color table once, then hide the whole slot through HasUser when the
 * player is null. Name text and outline colors are picked per player from a four-row table.
 * avPoint and isFall record where this slot's avatar stands and whether its drop animation has
 * already played.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class MultiplayerStageItem : MonoBehaviour
{
    public Text resultName;
    public OutlineBP ResultOutline;
    public Text matchName;
    public OutlineBP matchOutline;
    public Text runningText;
    public OutlineBP runningOutline;
    
    public GameObject finishGo;
    public GameObject runningGo;

    public Text score;
    public Text combo;
    public Text perfect;

    public GameObject perfectFlag;
    public GameObject hasMvpPerfectFlag;
    public GameObject comboFlag;
    public GameObject hasMvpComboFlag;
    public GameObject mvpFlag;
    public GameObject teamMvpFlag;

    public Transform avPoint;

    public GameObject matchLayer;
    public GameObject resultLayer;

    public bool isFall = false;

    /// <summary>
    /// Indexed by NameColor, and filled lazily by InitColor. Each row holds the text color first
    /// and the outline color second.
    /// </summary>
    private Color[][] nameColor = new Color[4][];
    private bool init = false;
    public enum NameColor : int
    {
        Me,
        Blue,
        Red,
        Offline
    }
    private void InitColor()
    {
        nameColor[(int)NameColor.Me] = new Color[2] { new Color(255 / 255f, 222 / 255f, 75 / 255f), new Color(91 / 255f, 33 / 255f, 18 / 255f) };
        nameColor[(int)NameColor.Blue] = new Color[2] { new Color(64 / 255f, 253 / 255f, 1), new Color(0 / 255f, 73 / 255f, 155 / 255f) };
        nameColor[(int)NameColor.Red] = new Color[2] { new Color(255 / 255f, 124 / 255f, 161 / 255f), new Color(91 / 255f, 33 / 255f, 18 / 255f) };
        nameColor[(int)NameColor.Offline] = new Color[2] { new Color(219 / 255f, 203 / 255f, 209 / 255f), new Color(92 / 255f, 91 / 255f, 87 / 255f) };
        init = true;
    }

    /// <summary>
    /// Clearing isFall lets the avatar drop onto this slot again once a new position is assigned.
    /// </summary>
    public void InitAvPos(Transform avPos)
    {
        avPoint = avPos;
        isFall = false;
    }

    public void ResultInit(MultiplayerUserInfo info, bool allFinish)
    {
        if(!init)
        {
            InitColor();
        }
        this.Visible(matchLayer, false);
        if (HasUser(info))
        {
            this.Visible(resultLayer, true);
            resultName.text = info.name;
            score.text = info.scoreBoard.score.ToString();
            SetFlag(info.isMvpBest, info.isTeamMvp, info.isComboBest, info.isPerfectBest);
            ChangePanel(info.scoreBoard.isFinish);
            combo.text = info.scoreBoard.combo.ToString();
            perfect.text = info.scoreBoard.perfect.ToString();
            SetNameColor(info);  
            // The stage effect appears only once every player has finished, and only on the local
            // player's own finished slot. The seat is reduced by one to index the effect, so seat
            // 1 maps to effect 0.
            if(allFinish && info.IsMe() && info.scoreBoard.isFinish)
            {
                GameObject efx = MainScene.getInstance().home3D.GetGvgStageEfx(info.seat-1, info.isWin);
                this.Visible(efx, true);
            }
        }
    }
    public void MatchesInit(MultiplayerUserInfo info)
    {
        if(!init)
        {
            InitColor();
        }
        this.Visible(resultLayer, false);
        if (HasUser(info))
        {
            this.Visible(matchLayer, true);
            matchName.text = info.name;
            SetNameColor(info);
        }      
    }
    /// <summary>
    /// A null player hides the whole slot and both name labels, then returns false so the caller
    /// skips filling the remaining fields.
    /// </summary>
    private bool HasUser(MultiplayerUserInfo info)
    {
        bool res = info != null;
        this.Visible(res);
        this.Visible(matchName, res);
        this.Visible(resultName, res);

        return res;
    } 
    public void SetFlag(bool isMvp,bool isTeamMvp, bool isComboBest, bool isPerfectBest)
    {
        // A team MVP badge shows only when there is no personal MVP. Combo and perfect badges each
        // have two variants, chosen by whether any MVP badge is present. For example, isMvp false,
        // isTeamMvp true and isComboBest true show teamMvpFlag and hasMvpComboFlag.
        bool hasTeamMvp = !isMvp && isTeamMvp;
        bool hasMvp = isMvp || hasTeamMvp;
        this.Visible(mvpFlag, isMvp);
        this.Visible(teamMvpFlag, hasTeamMvp);
        this.Visible(perfectFlag, !hasMvp && isPerfectBest);
        this.Visible(hasMvpPerfectFlag, hasMvp && isPerfectBest);
        this.Visible(comboFlag, !hasMvp && isComboBest);
        this.Visible(hasMvpComboFlag, hasMvp && isComboBest);
       
    }

    public void SetNameColor(MultiplayerUserInfo info)
    {
        // Priority runs local player, then disconnected, then blue side, else red. The color table
        // must already be filled, which the two Init methods ensure.
        Color[] colors;
        if(info.IsMe())
        {
            colors = GetColor(NameColor.Me);
        }
        else if(info.scoreBoard.disconnect)
        {
            colors = GetColor(NameColor.Offline);
        }
        else if(info.IsBlue())
        {
            colors = GetColor(NameColor.Blue);
        }
        else
        {
            colors = GetColor(NameColor.Red);
        }

        Color c = colors[0];
        runningText.color = resultName.color = matchName.color = c;
        c = colors[1];
        runningOutline.effectColor = ResultOutline.effectColor = matchOutline.effectColor = c;
    }

    public void ChangePanel(bool finish)
    {
        this.Visible(finishGo, finish);
        this.Visible(runningGo, !finish);
    }
    public Color[] GetColor(NameColor type)
    {
        return nameColor[(int)type];
    }
}
