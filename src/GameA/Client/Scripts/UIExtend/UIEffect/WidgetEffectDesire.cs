/*
 * Base for widget pop-in effects on a RectTransform: each entry point first calls Init, which
 * caches the rect and kills any running tween, then sets or animates the scale.
 */
using UnityEngine;
using DG.Tweening;

public class WidgetEffectDesire : MonoBehaviour
{
    public Vector3 effectTarget = new Vector3(1f, 1.2f, 1f);
    public int sortingOrder;
    public int sortingGroup;
    protected RectTransform rect;
    protected Tween tweener;

    protected void Init()
    {
        if (rect == null)
        {
            rect = transform as RectTransform;
        }
        if (tweener != null)
        {
            // Kill(false) stops the tween without snapping it to its end value.
            tweener.Kill(false);
        }
    }

    public void SetToEffect(float delay)
    {
        Init();
        // The widget starts collapsed vertically, then after delay springs to full height in 0.15
        // seconds, with OutBack overshooting slightly past 1.
        rect.localScale = new Vector3(1f, 0f, 1f);
        tweener = rect.DOScale(new Vector3(1f, 1f, 1f), 0.15f);
        tweener.SetDelay(delay);
        tweener.SetEase(Ease.OutBack);
    }

    public virtual void SetToIdle()
    {
        Init();
        if (rect.localScale != new Vector3(1, 0, 1))
        {
            rect.localScale = new Vector3(1f, 0f, 1f);
        }
    }

    public void SetToNormal()
    {
		Init();
        if (rect.localScale != Vector3.one)
        {
            rect.localScale = Vector3.one;
        }
    }

    void OnButtonShake()
    {
        rect.DOShakeScale(0.2f, Vector3.up, 2, 0f);
    }
}
