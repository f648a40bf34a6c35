// Stand-in for DOTween (DG.Tweening): the shortcut tweens on Transform, AudioSource and Component that the game calls.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        // ---- Component
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);

        public static int DOPause(this Component target) => DOTween.Pause(target);

        // ---- AudioSource
        public static Tweener DOFade(this AudioSource target, float endValue, float duration) =>
            Float(target, () => target.volume, v => target.volume = v, Math.Clamp(endValue, 0, 1), duration, false);

        public static Tweener DOPitch(this AudioSource target, float endValue, float duration) =>
            Float(target, () => target.pitch, v => target.pitch = v, endValue, duration, false);

        // ---- Transform: move
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            Vec3(target, () => target.position, v => target.position = v, endValue, duration, snapping);

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            Float(target, () => target.position.y, y => { var p = target.position; target.position = new Vector3(p.x, y, p.z); }, endValue, duration, snapping);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            Vec3(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, snapping);

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) =>
            Float(target, () => target.localPosition.x, x => { var p = target.localPosition; target.localPosition = new Vector3(x, p.y, p.z); }, endValue, duration, snapping);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            Float(target, () => target.localPosition.y, y => { var p = target.localPosition; target.localPosition = new Vector3(p.x, y, p.z); }, endValue, duration, snapping);

        // Moves by `byValue` adding only its own change each frame, so other tweens of the position still count.
        public static Tweener DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration, bool snapping = false)
        {
            Vector3 last = new Vector3(0, 0, 0);
            return new ValueTweener<Vector3>(target, () => new Vector3(0, 0, 0), v =>
            {
                if (snapping) v = Interp.Round(v);
                target.localPosition = Interp.Add(target.localPosition, Interp.Sub(v, last));
                last = v;
            }, byValue, duration, Interp.V3, Interp.Add);
        }

        // ---- Transform: scale
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            Vec3(target, () => target.localScale, v => target.localScale = v, endValue, duration, false);

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        // ---- Transform: rotate
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Rotate(target, () => target.rotation, q => target.rotation = q, endValue, duration, mode);

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Rotate(target, () => target.localRotation, q => target.localRotation = q, endValue, duration, mode);

        public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration) =>
            new ValueTweener<Quaternion>(target, () => target.rotation, q => target.rotation = q, endValue, duration,
                Interp.Slerp, (a, b) => a * b);

        public static Tweener DOLookAt(this Transform target, Vector3 towards, float duration,
            AxisConstraint axisConstraint = AxisConstraint.None, Vector3? up = null)
        {
            var t = new ValueTweener<Vector3>(target, () => target.rotation.eulerAngles, v => target.rotation = Quaternion.Euler(v),
                towards, duration, Interp.V3, Interp.Add);
            t.onStartup = tw =>
            {
                Vector3 p = target.position, dir = Interp.Sub(towards, p);
                if (axisConstraint == AxisConstraint.X) dir = new Vector3(0, dir.y, dir.z);
                else if (axisConstraint == AxisConstraint.Y) dir = new Vector3(dir.x, 0, dir.z);
                else if (axisConstraint == AxisConstraint.Z) dir = new Vector3(dir.x, dir.y, 0);
                tw.end = Interp.Magnitude(dir) > 0 ? Quaternion.LookRotation(dir, up ?? Vector3.up).eulerAngles : tw.start;
                ShortestEnd(tw);
            };
            return t;
        }

        static Tweener Rotate(Transform target, Func<Quaternion> get, Action<Quaternion> set, Vector3 endValue, float duration, RotateMode mode)
        {
            if (mode == RotateMode.LocalAxisAdd || mode == RotateMode.WorldAxisAdd)
            {
                // Tweens the added angles from zero; the rotation at the start is read once at startup.
                Quaternion from = Quaternion.identity;
                return new ValueTweener<Vector3>(target, () => { from = get(); return new Vector3(0, 0, 0); },
                    v => set(mode == RotateMode.LocalAxisAdd ? from * Quaternion.Euler(v) : Quaternion.Euler(v) * from),
                    endValue, duration, Interp.V3, Interp.Add);
            }
            var t = new ValueTweener<Vector3>(target, () => get().eulerAngles, v => set(Quaternion.Euler(v)), endValue, duration, Interp.V3, Interp.Add);
            if (mode == RotateMode.Fast) t.onStartup = ShortestEnd;
            return t;
        }

        // RotateMode.Fast: each angle takes the short way round (never more than 180 degrees).
        static void ShortestEnd(ValueTweener<Vector3> t)
        {
            if (t.isRelative) return;
            Vector3 s = t.start, e = t.end;
            t.end = new Vector3(s.x + Shortest(e.x, s.x), s.y + Shortest(e.y, s.y), s.z + Shortest(e.z, s.z));
        }

        static float Shortest(float end, float start)
        {
            if (end > 360) end %= 360;
            float change = end - start, abs = Math.Abs(change);
            return abs > 180 ? (change > 0 ? -(360 - abs) : 360 - abs) : change;
        }

        // ---- Transform: path
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear,
            PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null) =>
            new PathTweener(target, () => target.position, v => target.position = v, path, duration, pathType, resolution);

        // ---- Transform: shake and punch
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1, int vibrato = 10,
            float randomness = 90, bool snapping = false, bool fadeOut = true) =>
            Shake(target, () => target.localPosition, v => target.localPosition = v, duration, new Vector3(strength, strength, strength),
                false, vibrato, randomness, snapping, fadeOut, false);

        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10,
            float randomness = 90, bool snapping = false, bool fadeOut = true) =>
            Shake(target, () => target.localPosition, v => target.localPosition = v, duration, strength, true, vibrato, randomness, snapping, fadeOut, false);

        public static Tweener DOShakeScale(this Transform target, float duration, Vector3 strength, int vibrato = 10,
            float randomness = 90, bool fadeOut = true) =>
            Shake(target, () => target.localScale, v => target.localScale = v, duration, strength, true, vibrato, randomness, false, fadeOut, false);

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            elasticity = Math.Clamp(elasticity, 0, 1);
            float strength = Interp.Magnitude(punch);
            int n = Math.Max(2, (int)(vibrato * duration));
            float decay = strength / n;
            var tos = new Vector3[n];
            for (int i = 0; i < n - 1; i++)
            {
                if (i == 0) tos[i] = punch;
                else if (i % 2 != 0) tos[i] = Interp.Scale(Interp.ClampMagnitude(punch, strength * elasticity), -1);
                else tos[i] = Interp.ClampMagnitude(punch, strength);
                strength -= decay;
            }
            tos[n - 1] = new Vector3(0, 0, 0);
            return new PointsTweener(target, () => target.localScale, v => target.localScale = v, tos, PointsTweener.Legs(n, duration, true), duration);
        }

        // DOTween's shake: random directions turning round by about half a circle each leg, weakening if fadeOut.
        internal static Tweener Shake(object target, Func<Vector3> get, Action<Vector3> set, float duration, Vector3 strength,
            bool vectorBased, int vibrato, float randomness, bool snapping, bool fadeOut, bool ignoreZ)
        {
            float magnitude = vectorBased ? Interp.Magnitude(strength) : strength.x;
            int n = Math.Max(2, (int)(vibrato * duration));
            float decay = magnitude / n, ang = UnityEngine.Random.Range(0f, 360f);
            var tos = new Vector3[n];
            for (int i = 0; i < n - 1; i++)
            {
                if (i > 0) ang = ang - 180 + UnityEngine.Random.Range(-randomness, randomness);
                float rad = ang * MathF.PI / 180;
                var to = new Vector3(MathF.Cos(rad) * magnitude, MathF.Sin(rad) * magnitude, 0);
                if (!ignoreZ)
                {
                    float b = UnityEngine.Random.Range(-randomness, randomness) * MathF.PI / 180; // turned round the up axis
                    to = new Vector3(to.x * MathF.Cos(b), to.y, -to.x * MathF.Sin(b));
                }
                if (vectorBased)
                    to = new Vector3(Interp.ClampMagnitude(to, strength.x).x, Interp.ClampMagnitude(to, strength.y).y, Interp.ClampMagnitude(to, strength.z).z);
                tos[i] = to;
                if (fadeOut) magnitude -= decay;
                if (vectorBased) strength = Interp.ClampMagnitude(strength, magnitude);
            }
            tos[n - 1] = new Vector3(0, 0, 0);
            Action<Vector3> setter = snapping ? v => set(Interp.Round(v)) : set;
            return new PointsTweener(target, get, setter, tos, PointsTweener.Legs(n, duration, fadeOut), duration);
        }

        // ---- helpers shared with the UI shortcuts
        internal static Tweener Vec3(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration, bool snapping) =>
            new ValueTweener<Vector3>(target, get, snapping ? v => set(Interp.Round(v)) : set, end, duration, Interp.V3, Interp.Add);

        internal static Tweener Vec2(object target, Func<Vector2> get, Action<Vector2> set, Vector2 end, float duration, bool snapping) =>
            new ValueTweener<Vector2>(target, get, snapping ? v => set(Interp.Round(v)) : set, end, duration, Interp.V2, Interp.Add);

        internal static Tweener Float(object target, Func<float> get, Action<float> set, float end, float duration, bool snapping) =>
            new ValueTweener<float>(target, get, snapping ? v => set(MathF.Round(v)) : set, end, duration, Interp.F, Interp.AddF);
    }
}
