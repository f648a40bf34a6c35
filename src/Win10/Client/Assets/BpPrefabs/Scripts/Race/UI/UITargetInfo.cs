/*
 * Shows one race target row: its text, value, icon and a tick or wrong mark. The Init methods fill
 * the row, UpdateProgress refreshes it during the race, and ShowTick or ShowFail mark the result,
 * then ask UIRacePlayerController for the next target. A mark that arrives while the row is
 * inactive is stored in alreadyResult. ShowAct replays it when the row scales in, and FinishAct
 * asks for the next target once the scale tween ends.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Collections;
using System;
using DG.Tweening;

public class UITargetInfo : MonoBehaviour {
    //Text
    public Text lbTargetInfo;
    public Text lbTargetValue;
    //Image
    public Image imgTargetIcon;
    public Image imgTick;
    public Image imgWrong;

    public GameObject markEffect;
    public Image imgStar;
    public bool inRaceReady = false;

    private Vector2 oldPos;
    /// <summary>
    /// True while a ShowAct or HideAct scale tween runs; FinishAct clears it.
    /// </summary>
    public bool isAct = false;

    private int alreadyResult = 0; //0表示无结果，1表示成功，2表示失败

    void Start() {
    }

    /// <summary>
    /// Progress targets start at "0 / 10" for a target of 10, Spawn_safe shows "10%",
    /// Completion_time goes through BpUtil.TimeToUIString, Defenseless_survive shows nothing, and
    /// others show the plain number; targetValueDesc is appended afterwards.
    /// </summary>
    public void InitTargetInfo(RaceTargetInfo targetInfo) {
        this.lbTargetInfo.text = targetInfo.targetInfo;
        if (targetInfo.isShowProgress) {
            this.lbTargetValue.text = "0 / " + targetInfo.targetValue;
        } else if (targetInfo.targetId == (int)TargetType.Defenseless_survive) {
            this.lbTargetValue.text = string.Empty;
        } else if (targetInfo.targetId == (int)TargetType.Spawn_safe) {
            this.lbTargetValue.text = targetInfo.targetValue.ToString() + "%";
        } else if (targetInfo.targetId == (int)TargetType.Completion_time) {
            lbTargetValue.text = BpUtil.TimeToUIString(targetInfo.targetValue);
        } else {
            lbTargetValue.text = targetInfo.targetValue.ToString();
        }

        if (!string.IsNullOrEmpty(targetInfo.targetValueDesc)) {
            lbTargetValue.text += targetInfo.targetValueDesc;
        }

        // Resets the mark to a hidden tick and a shown wrong mark.
        ShowTick(false);
        if (!string.IsNullOrEmpty(targetInfo.targetIcon)) {
            imgTargetIcon.gameObject.SetActive(true);
            uGUIPlayTool.LoadTextruePrefab(targetInfo.targetIcon, imgTargetIcon);
        } else {
            imgTargetIcon.gameObject.SetActive(false);
        }
    }

    public void InitTargetInfo4Ready(RaceTargetInfo targetInfo) {
        // Keeps the text before the first ':', e.g. "Collect coins:50" shows "Collect coins"; a
        // string without ':' shows whole.
        string[] targetSub = targetInfo.targetInfoDetail.Split(':');
        this.lbTargetInfo.text = targetSub[0];
        if (targetInfo.showValue) {
            lbTargetValue.text = targetInfo.targetValueDisplay;
        } else {
            lbTargetValue.text = string.Empty;
        }
    }

    public void UpdateProgress(RaceTargetInfo targetInfo) {
        lbTargetValue.text = targetInfo.curValue + " / " + targetInfo.targetValue;
        if (!string.IsNullOrEmpty(targetInfo.targetValueDesc)) {
            lbTargetValue.text += targetInfo.targetValueDesc;
        }

        // With curValue 3 and targetValue 5 the label reads "3 / 5"; reaching 5 or more triggers
        // ShowTick.
        if (targetInfo.curValue >= targetInfo.targetValue) {
            ShowTick();
        }
    }
    
    public void ShowTick() {
        // Returns early without an imgTick or once the tick is active, so repeated progress
        // updates mark the row only once.
        if (this.imgTick == null || imgTick.gameObject.activeSelf) {
            return;
        }

        //如果在不同的行为中，会导致这里调用方法被设置为无效
        //此时记下本来要调用的方法
        if (!this.gameObject.activeSelf) {
            alreadyResult = 1;
            return;
        }

        if (markEffect != null && markEffect.activeSelf) {
            markEffect.SendMessage("PlayEffect");
        }

        StartCoroutine(DoShowTick(true));
    }

    public void ShowFail() {
        //如果在不同的行为中，会导致这里调用方法被设置为无效
        //此时记下本来要调用的方法
        if (!this.gameObject.activeSelf) {
            alreadyResult = 2;
            return;
        }

        StartCoroutine(DoShowTick(false));
    }

    /// <summary>
    /// Shared by ShowTick and ShowFail: after 0.2 s it sets the mark and star, and after another
    /// 0.2 s it requests the next target.
    /// </summary>
    private IEnumerator DoShowTick(bool isFinish) {
        yield return new WaitForSeconds(0.2f);
        if (isFinish) {
            ShowTick(true);
            imgStar.gameObject.SetActive(true);
        } else {
            ShowTick(false);
            imgStar.gameObject.SetActive(false);
        }
        yield return new WaitForSeconds(0.2f);
        UIRacePlayerController.Instance.ShowNextTarget();
    }

    #region act
    public void ShowAct(float delay) {
        Debug.Log("show act=" + transform.name);
        this.gameObject.SetActive(true);
        RectTransform contentTransform = this.transform as RectTransform;
        contentTransform.localScale = Vector3.zero;

        Sequence sequence = DG.Tweening.DOTween.Sequence();
        sequence.AppendInterval(delay);
        sequence.Append(contentTransform.DOScale(1, 0.4f).SetEase(Ease.OutBack));
        sequence.AppendCallback(FinishAct);

        isAct = true;

        // Replays a result recorded while inactive; FinishAct requests the next target after the
        // scale-in ends and clears the record.
        if (alreadyResult == 1) {
            ShowTick(true);
            imgStar.gameObject.SetActive(true);
        } else if (alreadyResult == 2) {
            ShowTick(false);
            imgStar.gameObject.SetActive(false);
        }
    }

    public void HideAct(float delay) {
        Debug.Log("hide act=" + this.transform.name);
        RectTransform contentTransform = this.transform as RectTransform;
        contentTransform.localScale = Vector3.one;

        Sequence sequence = DG.Tweening.DOTween.Sequence();
        sequence.AppendInterval(delay);
        sequence.Append(contentTransform.DOScale(0, 0.3f).SetEase(Ease.InBack));
        // Hide deactivates the row before FinishAct runs.
        sequence.AppendCallback(Hide);
        sequence.AppendCallback(FinishAct);

        isAct = true;
    }

    private void FinishAct() {
        isAct = false;
        if (alreadyResult != 0) {
            UIRacePlayerController.Instance.ShowNextTarget();
            alreadyResult = 0;
        }
    }

    private void Hide() {
        this.gameObject.SetActive(false);
    }
    #endregion

    #region show edit target
    /// <summary>
    /// The tick and the wrong mark are always shown opposite to each other.
    /// </summary>
    private void ShowTick(bool show) {
        imgTick.Visible(show);
        imgWrong.Visible(!show);
    }

    public void ShowRaceResultTarget(RaceTargetInfo targetInfo) {
        InitTargetInfo(targetInfo);
        // Overwrites the text set by InitTargetInfo with a colored current value, formatted "0.#"
        // so 12.34 shows 12.3 and 12 shows 12, then appends the description again.
        lbTargetValue.text = uGUIPlayTool.RichTextColor("FDA720", targetInfo.curValue.ToString("0.#")) + " / " + targetInfo.targetValue;
        if (!string.IsNullOrEmpty(targetInfo.targetValueDesc)) {
            lbTargetValue.text += targetInfo.targetValueDesc;
        }

        ShowTick(targetInfo.isFinished);
        imgStar.Visible(targetInfo.isFinished);
    }

    public void ShowTargetFail(RaceTargetInfo targetInfo) {
        ShowRaceResultTarget(targetInfo);
        // Without a shown value, the info label is centered alone in the row.
        if (!targetInfo.showValue) {
            lbTargetValue.Visible(false);
            lbTargetInfo.alignment = TextAnchor.MiddleCenter;
            lbTargetInfo.transform.localPosition = Vector3.zero;
        }
    }
    #endregion
}
