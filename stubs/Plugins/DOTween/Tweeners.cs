// Stand-in for DOTween (DG.Tweening): the kinds of Tweener (a value from start to end, a path, a shake/punch).
using System;
using UnityEngine;

namespace DG.Tweening
{
    // Tweens one value read by `getter` and written by `setter` from its start value to `end`.
    internal sealed class ValueTweener<T> : Tweener
    {
        readonly Func<T> getter;
        readonly Action<T> setter;
        readonly Func<T, T, float, T> lerp; // unclamped
        readonly Func<T, T, T> add;
        internal T start, end;
        internal Action<ValueTweener<T>> onStartup; // adjusts `end` once the start value is known

        internal ValueTweener(object target, Func<T> getter, Action<T> setter, T end, float duration,
            Func<T, T, float, T> lerp, Func<T, T, T> add)
        {
            this.target = target; this.getter = getter; this.setter = setter; this.end = end;
            this.duration = duration < 0 ? 0 : duration; this.lerp = lerp; this.add = add;
            easeType = DOTween.DefaultEase;
            DOTween.Add(this);
        }

        internal override void Startup()
        {
            start = getter();
            if (isRelative) end = add(start, end);
            onStartup?.Invoke(this);
        }

        // From(): the current value becomes the end, the given one the start, applied at once.
        internal override void DoFrom(bool relative)
        {
            if (startupDone || creationLocked) return;
            startupDone = true;
            T current = getter();
            start = relative ? add(current, end) : end;
            end = current;
            onStartup?.Invoke(this);
            setter(start);
        }

        internal override bool Apply(float pos, int loopOffset, bool callbacks)
        {
            setter(lerp(start, end, loopOffset + Eased(pos, duration)));
            return active;
        }
    }

    // DOPath: moves through the current position and the waypoints, at constant speed along the path.
    internal sealed class PathTweener : Tweener
    {
        readonly Func<Vector3> getter;
        readonly Action<Vector3> setter;
        readonly Vector3[] path;
        readonly PathType pathType;
        readonly int resolution;
        Vector3[] wps, samples;
        float[] lengths; // path length from the start to each sample
        int lastWaypoint = -1;

        internal PathTweener(object target, Func<Vector3> getter, Action<Vector3> setter, Vector3[] path, float duration,
            PathType pathType, int resolution)
        {
            this.target = target; this.getter = getter; this.setter = setter;
            this.path = path ?? new Vector3[0]; this.duration = duration < 0 ? 0 : duration;
            this.pathType = pathType; this.resolution = resolution < 1 ? 1 : resolution;
            easeType = DOTween.DefaultEase;
            DOTween.Add(this);
        }

        internal override void Startup()
        {
            wps = new Vector3[path.Length + 1];
            wps[0] = getter();
            Array.Copy(path, 0, wps, 1, path.Length);
            int segs = wps.Length - 1, per = pathType == PathType.Linear ? 1 : resolution;
            samples = new Vector3[segs * per + 1];
            lengths = new float[samples.Length];
            samples[0] = wps[0];
            for (int s = 0; s < segs; s++)
                for (int j = 1; j <= per; j++)
                {
                    int k = s * per + j;
                    samples[k] = PointOn(s, (float)j / per);
                    lengths[k] = lengths[k - 1] + Interp.Distance(samples[k - 1], samples[k]);
                }
        }

        Vector3 PointOn(int seg, float t)
        {
            Vector3 b = wps[seg], c = wps[seg + 1];
            if (pathType == PathType.Linear) return Interp.V3(b, c, t);
            Vector3 a = seg > 0 ? wps[seg - 1] : Interp.V3(c, b, 2); // mirrored phantom points at the ends
            Vector3 d = seg + 2 < wps.Length ? wps[seg + 2] : Interp.V3(b, c, 2);
            float t2 = t * t, t3 = t2 * t;
            Func<float, float, float, float, float> cr = (pa, pb, pc, pd) =>
                0.5f * (2 * pb + (pc - pa) * t + (2 * pa - 5 * pb + 4 * pc - pd) * t2 + (3 * pb - pa - 3 * pc + pd) * t3);
            return new Vector3(cr(a.x, b.x, c.x, d.x), cr(a.y, b.y, c.y, d.y), cr(a.z, b.z, c.z, d.z));
        }

