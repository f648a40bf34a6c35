/*
 * Renders one island slot on the level map, either locked (DataLevel overload) or unlocked
 * (LevelInfo overload) with its name, reward marker and stars. A "broken" background marks fewer
 * than three stars: the outer ring shrinks, the inner ring is scaled to zero and the effect object
 * shows, while "full" restores both scales. Update spins the rings unless pauseEffect is set. When
 * a star gain is pending, the LevelInfo overload hands back through onStarUpgrade a callback that
 * later animates the new stars and clears the level's pending effect.
 */
using Framework.ED.General;
using GameBalance;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LevelIslandSlot : UIScriptItem
{
    public GameObject unlockGo;
    public GameObject lockGo1;
    public Image bgOutside;
    public Image bgInside;
    public GameObject unfullEffectGo;
    public Text unlockTxt;
    public Text lockTxt;
    public Image[] starGrp;
    [HideInInspector]
    public int LevelId;
    [HideInInspector]
    public int XAxis;

    public Button button;
    public GameObject starFolder;
    public GameObject rewardGo;
    bool isBroken;
    bool isLocked;
    /// <summary>
    /// Yellow used for the level name until all three stars are earned.
    /// </summary>
    readonly Color unfullColor = new Color(255.0f / 255, 208.0f / 255, 22.0f / 255, 255.0f / 255);
    bool pauseEffect = true;
    public void ShowLevelInfo(LevelInfo lv, ref System.Action onStarUpgrade)
    {
        pauseEffect = false;
        // ToggleIslandStatus sets pauseEffect back to true, so after this call the rings stay
        // still until TriggerRocate(true).
        ToggleIslandStatus(true);

        unlockTxt.text = lv.levelBase.levelShortName.ToString();
        // The reward marker shows only for levelType 3.
        rewardGo.SetActive(lv.levelBase.levelType == 3);
        // Removes listeners left from earlier uses of this slot.
        button.onClick.RemoveAllListeners();

        bool isStarFull = lv.NowStar == 3;
        if (lv.HaveStarEffect)
        {
            starFolder.SetActive(true);
            var ugrInfo = lv.GetStarEffectInfo();
            SettleBgToBroken();
            // Shows startNum-1 stars now. For startNum 2 and endNum 3 one star shows, and the
            // callback later pops in the stars at indices 1 and 2.
            ToggleStarNum(ugrInfo.startNum - 1);
            // Only a level now at three stars also plays the full-background effect once its stars
            // finish.
            if (lv.NowStar == 3)
                onStarUpgrade = () =>
                {
                    PlayStarEffect(ugrInfo.startNum, ugrInfo.endNum, () =>
                    {//回调一些额外动作
                        PlayLevelStarFullEffect();
                        lv.ClearStarEffect();
                    });
                };
            else
                onStarUpgrade = () =>
                {
                    PlayStarEffect(ugrInfo.startNum, ugrInfo.endNum, () =>
                    {//回调一些额外动作
                        lv.ClearStarEffect();
                    });
                };
        }
        else
        {
            ResetLevelNameColor(isStarFull);
            if (isStarFull)
            {
                SettleBgToFull();
                ToggleStarNum(3);
            }
            else
            {
                SettleBgToBroken();
                ToggleStarNum(lv.NowStar);
            }

            starFolder.SetActive(lv.NowStar > 0);
        }
    }
    public void ShowLevelInfo(DataLevel dt)
    {
        pauseEffect = true;
        starFolder.SetActive(false);
        ToggleIslandStatus(false);
        lockTxt.text = dt.levelShortName.ToString();
    }
    /// <summary>
    /// Locking clears isBroken, so TriggerRocate will not show the broken effect on a locked slot.
    /// </summary>
    public void ToggleIslandStatus(bool isUnlock)
    {
        isLocked = !isUnlock;
        unlockGo.ToggleVisible(isUnlock);
        lockGo1.ToggleVisible(!isUnlock);
        if (!isUnlock) isBroken = false;
        pauseEffect = true;
    }
    void SettleBgToFull()
    {
        bgOutside.transform.localScale = Vector3.one * 0.87f;
        bgInside.transform.localScale = Vector3.one;
        unfullEffectGo.ToggleVisible(false);
        isBroken = false;
    }
    public void StopEffect()
    {
        unfullEffectGo.ToggleVisible(false);
        pauseEffect = true;
    }
    /// <summary>
    /// Resumes spinning when isVis is true and pauses it otherwise; the broken effect shows only
    /// for a visible slot that is broken.
    /// </summary>
    public void TriggerRocate(bool isVis)
    {
        pauseEffect = !isVis;
        unfullEffectGo.ToggleVisible(isVis && isBroken);
    }
    void SettleBgToBroken()
    {
        bgOutside.transform.localScale = Vector3.one * 0.7f;
        bgInside.transform.localScale = Vector3.zero;
        unfullEffectGo.ToggleVisible(true);
        isBroken = true;
        ResetLevelNameColor();
    }
    void ResetLevelNameColor(bool isFull = false)
    {
        if (isFull)
            unlockTxt.color = Color.white;
        else
            unlockTxt.color = unfullColor;
    }
    void PlayLevelStarFullEffect()
    {
        // Tweens to the same scales that SettleBgToFull sets instantly, using an elastic ease.
        DG.Tweening.ShortcutExtensions.DOScale(bgOutside.rectTransform, Vector3.one * 0.87f, 0.5f).SetEase(DG.Tweening.Ease.OutElastic);
        DG.Tweening.ShortcutExtensions.DOScale(bgInside.rectTransform, Vector3.one, 0.5f).SetEase(DG.Tweening.Ease.OutElastic);
        unfullEffectGo.SetActive(false);
        isBroken = false;
        ResetLevelNameColor(true);
    }
    void ToggleStarNum(int nowStage)
    {
        int num = starGrp.Length;
        starGrp.ToggleUnityComponent(0, nowStage);
    }

    void PlayStarEffect(int startNum, int endNum, System.Action onComplete)
    {
        StartCoroutine(DelayPlayStarEffect(startNum, endNum, onComplete));
    }
    System.Collections.IEnumerator DelayPlayStarEffect(int startNo, int endNo, System.Action onComplete)
    {
        // Waits 1 second of scaled time, then reveals stars startNo-1 through endNo-1 at 0.3 s
        // intervals, each growing from zero scale. onComplete runs right after the last one
        // starts, not after its tween ends.
        yield return new WaitForSeconds(1f);
        for (int i = startNo - 1; i < endNo; i++)
        {
            starGrp[i].ToggleVisible(true);
            starGrp[i].rectTransform.localScale = Vector3.zero;
            DG.Tweening.ShortcutExtensions.DOScale(starGrp[i].rectTransform, Vector3.one, 1f).SetEase(DG.Tweening.Ease.OutElastic);
            yield return new WaitForSeconds(0.3f);
        }
        if (onComplete != null)
            onComplete();
    }
    private void Update()
    {
        if (pauseEffect)
            return;
        var ang = bgOutside.rectTransform.localEulerAngles;
        // Outer and inner rings turn 1 degree per frame in opposite directions, so the speed
        // depends on frame rate.
        bgOutside.rectTransform.localEulerAngles = new Vector3(ang.x, ang.y, ang.z - 1);
        // The inner ring spins only when its scale is not near zero, and the broken state sets it
        // to zero.
        if (bgInside.rectTransform.localScale.sqrMagnitude > 0.1f)
        {
            ang = bgInside.rectTransform.localEulerAngles;
            bgInside.rectTransform.localEulerAngles = new Vector3(ang.x, ang.y, ang.z + 1);
        }

    }
}
