/*
 * Plays a looping tutorial hint: a finger image presses down on a pair of button images, flashes
 * an effect and lifts again. ShowFinger stops any running hint, swaps the button images for the
 * requested control and resets the finger to the position saved in Awake. It then builds a DOTween
 * sequence that repeats until HideFinger or the next ShowFinger kills it. _seq is the shared
 * handle both methods use to stop the loop.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIGuideFinger : MonoBehaviour
{
    public Image imgFinger;

    public Image imgGuideBtn1;

    public Image imgGuideBtn2;

    public Image imgEffect;

    private Sequence _seq;

    /// <summary>
    /// Finger's resting position, read once in Awake; every cycle returns to it.
    /// </summary>
    private Vector2 _oldFingerPos;

    /// <summary>
    /// Last loaded control type, so that InitBtnImg skips reloading the images when the same type
    /// is requested again.
    /// </summary>
    private FingerPosType _fingerPosType;

	// Use this for initialization
	void Awake()
    {
        _oldFingerPos = imgFinger.rectTransform.anchoredPosition;
        imgEffect.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void HideFinger()
    {
        if (_seq != null)
        {
            _seq.Kill();
        }
        // Killing both the sequence and any tweens on this transform stops a hidden hint from
        // running on.
        this.transform.DOKill();
        this.gameObject.SetActive(false);
    }



    public void ShowFinger(FingerPosType fingerPosType, FingerTouchType fingerTouchType)
    {
        if (_seq != null)
        {
            _seq.Kill();
        }
        // Old tweens are stopped before a new sequence is built; otherwise two loops would move
        // the finger at once.
        this.transform.DOKill();

        InitBtnImg(fingerPosType);

        this.gameObject.SetActive(true);
        // Finger, effect and both button images are reset, so a hint interrupted mid-press starts
        // from the rest state.
        imgFinger.rectTransform.anchoredPosition = _oldFingerPos;
        imgEffect.gameObject.SetActive(false);
        imgGuideBtn1.gameObject.SetActive(true);
        imgGuideBtn2.gameObject.SetActive(true);
        if (fingerTouchType == FingerTouchType.SINGLE_TAP)
        {
            // Single-tap cycle: press down 90 units in 0.2 s, hide the first button image and show
            // the effect, hide the effect after 0.1 s, wait 0.1 s, lift in 0.1 s while restoring
            // the first button image, then pause 0.3 s, which is 0.8 s per loop.
            float newY = _oldFingerPos.y - 90f;
            _seq = DOTween.Sequence();
            _seq.Append(imgFinger.rectTransform.DOAnchorPosY(newY, 0.2f).SetEase(Ease.InBack).OnComplete(
                            () =>
                            {
                                imgGuideBtn1.gameObject.SetActive(false);
                                imgEffect.gameObject.SetActive(true);
                            }
                            ).SetUpdate(true)
                            );
            _seq.AppendInterval(0.1f);
            _seq.AppendCallback(HideEffect);
            _seq.AppendInterval(0.1f);
            _seq.Append(imgFinger.rectTransform.DOAnchorPosY(_oldFingerPos.y, 0.1f).SetUpdate(true).OnComplete(
                             () =>
                             {
                                 imgGuideBtn1.gameObject.SetActive(true);
                                 imgEffect.gameObject.SetActive(false);
                             }
                             ));
            // AppendInterval returns the sequence, so SetLoops(-1) repeats the whole cycle
            // forever, and SetUpdate(true) runs it on unscaled time, keeping it moving while the
            // game's time scale is 0.
            _seq.AppendInterval(0.3f).SetLoops(-1).SetUpdate(true);
        }
        else if (fingerTouchType == FingerTouchType.LONG_TAP)
        {
            // The long press matches the single tap but shakes the finger for 3 s (strength 3,
            // vibrato 5) before lifting, which gives a 3.8 s cycle.
            Vector2 newPos = _oldFingerPos - new Vector2(0, 90f);
            _seq = DOTween.Sequence();
            _seq.Append(imgFinger.rectTransform.DOAnchorPos(newPos, 0.2f).SetEase(Ease.InBack).OnComplete(
                           () =>
                           {
                               imgGuideBtn1.gameObject.SetActive(false);
                               imgEffect.gameObject.SetActive(true);
                           }
                           ).SetUpdate(true)
                           );
            _seq.AppendInterval(0.1f);
            _seq.AppendCallback(HideEffect);
            _seq.AppendInterval(0.1f);
            _seq.Append(imgFinger.rectTransform.DOShakeAnchorPos(3, 3, 5));
            _seq.Append(imgFinger.rectTransform.DOAnchorPosY(_oldFingerPos.y, 0.1f).SetUpdate(true).OnComplete(
                             () =>
                             {
                                 imgGuideBtn1.gameObject.SetActive(true);
                                 imgEffect.gameObject.SetActive(false);
                             }
                             ));
            _seq.AppendInterval(0.3f).SetLoops(-1).SetUpdate(true);
        }
    }

    private void InitBtnImg(FingerPosType fingerPosType)
    {
        if (_fingerPosType == fingerPosType)
        {
            return;
        }

        // Scales are reset first so that the horizontal flip used for Left does not carry over to
        // another type.
        imgGuideBtn1.rectTransform.localScale = Vector3.one;
        imgGuideBtn2.rectTransform.localScale = Vector3.one;
        if (fingerPosType == FingerPosType.Start)
        {
            uGUIPlayTool.LoadTextruePrefab("guide_start_1", imgGuideBtn1, true);
            uGUIPlayTool.LoadTextruePrefab("guide_start_2", imgGuideBtn2, true);
        }
        else if (fingerPosType == FingerPosType.Jump)
        {
            uGUIPlayTool.LoadTextruePrefab("guide_jump_1", imgGuideBtn1, true);
            uGUIPlayTool.LoadTextruePrefab("guide_jump_2", imgGuideBtn2, true);
        }
        else if (fingerPosType == FingerPosType.Nitro)
        {
            uGUIPlayTool.LoadTextruePrefab("guide_nitro_1", imgGuideBtn1, true);
            uGUIPlayTool.LoadTextruePrefab("guide_nitro_2", imgGuideBtn2, true);
            imgGuideBtn1.rectTransform.localScale = Vector3.one;
            imgGuideBtn2.rectTransform.localScale = Vector3.one;
        }
        else if (fingerPosType == FingerPosType.Left)
        {
            uGUIPlayTool.LoadTextruePrefab("guide_drift_1", imgGuideBtn1, true);
            uGUIPlayTool.LoadTextruePrefab("guide_drift_2", imgGuideBtn2, true);
            // Left reuses the drift images mirrored by a negative x scale, while Right shows them
            // unmirrored.
            imgGuideBtn1.rectTransform.localScale = new Vector3(-1, 1, 1);
            imgGuideBtn2.rectTransform.localScale = new Vector3(-1, 1, 1);
        }
        else if (fingerPosType == FingerPosType.Right)
        {
            uGUIPlayTool.LoadTextruePrefab("guide_drift_1", imgGuideBtn1, true);
            uGUIPlayTool.LoadTextruePrefab("guide_drift_2", imgGuideBtn2, true);
        }

        _fingerPosType = fingerPosType;
    }

    private void HideEffect()
    {
        imgEffect.gameObject.SetActive(false);
    }
}
