/*
 * Runs a three-second slider countdown from 100 to 0. When it completes, it sends the level result
 * after two end-of-frame waits. Stop, Pause and Resume act on the last started tween and do
 * nothing before the first start.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class UISliderCountDown : MonoBehaviour {
    private Slider slider;
    private Tweener tweener;

    #region Init
    void Awake() {
        if (slider == null) {
            slider = GetComponent<Slider>();
        }
    }
    #endregion

    public bool IsFinishCountDown = false;

    public void StopCountDown() {
        if (tweener != null) {
            // Killed without completing, so CompleteCountDown and the result message are skipped.
            tweener.Kill();
        }
    }

    public void PauseCountDown() {
        if (tweener != null) {
            tweener.Pause();
        }
    }

    public void ResumeCountDown() {
        if (tweener != null) {
            tweener.Play();
        }
    }

    public void StartCountDown() {
        if (slider == null) {
            slider = GetComponent<Slider>();
        }
        slider.value = 100;
        tweener = slider.DOValue(0, 3f).OnComplete(CompleteCountDown);

        IsFinishCountDown = false;
    }

    public void CompleteCountDown() {
        IsFinishCountDown = true;
        StartCoroutine(DoSendLevelData());
    }

    private IEnumerator DoSendLevelData() {
        // The two end-of-frame yields push the send two frames past completion.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        Message_Level.SendLevelResultMessage(SingletonBase<RaceManager>.getInstance().raceInfo, SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo);
    }
}