        internal override bool Apply(float pos, int loopOffset, bool callbacks)
        {
            float perc = Math.Clamp(Eased(pos, duration), 0, 1);
            float total = lengths[lengths.Length - 1], dist = perc * total;
            int i = 1;
            while (i < lengths.Length - 1 && lengths[i] < dist) i++;
            Vector3 p = samples.Length == 1 ? samples[0]
                : Interp.V3(samples[i - 1], samples[i], lengths[i] > lengths[i - 1] ? (dist - lengths[i - 1]) / (lengths[i] - lengths[i - 1]) : 1);
            if (loopOffset > 0) p = Interp.Add(p, Interp.Scale(Interp.Sub(wps[wps.Length - 1], wps[0]), loopOffset));
            setter(p);
            if (onWaypointChange == null || !callbacks) return active;
            int per = pathType == PathType.Linear ? 1 : resolution, wp = 0;
            if (perc >= 1) wp = wps.Length - 1;
            else while (wp + 1 < wps.Length - 1 && lengths[(wp + 1) * per] <= dist) wp++;
            if (wp == lastWaypoint) return active;
            lastWaypoint = wp;
            try { onWaypointChange(wp); }
            catch (Exception e) { Debug.LogWarning("An error inside a tween callback was silently taken care of > " + e); }
            return active;
        }
    }

    // Shakes and punches: moves through offsets from the start value, each leg with its own share of the duration.
    internal sealed class PointsTweener : Tweener
    {
        readonly Func<Vector3> getter;
        readonly Action<Vector3> setter;
        readonly Vector3[] offsets;
        readonly float[] legs;
        Vector3 start;

        internal PointsTweener(object target, Func<Vector3> getter, Action<Vector3> setter, Vector3[] offsets, float[] legs, float duration)
        {
            this.target = target; this.getter = getter; this.setter = setter; this.offsets = offsets; this.legs = legs;
            this.duration = duration < 0 ? 0 : duration;
            easeType = DOTween.DefaultEase;
            DOTween.Add(this);
        }

        internal override void Startup() { start = getter(); }

        internal override bool Apply(float pos, int loopOffset, bool callbacks)
        {
            int i = 0;
            float legStart = 0;
            while (i < legs.Length - 1 && pos > legStart + legs[i]) legStart += legs[i++];
            Vector3 from = i == 0 ? new Vector3(0, 0, 0) : offsets[i - 1];
            Vector3 offset = Interp.V3(from, offsets[i], Eased(Math.Min(pos - legStart, legs[i]), legs[i]));
            setter(Interp.Add(start, offset));
            return active;
        }

        // DOTween's leg durations: equal, or growing towards the end when fading out; scaled to `duration`.
        internal static float[] Legs(int count, float duration, bool growing)
        {
            var legs = new float[count];
            float sum = 0;
            for (int i = 0; i < count; i++) sum += legs[i] = growing ? duration * (i + 1) / count : duration / count;
            for (int i = 0; i < count; i++) legs[i] = sum > 0 ? legs[i] / sum * duration : 0;
            return legs;
        }
    }

    // Plain component maths, so the tweens need nothing of the value types but their fields.
    internal static class Interp
    {
        internal static float F(float a, float b, float t) => a + (b - a) * t;
        internal static float AddF(float a, float b) => a + b;
        internal static Vector2 V2(Vector2 a, Vector2 b, float t) => new Vector2(F(a.x, b.x, t), F(a.y, b.y, t));
        internal static Vector2 Add(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        internal static Vector3 V3(Vector3 a, Vector3 b, float t) => new Vector3(F(a.x, b.x, t), F(a.y, b.y, t), F(a.z, b.z, t));
        internal static Vector3 Add(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        internal static Vector3 Sub(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        internal static Color C(Color a, Color b, float t) => new Color(F(a.r, b.r, t), F(a.g, b.g, t), F(a.b, b.b, t), F(a.a, b.a, t));
        internal static Color Add(Color a, Color b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a);
        internal static float Distance(Vector3 a, Vector3 b) =>
            MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));
        internal static float Magnitude(Vector3 v) => MathF.Sqrt(v.x * v.x + v.y * v.y + v.z * v.z);
        internal static Vector3 Scale(Vector3 v, float s) => new Vector3(v.x * s, v.y * s, v.z * s);
        internal static Vector3 ClampMagnitude(Vector3 v, float max)
        {
            float m = Magnitude(v);
            return m > max && m > 0 ? Scale(v, max / m) : v;
        }
        internal static Vector3 Round(Vector3 v) => new Vector3(MathF.Round(v.x), MathF.Round(v.y), MathF.Round(v.z));
        internal static Vector2 Round(Vector2 v) => new Vector2(MathF.Round(v.x), MathF.Round(v.y));

        internal static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w, sign = 1;
            if (dot < 0) { dot = -dot; sign = -1; }
            float wa, wb;
            if (dot > 0.9995f) { wa = 1 - t; wb = t; }
            else
            {
                float theta = MathF.Acos(dot), sin = MathF.Sin(theta);
                wa = MathF.Sin((1 - t) * theta) / sin;
                wb = MathF.Sin(t * theta) / sin;
            }
            wb *= sign;
            float x = wa * a.x + wb * b.x, y = wa * a.y + wb * b.y, z = wa * a.z + wb * b.z, w = wa * a.w + wb * b.w;
            float n = MathF.Sqrt(x * x + y * y + z * z + w * w);
            return n > 0 ? new Quaternion(x / n, y / n, z / n, w / n) : b;
        }
    }
}
