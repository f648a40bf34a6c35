/*
 * Slides the widget from effectTarget to anchored position zero in 0.15 seconds after delay, then
 * shakes it vertically by 10 units for 0.1 seconds; idle snaps it back to zero.
 */
using UnityEngine;
using DG.Tweening;

public class WidgetPosFadeShakeDesire : WidgetEffectDesire
{

    public void SetToEffect(float delay)
    {
        Init();
        rect.anchoredPosition = effectTarget;
        tweener = rect.DOAnchorPos(Vector3.zero, 0.15f);
        tweener.SetDelay(delay);
        tweener.SetEase(Ease.InSine);
        tweener.OnComplete(OnButtonShake);
    }

    public override void SetToIdle()
    {
        Init();
        if (rect.anchoredPosition != Vector2.zero)
        {
            rect.anchoredPosition = Vector2.zero;
        }
    }

    void OnButtonShake()
    {
        rect.DOShakePosition(0.1f, Vector3.up * 10f, 10, 0f);
    }
}
