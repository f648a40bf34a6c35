// Stand-in for DOTween (DG.Tweening): the ease curves (DOTween's EaseManager formulas).
using System;

namespace DG.Tweening
{
    internal static class EaseManager
    {
        /// <summary>
        /// MathF works in single precision, whereas DOTween's formulas go through double-precision
        /// Math and cast back, so results can differ in the last bits.
        /// </summary>
        const float PiOver2 = MathF.PI * 0.5f, TwoPi = MathF.PI * 2;

        // Eased fraction (0..1, may overshoot) at `time` seconds of `duration`.
        internal static float Evaluate(Ease ease, float time, float duration, float overshoot, float period)
        {
            if (duration <= 0) return 1;
            switch (ease)
            {
                // INTERNAL_Custom is treated as linear here; DOTween instead evaluates the tween's
                // custom ease function or AnimationCurve.
                case Ease.Linear: case Ease.INTERNAL_Custom: return time / duration;
                case Ease.InSine: return -MathF.Cos(time / duration * PiOver2) + 1;
                case Ease.OutSine: return MathF.Sin(time / duration * PiOver2);
                case Ease.InOutSine: return -0.5f * (MathF.Cos(MathF.PI * time / duration) - 1);
                case Ease.InQuad: time /= duration; return time * time;
                case Ease.InOutQuad:
                    if ((time /= duration * 0.5f) < 1) return 0.5f * time * time;
                    time--; return -0.5f * (time * (time - 2) - 1);
                case Ease.InCubic: time /= duration; return time * time * time;
                case Ease.OutCubic: time = time / duration - 1; return time * time * time + 1;
                case Ease.InOutCubic:
                    if ((time /= duration * 0.5f) < 1) return 0.5f * time * time * time;
                    time -= 2; return 0.5f * (time * time * time + 2);
                case Ease.InQuart: time /= duration; return time * time * time * time;
                case Ease.OutQuart: time = time / duration - 1; return -(time * time * time * time - 1);
                case Ease.InOutQuart:
                    if ((time /= duration * 0.5f) < 1) return 0.5f * time * time * time * time;
                    time -= 2; return -0.5f * (time * time * time * time - 2);
                case Ease.InQuint: time /= duration; return time * time * time * time * time;
                case Ease.OutQuint: time = time / duration - 1; return time * time * time * time * time + 1;
                case Ease.InOutQuint:
                    if ((time /= duration * 0.5f) < 1) return 0.5f * time * time * time * time * time;
                    time -= 2; return 0.5f * (time * time * time * time * time + 2);
                case Ease.InExpo: return time == 0 ? 0 : MathF.Pow(2, 10 * (time / duration - 1));
                case Ease.OutExpo: return time == duration ? 1 : -MathF.Pow(2, -10 * time / duration) + 1;
                case Ease.InOutExpo:
                    if (time == 0) return 0;
                    if (time == duration) return 1;
                    if ((time /= duration * 0.5f) < 1) return 0.5f * MathF.Pow(2, 10 * (time - 1));
                    time--; return 0.5f * (-MathF.Pow(2, -10 * time) + 2);
                case Ease.InCirc: time /= duration; return -(MathF.Sqrt(1 - time * time) - 1);
                case Ease.OutCirc: time = time / duration - 1; return MathF.Sqrt(1 - time * time);
                case Ease.InOutCirc:
                    if ((time /= duration * 0.5f) < 1) return -0.5f * (MathF.Sqrt(1 - time * time) - 1);
                    time -= 2; return 0.5f * (MathF.Sqrt(1 - time * time) + 1);
                case Ease.InElastic:
                {
                    if (time == 0) return 0;
                    if ((time /= duration) == 1) return 1;
                    if (period == 0) period = duration * 0.3f;
                    float s = ElasticShift(ref overshoot, period);
                    time -= 1;
                    return -(overshoot * MathF.Pow(2, 10 * time) * MathF.Sin((time * duration - s) * TwoPi / period));
                }
                case Ease.OutElastic:
                {
                    if (time == 0) return 0;
                    if ((time /= duration) == 1) return 1;
                    if (period == 0) period = duration * 0.3f;
                    float s = ElasticShift(ref overshoot, period);
                    return overshoot * MathF.Pow(2, -10 * time) * MathF.Sin((time * duration - s) * TwoPi / period) + 1;
                }
                case Ease.InOutElastic:
                {
                    if (time == 0) return 0;
                    if ((time /= duration * 0.5f) == 2) return 1;
                    if (period == 0) period = duration * (0.3f * 1.5f);
                    float s = ElasticShift(ref overshoot, period);
                    if (time < 1)
                    {
                        time -= 1;
                        return -0.5f * (overshoot * MathF.Pow(2, 10 * time) * MathF.Sin((time * duration - s) * TwoPi / period));
                    }
                    time -= 1;
                    return overshoot * MathF.Pow(2, -10 * time) * MathF.Sin((time * duration - s) * TwoPi / period) * 0.5f + 1;
                }
                case Ease.InBack: time /= duration; return time * time * ((overshoot + 1) * time - overshoot);
                case Ease.OutBack: time = time / duration - 1; return time * time * ((overshoot + 1) * time + overshoot) + 1;
                case Ease.InOutBack:
                    overshoot *= 1.525f;
                    if ((time /= duration * 0.5f) < 1) return 0.5f * (time * time * ((overshoot + 1) * time - overshoot));
                    time -= 2; return 0.5f * (time * time * ((overshoot + 1) * time + overshoot) + 2);
                case Ease.InBounce: return BounceIn(time, duration);
                case Ease.OutBounce: return BounceOut(time, duration);
                case Ease.InOutBounce:
                    if (time < duration * 0.5f) return BounceIn(time * 2, duration) * 0.5f;
                    return BounceOut(time * 2 - duration, duration) * 0.5f + 0.5f;
                case Ease.Flash: case Ease.InFlash: case Ease.OutFlash: case Ease.InOutFlash:
                    return Flash(ease, time, duration, overshoot, period);
                case Ease.INTERNAL_Zero: return 1;
                default: // OutQuad, DOTween's default ease
                    time /= duration; return -time * (time - 2);
            }
        }

