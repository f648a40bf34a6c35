/*
 * Pops the widget from zero scale to full size in 0.15 seconds after delay, with an OutBack
 * overshoot; idle collapses it back to zero.
 */
using UnityEngine;
using DG.Tweening;

public class WidgetZeroScaleShakeDesire : WidgetEffectDesire
{

    public void SetToEffect(float delay)
    {
        Init();
        rect.localScale = Vector3.zero;
        tweener = rect.DOScale(new Vector3(1f, 1f, 1f), 0.15f);
        tweener.SetDelay(delay);
        tweener.SetEase(Ease.OutBack);
    }

    public override void SetToIdle()
    {
        Init();
        if (rect.localScale != Vector3.zero)
        {
            rect.localScale = Vector3.zero;
        }
    }
}
