/*
 * Same countdown with a gentler pop: digits start at 0.8 scale on X and Y, keep Z at 1, and use
 * the base timings.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UICountDownNew : UICountDown
{
    public override void NumberAction(Image number)
    {
        number.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
        number.transform.DOScale(new Vector3(1.0f, 1.0f, 1.0f), 0.2f).SetEase(Ease.OutBounce).SetUpdate(true);
        number.DOColor(new Color(1.0f, 1.0f, 1.0f, 0f), 0.25f).SetDelay(0.85f).SetUpdate(true);
    }
}
