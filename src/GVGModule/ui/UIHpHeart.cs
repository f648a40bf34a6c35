/*
 * Renders one health heart in three states (full, half or empty) and animates the moves between
 * them. A gain pulses the heart's scale, and a loss fires the drop trigger on the Animator of the
 * part that is lost. _curStatus holds the shown state, and the comparisons treat HeartStatus as
 * ordered Empty, Half, Full. Awake starts every heart full without animation.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIHpHeart : MonoBehaviour 
{	
    public Image imgFull;
    public Image imgHalf;
    public Image imgRight;
    public Image imgBase;

    private Animator _fullAnimator;
    private Animator _halfAnimator;
    private Animator _rightAnimator;
    RectTransform _rectTransform;

    Tweener _fullTweener;
    Tweener _halfTweener;
    HeartStatus _curStatus;

    void Awake()
    {
        _fullAnimator = imgFull.gameObject.GetComponent<Animator>();
        _halfAnimator = imgHalf.gameObject.GetComponent<Animator>();
        _rightAnimator = imgRight.gameObject.GetComponent<Animator>();
        _rectTransform = GetComponent<RectTransform>();

        _curStatus = HeartStatus.Empty;

        imgRight.gameObject.SetActive(false);
        FullHeart(false);
    }

    void HeartTween()
    {
        // Pulse: scale to 1.1, then 0.9, then back to 1, over 0.5 s in total.
        Sequence s = DOTween.Sequence();
        s.Append(_rectTransform.DOScale(1.1f, 0.2f));
        s.Append(_rectTransform.DOScale(0.9f, 0.2f));
        s.Append(_rectTransform.DOScale(1f, 0.1f));

    }

    void DropHeart(HeartDropType dropType)
    {
        if(dropType == HeartDropType.Full)
        {
            // Each drop first resets its part to the centre and opaque white, so the animation
            // starts from the same pose even after an earlier drop.
            imgFull.rectTransform.anchoredPosition = Vector2.zero;
            imgFull.color = Color.white;
            _fullAnimator.SetTrigger("dropTrigger");
        }
        else if(dropType == HeartDropType.Right)
        {
            // The right half is a separate image shown only for a drop, so it is activated before
            // its trigger fires.
            imgRight.gameObject.SetActive(true);
            imgRight.rectTransform.anchoredPosition = Vector2.zero;
            imgRight.color = Color.white;
            _rightAnimator.SetTrigger("dropTrigger");
        }
        else if(dropType == HeartDropType.Left)
        {
            imgHalf.rectTransform.anchoredPosition = Vector2.zero;
            imgHalf.color = Color.white;
            _halfAnimator.SetTrigger("dropTrigger");
        }
    }    

    public void FullHeart(bool isAnim)
    {
        if(_curStatus < HeartStatus.Full && isAnim)
        {
            HeartTween();
        }
        imgHalf.gameObject.SetActive(false);
        imgFull.rectTransform.anchoredPosition = Vector2.zero;
        imgFull.color = Color.white;
        imgFull.gameObject.SetActive(true);
        _curStatus = HeartStatus.Full;
    }

    public void HalfHeart(bool isAnim)
    {
        if(_curStatus < HeartStatus.Half && isAnim)
        {
            HeartTween();
        }
        // Going from full to half animates the right half falling while the half image stays.
        if(_curStatus > HeartStatus.Half && isAnim)
        {
            DropHeart(HeartDropType.Right);
        }
        imgHalf.rectTransform.anchoredPosition = Vector2.zero;
        imgHalf.color = Color.white;
        imgHalf.gameObject.SetActive(true);
        imgFull.gameObject.SetActive(false);
        _curStatus = HeartStatus.Half;
    }

    public void EmptyHeart(bool isAnim)
    {
        if(_curStatus == HeartStatus.Full && isAnim)
        {
            DropHeart(HeartDropType.Full);
        }
        else if(_curStatus == HeartStatus.Half && isAnim)
        {
            DropHeart(HeartDropType.Left);
        }
        // With animation, the images stay active for the drop animation to play; without it, both
        // are hidden at once.
        if(!isAnim)
        {
            imgHalf.gameObject.SetActive(false);
            imgFull.gameObject.SetActive(false);
        }

        _curStatus = HeartStatus.Empty;
    }

}
