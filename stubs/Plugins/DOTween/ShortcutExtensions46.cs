// Stand-in for DOTween (DG.Tweening): the uGUI shortcut tweens (DOTween46) that the game calls.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions46
    {
        // ---- Graphic (Text, Image, ...)
        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            ShortcutExtensions.Float(target, () => target.color.a, a =>
            {
                var c = target.color;
                target.color = new Color(c.r, c.g, c.b, a);
            }, endValue, duration, false);

        public static Tweener DOColor(this Graphic target, Color endValue, float duration) =>
            new ValueTweener<Color>(target, () => target.color, c => target.color = c, endValue, duration, Interp.C, Interp.Add);

        // ---- Image
        public static Tweener DOFillAmount(this Image target, float endValue, float duration) =>
            ShortcutExtensions.Float(target, () => target.fillAmount, v => target.fillAmount = v, Math.Clamp(endValue, 0, 1), duration, false);

        // ---- Slider
        public static Tweener DOValue(this Slider target, float endValue, float duration, bool snapping = false) =>
            ShortcutExtensions.Float(target, () => target.value, v => target.value = v, endValue, duration, snapping);

        // ---- RectTransform
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) =>
            ShortcutExtensions.Vec2(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, snapping);

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false) =>
            ShortcutExtensions.Float(target, () => target.anchoredPosition.x,
                x => target.anchoredPosition = new Vector2(x, target.anchoredPosition.y), endValue, duration, snapping);

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false) =>
            ShortcutExtensions.Float(target, () => target.anchoredPosition.y,
                y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, y), endValue, duration, snapping);

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) =>
            ShortcutExtensions.Vec2(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration, snapping);

        public static Tweener DOShakeAnchorPos(this RectTransform target, float duration, float strength = 100, int vibrato = 10,
            float randomness = 90, bool snapping = false, bool fadeOut = true) =>
            ShortcutExtensions.Shake(target, () => { var p = target.anchoredPosition; return new Vector3(p.x, p.y, 0); },
                v => target.anchoredPosition = new Vector2(v.x, v.y), duration, new Vector3(strength, strength, strength),
                false, vibrato, randomness, snapping, fadeOut, true);
    }
}
