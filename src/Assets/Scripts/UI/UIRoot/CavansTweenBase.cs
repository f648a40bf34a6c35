/*
 * Base for canvases that slide between their start position and the position of the object tagged
 * `Target`. `Awake` records the start local position and finds the target; a `Target`-tagged
 * object must exist by then. `OpenCavas` activates the canvas and tweens it to the target.
 * `CloseCavas` tweens it back and then runs the callback. Both tweens use unscaled time, so they
 * still play while the game is paused.
 */
using DG.Tweening;
using UnityEngine;

public class CavansTweenBase: MonoBehaviour
{

    protected virtual void Awake()
    {
        rect = GetComponent<RectTransform>();
        startLocPoint = transform.localPosition;
        Target = GameObject.FindGameObjectWithTag("Target").transform;
    }


    private Transform Target;
    private Vector3 startLocPoint;
    private RectTransform rect;
    public float duration;


    public virtual void OpenCavas()
    {
        gameObject.SetActive(true);
        // Opening moves the canvas to the first sibling and closing moves it to the last, which
        // changes its draw order under the parent.
        gameObject.transform.SetAsFirstSibling();
        Tweener mTweener = rect.DOLocalMove(Target.localPosition, duration);
        mTweener.SetUpdate(true);
        mTweener.SetEase(Ease.InSine);
    }
    public virtual void CloseCavas(TweenCallback callBack)
    {
        gameObject.transform.SetAsLastSibling();
        Tweener mTweener = rect.DOLocalMove(startLocPoint, duration);
        mTweener.SetUpdate(true);
        mTweener.SetEase(Ease.InSine);
        // Closing does not deactivate the object; anything that should happen after the slide has
        // to be done in the callback.
        mTweener.OnComplete(callBack);

    }
}
