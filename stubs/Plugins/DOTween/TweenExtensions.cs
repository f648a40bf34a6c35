// Stand-in for DOTween (DG.Tweening): controlling tweens (TweenExtensions) and setting them up and building
// sequences (TweenSettingsExtensions).
namespace DG.Tweening
{
    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active || t.isSequenced) return; // nested tweens are run by their Sequence
            if (complete && !t.isComplete && t.loops != -1)
            {
                t.delayComplete = true;
                if (!t.Goto(t.FullDuration, true)) return;
            }
            t.DoKill();
        }

        public static void Complete(this Tween t)
        {
            if (t == null || !t.active || t.isSequenced || t.loops == -1) return;
            t.delayComplete = true;
            if (t.Goto(t.FullDuration, true) && t.autoKill) t.DoKill();
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null && t.active && !t.isSequenced) t.isPlaying = false;
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t == null || !t.active || t.isSequenced || t.isPlaying) return t;
            t.isPlaying = true;
            if (t.playedOnce && t.delayComplete) t.Fire(t.onPlay);
            return t;
        }

        public static void Rewind(this Tween t, bool includeDelay = true)
        {
            if (t == null || !t.active || t.isSequenced) return;
            t.isPlaying = false;
            if (includeDelay) { t.elapsedDelay = 0; t.delayComplete = t.delay <= 0; }
            if (t.startupDone) t.Goto(0, false);
        }

        public static void Restart(this Tween t, bool includeDelay = true)
        {
            if (t == null || !t.active || t.isSequenced) return;
            t.Rewind(includeDelay);
            if (t.active) t.Play();
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetId<T>(this T t, object id) where T : Tween
        {
            if (t != null && t.active) t.id = id;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t == null || !t.active || t.creationLocked) return t;
            t.loops = loops < -1 ? -1 : loops == 0 ? 1 : loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t == null || !t.active || t.creationLocked) return t;
            t.loopType = loopType;
            return t.SetLoops(loops);
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t == null || !t.active) return t;
            t.easeType = ease;
            t.easeOvershoot = IsFlash(ease) ? (int)DOTween.DefaultOvershoot : DOTween.DefaultOvershoot;
            t.easePeriod = 0;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween
        {
            if (t == null || !t.active) return t;
            t.easeType = ease;
            t.easeOvershoot = IsFlash(ease) ? (int)overshoot : overshoot;
            t.easePeriod = 0;
            return t;
        }

        static bool IsFlash(Ease e) => e == Ease.Flash || e == Ease.InFlash || e == Ease.OutFlash || e == Ease.InOutFlash;

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t == null || !t.active || t.creationLocked) return t;
            t.delay = delay;
            t.delayComplete = delay <= 0;
            return t;
        }

        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween
        {
            if (t == null || !t.active || t.creationLocked || t.startupDone) return t;
            t.isRelative = isRelative;
            return t;
        }

        // SetUpdate(true): the tween runs on unscaled time (ignores Time.timeScale).
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            if (t != null && t.active) t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }

        public static T From<T>(this T t, bool isRelative = false) where T : Tweener
        {
            if (t != null && t.active) t.DoFrom(isRelative);
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { if (t != null && t.active) t.onStart = action; return t; }
        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween { if (t != null && t.active) t.onPlay = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { if (t != null && t.active) t.onUpdate = action; return t; }
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null && t.active) t.onStepComplete = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null && t.active) t.onComplete = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { if (t != null && t.active) t.onKill = action; return t; }
        public static T OnWaypointChange<T>(this T t, TweenCallback<int> action) where T : Tween { if (t != null && t.active) t.onWaypointChange = action; return t; }

        public static Sequence Append(this Sequence s, Tween t)
        {
            s?.DoInsert(t, s.duration);
            return s;
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            s?.DoInsert(t, s.lastTweenInsertTime);
            return s;
        }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            s?.DoInsert(t, atPosition);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            if (s != null && s.CanAdd()) s.duration += interval;
            return s;
        }

        public static Sequence PrependInterval(this Sequence s, float interval)
        {
            if (s == null || !s.CanAdd()) return s;
            foreach (var it in s.items) { it.position += interval; it.end += interval; }
            s.duration += interval;
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            if (s != null && s.CanAdd() && callback != null)
                s.items.Add(new Sequence.Item { callback = callback, position = s.duration, end = s.duration });
            return s;
        }
    }
}
