/*
 * Adds a 0.15-second scale shake of strength 0.5 on every axis after delay, and leaves the scale
 * untouched on idle.
 */
using UnityEngine;
using DG.Tweening;

public class WidgetNormalScaleShakeDesire : WidgetEffectDesire
{
    public void SetToEffect(float delay)
    {
        Init();
        tweener = rect.DOShakeScale (0.15f, Vector3.one * 0.5f, 2, 0f);
        tweener.SetDelay(delay);
        tweener.SetEase(Ease.InSine);
    }

    public override void SetToIdle()
    {
    }
}