        static float ElasticShift(ref float amplitude, float period)
        {
            if (amplitude < 1) { amplitude = 1; return period / 4; }
            return period / TwoPi * MathF.Asin(1 / amplitude);
        }

        static float BounceIn(float time, float duration) => 1 - BounceOut(duration - time, duration);

        static float BounceOut(float time, float duration)
        {
            if ((time /= duration) < 1 / 2.75f) return 7.5625f * time * time;
            if (time < 2 / 2.75f) { time -= 1.5f / 2.75f; return 7.5625f * time * time + 0.75f; }
            if (time < 2.5f / 2.75f) { time -= 2.25f / 2.75f; return 7.5625f * time * time + 0.9375f; }
            time -= 2.625f / 2.75f; return 7.5625f * time * time + 0.984375f;
        }

        // Flash eases: `overshoot` is the number of flashes, `period` the bias (-1..1).
        static float Flash(Ease ease, float time, float duration, float overshoot, float period)
        {
            if (overshoot < 1) overshoot = 1;
            int step = (int)MathF.Ceiling(time / duration * overshoot);
            float stepDuration = duration / overshoot;
            time -= stepDuration * (step - 1);
            float dir = step % 2 != 0 ? 1 : -1;
            if (dir < 0) time -= stepDuration;
            time *= dir;
            float t = time / stepDuration, res;
            switch (ease)
            {
                case Ease.InFlash: res = t * t; break;
                case Ease.OutFlash: res = -t * (t - 2); break;
                case Ease.InOutFlash:
                    t = time / (stepDuration * 0.5f);
                    if (t < 1) res = 0.5f * t * t;
                    else { t--; res = -0.5f * (t * (t - 2) - 1); }
                    break;
                default: res = t; break;
            }
            if (dir > 0 && (int)overshoot % 2 == 0) step++;
            else if (dir < 0 && (int)overshoot % 2 != 0) step++;
            float eased = 0, decimals = 0;
            if (period > 0)
            {
                float truncated = MathF.Truncate(overshoot);
                decimals = overshoot - truncated;
                if (truncated % 2 > 0) decimals = 1 - decimals;
                decimals = decimals * step / overshoot;
                eased = res * (overshoot - step) / overshoot;
            }
            else if (period < 0)
            {
                period = -period;
                eased = res * step / overshoot;
            }
            res += (eased - res) * period + decimals;
            return res > 1 ? 1 : res;
        }
    }
}
