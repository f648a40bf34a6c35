/*
 * Plays the endless result step that counts up and opens a reward box. StartShowResult reads the
 * remaining box count, starts the count-up on box2Count and spawns the box and a particle effect
 * under RaceScene's rewardBoxParentGo. When the count-up ends, FinishBoxCount punches the label,
 * then opens the box and, 2.33 seconds later, moves RaceScene to the next result screen. HideBox
 * destroys the box instance and hides the shared parent.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.Events;

public class UIResultEndlessDetail3 : MonoBehaviour {
    //UITextNumber
    public UITextNumber box2Count;
    //SingleUIResponse
    public SingleUIResponse btnBox2;
    public SingleUIResponse btnOpenAll;

    private UIRewardBox box2;
    private EffectLife _effectShowBox;
    private RaceInfo raceInfo;
    private RacePlayerInfo racePlayerInfo;
    private int _boxCount;
    /// <summary>
    /// Set only after the punch animation ends, so the box is opened only once the count-up has
    /// finished.
    /// </summary>
    private bool _isFinishCountAnim;
    #region Init

    void Awake() {
        btnOpenAll.gameObject.SetActive(false);
    }
    #endregion

    void Update() {

    }

    public void StartShowResult() {
        GameObject boxParent = RaceScene.getInstance().rewardBoxParentGo;

        this.raceInfo = RaceScene.getInstance().raceInfo;
        this.racePlayerInfo = RaceScene.getInstance().GetYourPlayerController().racePlayerInfo;

        _boxCount = racePlayerInfo.GetRemainBoxItemCount(3);
        _isFinishCountAnim = false;
        // The third argument is half the count but at least 1: 6 boxes give 3, 5 give 2.5, 0 or 1
        // give 1.
        box2Count.AddNumber("x", _boxCount, Mathf.Max(1f, _boxCount/2f), FinishBoxCount);

        var prefab1 = SingletonBase<GameAssetManager>.getInstance().LoadPrefab("Obstacle/RewardBox3");
        GameObject go1 = Object.Instantiate(prefab1) as GameObject;
        go1.transform.parent = boxParent.transform;
        go1.transform.localPosition = Vector3.zero;
        box2 = go1.GetComponent<UIRewardBox>();

        var prefab = SingletonBase<GameAssetManager>.getInstance().LoadPrefab("iArts/Effect/Effect_baoxianglizi");
        GameObject go = Object.Instantiate(prefab) as GameObject;
        go.transform.parent = boxParent.transform;
        go.transform.localPosition = Vector3.zero;
        _effectShowBox = go.GetComponent<EffectLife>();

        boxParent.SetActive(true);
    }

    public void HideBox() {
        if (box2 != null) {
            Object.Destroy(box2.gameObject);
            box2 = null;
        }
        RaceScene.getInstance().rewardBoxParentGo.SetActive(false);
    }

    private void FinishBoxCount() {
        box2Count.transform.DOPunchScale(new Vector3(0.3f, 0.3f, 0.3f), 0.5f, 10, 1.0f).SetDelay(0.2f).OnComplete(()=>{
            _isFinishCountAnim = true;
            OnBtnOpenAllClick();
        });
    }

    private void OnBtnOpenAllClick() {
        // With zero boxes the box stays closed, but the move to the next screen below still
        // happens.
        if (_boxCount != 0 && _isFinishCountAnim) {
            box2.OpenBox();
            SingletonBase<AudioManager>.GetInstance().Play2DEffect(SoundConstant.EFFECT_OPEN_BOX);
            _effectShowBox.PauseEffect();
        }

        StartCoroutine(DoOpenAllBox());
    }

    private IEnumerator DoOpenAllBox() {
        yield return new WaitForSeconds(2.33f);
        RaceScene.getInstance().ShowResult5Endless();
    }
}
