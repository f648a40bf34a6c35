/*
 * Nudges a UI graphic's anchored position on press: pointer down tweens it by pressedOffset, and
 * pointer up tweens it back to the rest position, or to rest plus hoverdOffset when the release is
 * not flagged as an exit. OnEnable finds the graphic to move and records its rest position in loc,
 * and Set kills the single running tween in mTween before starting the next, so press and release
 * never overlap.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GraphicPositionDesire : GraphicDesire {

    public Vector3 pressedOffset;
    public Vector3 hoverdOffset;

    private bool rootGraphic;

    private RectTransform graphicRct;
    public bool isUpTweenDone;

    private Tween mTween;
    public void Kill()
    {
        if (null != mTween)
            mTween.Kill ();
    }

    protected override void Awake()
    {
        base.Awake();

        single.ResetEvent(OnPointDown, EventTriggerType.PointerDown);
        single.ResetArgEvent<bool>(OnPointUp, false, EventTriggerType.PointerUp);

        // Needs a parent; when the parent has a LayoutGroup, only the children are searched for a
        // Graphic, leaving the layout-controlled object itself unmoved.
        rootGraphic = null == transform.parent.GetComponent<LayoutGroup>();
    }

    private void OnEnable()
    {
        Graphic graph = null;

        if (rootGraphic)
        {
            graph = GetComponent<Graphic>();

            if (null == graph)
            {
                for (int i = 0; i < transform.childCount; i++)
                {
                    graph = transform.GetChild(i).GetComponent<Graphic>();

                    if (null != graph)
                        break;
                }
            }
        }
        else
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                graph = transform.GetChild(i).GetComponent<Graphic>();

                if (null != graph)
                    break;
            }
        }

        if (null == graph)
            Debug.LogError("Current root dont have one Graphic");

        graphicRct = graph.rectTransform;
        loc = graphicRct.anchoredPosition;
    }
    void OnGrahpicParentChange(bool backToOrigin)
    {
        Kill();
    }
    void OnPointEnter()
    {
    }

    void OnPointDown()
    {
        // The rest position is re-read at each press, so a release returns to wherever the graphic
        // sat when pressed.
        loc = graphicRct.anchoredPosition;
        Tween tween = Set(loc + pressedOffset);
        tween.OnComplete(OnDownCompleted);
    }

    void OnPointUp(bool isExited)
    {
        Tween tween = Set(isExited ? loc : loc + hoverdOffset);
        tween.OnComplete(OnUpCompleted);

        // Cleared after the up tween starts; OnUpCompleted sets it again when that tween finishes.
        isUpTweenDone = false;
    }

    Tween Set(Vector3 target)
    {
        if (null != mTween)
            mTween.Kill();

        mTween = graphicRct.DOAnchorPos(target, duration, false);
        mTween.SetUpdate(true);
        mTween.SetEase(Ease.Linear);
        return mTween;
    }


    void OnDownCompleted()
    {
    }

    void OnUpCompleted()
    {
        isUpTweenDone = true;
    }
}
