/*
 * Shows one level's island tile. ShowLevelInfo switches to the unlocked look, then picks a full or
 * broken style by whether the level has 3 stars. The style sets the gear backgrounds' scale and
 * animator state and the name's colour, and the star group is toggled by star count.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UILevelMapIsland : UIScriptItem
{
    public GameObject unlockGo;

    public GameObject lockGo1;

    public Animator bgOutside;

    public Animator bgInside;

    public GameObject unfullEffectGo;

    public Text unlockTxt;

    public Text lockTxt;

    public Animator[] starGrp;

    /// <summary>
    /// Tint for the level name when it has fewer than 3 stars; a full level uses white.
    /// </summary>
    private readonly Color unfullColor = new Color(1f, 0.8156863f, 0.08627451f, 1f);
    public void ShowLevelInfo(LevelInfo lv)
    {
        this.ToggleIslandStatus(true);

        // Three stars counts as full; any lower count, including 0, gives the broken style.
        bool isFull = lv.NowStar == 3;
       
        this.ResetLevelNameColor(isFull);

       
        if (isFull)
        {
            this.SettleBgToFull();
            this.ToggleStarNum(3);
        }
        else
        {
            this.SettleBgToBroken();
            this.ToggleStarNum(lv.NowStar);
        }

        unlockTxt.text = lv.levelBase.levelShortName.ToString();
    }


    private void ToggleIslandStatus(bool isUnlock)
    {
        uGUIPlayTool.ToggleVisible(unlockGo, isUnlock);
        uGUIPlayTool.ToggleVisible(lockGo1, !isUnlock);
    }

    private void SettleBgToFull()
    {
        this.bgOutside.transform.localScale = Vector3.one;
        this.bgInside.transform.localScale = Vector3.one;
        uGUIPlayTool.ToggleVisible(this.unfullEffectGo, false);
        // The "state" integers go with the scales: 2 and 1 for full, 0 and 0 for broken, with the
        // inside gear hidden at zero scale.
        this.bgInside.SetInteger("state", 2);
        this.bgOutside.SetInteger("state", 1);
    }

    private void SettleBgToBroken()
    {
        this.bgOutside.transform.localScale = Vector3.one * 0.5f;
        this.bgInside.transform.localScale = Vector3.zero;
        uGUIPlayTool.ToggleVisible(this.unfullEffectGo, true);
        this.bgInside.SetInteger("state", 0);
        this.bgOutside.SetInteger("state", 0);
    }

    private void ResetLevelNameColor(bool isFull)
    {
        if (isFull)
        {
            this.unlockTxt.color = Color.white;
        }
        else
        {
            this.unlockTxt.color = this.unfullColor;
        }
    }

    /// <summary>
    /// Uses triggers instead of setting states, so the gears animate from broken to full, and the
    /// name turns white.
    /// </summary>
    private void PlayLevelStarFullEffect()
    {
        this.unfullEffectGo.SetActive(false);
        this.bgOutside.SetTrigger("FullOutsideGear");
        this.bgInside.SetTrigger("FullInsideGear");
        this.ResetLevelNameColor(true);
    }

    private void ToggleStarNum(int nowStage)
    {
        int count = this.starGrp.Length;
        uGUIPlayTool.ToggleUnityComponent(this.starGrp, 0, nowStage);
    }
}
