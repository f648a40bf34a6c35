// Stand-in for DOTween (DG.Tweening): Tween, Tweener, Sequence and their timeline (delay, loops, ease, callbacks).
using System;
using System.Collections.Generic;
using System.Linq;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);

    public abstract class Tween
    {
        internal object target, id;
        internal float duration, delay, elapsedDelay;
        internal double elapsed; // seconds played after the delay, over all loops
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease easeType;
        internal float easeOvershoot = DOTween.DefaultOvershoot, easePeriod;
        internal bool active = true, isPlaying = true, autoKill = true, isIndependentUpdate, isRelative;
        internal bool isSequenced, creationLocked, startupDone, playedOnce, isComplete;
        internal bool delayComplete = true;
        internal bool atStart = true; // at position 0 by creation or rewind: things placed at 0 are still to be passed
        internal TweenCallback onStart, onPlay, onUpdate, onStepComplete, onComplete, onKill;
        internal TweenCallback<int> onWaypointChange;

        internal double FullDuration => loops == -1 ? (duration > 0 ? double.PositiveInfinity : 0) : (double)duration * loops;

        internal virtual void Startup() { }

        // Renders one loop's timeline moving from local position `from` (-1: before the start) to `to`;
        // returns false once the tween got killed.
        internal abstract bool ApplyLoop(float from, float to, int loop, bool callbacks);

        internal bool Fire(TweenCallback callback)
        {
            if (callback == null) return active;
            try { callback(); }
            catch (Exception e) // DOTween's safe mode: a failing callback doesn't stop the tweens
            {
                UnityEngine.Debug.LogWarning("An error inside a tween callback was silently taken care of > " + e);
            }
            return active;
        }

        (int loop, float pos) Split(double x)
        {
            if (loops != -1 && x >= FullDuration) return (loops - 1, duration);
            int l = (int)Math.Floor(x / duration);
            float p = (float)(x - (double)l * duration);
            return (l, Math.Clamp(p, 0, duration));
        }

        float Map(int loop, float pos) => loopType == LoopType.Yoyo && (loop & 1) == 1 ? duration - pos : pos;

        // Moves the tween to `to` seconds after its delay, firing callbacks if asked; false once it got killed.
        internal bool Goto(double to, bool callbacks)
        {
            double full = FullDuration;
            if (to > full) to = full;
            if (to < 0) to = 0;
            if (!startupDone) { startupDone = true; Startup(); }
            if (callbacks && !playedOnce)
            {
                playedOnce = true;
                if (!Fire(onStart) || !Fire(onPlay)) return false;
            }
            double from = elapsed;
            bool fresh = atStart, wasComplete = isComplete;
            elapsed = to;
            isComplete = loops != -1 && to >= full;
            atStart = to <= 0 && !callbacks;
            int steps = 0;
            if (duration <= 0)
            {
                if (!ApplyLoop(fresh ? -1 : 0, 0, Math.Max(0, loops - 1), callbacks)) return false;
            }
            else
            {
                var (fl, fp) = Split(from);
                var (tl, tp) = Split(to);
                bool restart = loopType != LoopType.Yoyo;
                if (tl >= fl)
                {
                    float start = fresh ? -1 : Map(fl, fp);
                    for (int l = fl; l <= tl; l++)
                    {
                        if (l > fl)
                        {
                            steps++;
                            if (restart) { if (!ApplyLoop(duration, 0, l - 1, false)) return false; start = -1; }
                            else start = Map(l, 0);
                        }
                        if (!ApplyLoop(start, Map(l, l == tl ? tp : duration), l, callbacks)) return false;
                    }
                }
                else
                {
                    float start = Map(fl, fp);
                    for (int l = fl; l >= tl; l--)
                    {
                        if (l < fl)
                        {
                            if (restart) { if (!ApplyLoop(-1, duration, l, false)) return false; start = duration; }
                            else start = Map(l, duration);
                        }
                        if (!ApplyLoop(start, Map(l, l == tl ? tp : 0), l, callbacks)) return false;
                    }
                }
            }
            if (!callbacks) return active;
            if (!Fire(onUpdate)) return false;
            if (isComplete && !wasComplete) steps++;
            for (int i = 0; i < steps; i++) if (!Fire(onStepComplete)) return false;
            if (isComplete && !wasComplete && !Fire(onComplete)) return false;
            return active;
        }

        internal void DoKill()
        {
            if (!active) return;
            active = false;
            isPlaying = false;
            DOTween.Remove(this);
            if (this is Sequence s)
                foreach (var item in s.items) item.tween?.DoKill();
            Fire(onKill);
        }
    }

    public abstract class Tweener : Tween
    {
        internal sealed override bool ApplyLoop(float from, float to, int loop, bool callbacks)
        {
            // DOTween's safe mode kills a tween whose target has been destroyed; this stub only
            // skips the update, so the tween stays active and its callbacks keep firing.
            if (target is UnityEngine.Object o && o == null) return active; // target destroyed: nothing to set
            return Apply(to, loopType == LoopType.Incremental ? loop : 0, callbacks);
        }

        // Sets the target to its value at local position `pos` of a loop, `loopOffset` loops further for Incremental.
        internal abstract bool Apply(float pos, int loopOffset, bool callbacks);

        internal virtual void DoFrom(bool relative) { }

        internal float Eased(float pos, float dur) => EaseManager.Evaluate(easeType, pos, dur, easeOvershoot, easePeriod);
    }

    public sealed class Sequence : Tween
    {
        internal sealed class Item { public Tween tween; public TweenCallback callback; public float position, end; }

        internal List<Item> items = new List<Item>();
        internal float lastTweenInsertTime;

        internal Sequence() { easeType = Ease.Linear; }

        internal bool CanAdd() => active && !creationLocked;

        internal void DoInsert(Tween t, float at)
        {
            if (!CanAdd() || t == null || !t.active || t.isSequenced) return;
            DOTween.Remove(t);
            at += t.delay;
            lastTweenInsertTime = at;
            t.isSequenced = t.creationLocked = true;
            if (t.loops == -1) t.loops = 1; // infinite loops don't nest
            t.autoKill = false;
            t.delay = t.elapsedDelay = 0;
            t.delayComplete = true;
            float end = at + (float)t.FullDuration;
            if (end > duration) duration = end;
            items.Add(new Item { tween = t, position = at, end = end });
        }

        internal override void Startup()
        {
            items = items.OrderBy(i => i.position).ToList(); // stable: same-time items keep their order
        }

        float EaseTime(float pos) => pos < 0 || duration <= 0 || easeType == Ease.Linear ? pos
            : EaseManager.Evaluate(easeType, pos, duration, easeOvershoot, easePeriod) * duration;

        internal override bool ApplyLoop(float from, float to, int loop, bool callbacks)
        {
            from = EaseTime(from);
            to = EaseTime(to);
            if (to >= from)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    var it = items[i];
                    if (it.position > to) continue;
                    if (it.callback != null)
                    {
                        if (callbacks && it.position > from && !Fire(it.callback)) return false;
                        continue;
                    }
                    if (it.position > 0 ? it.end <= from : it.end < from) continue;
                    it.tween.Goto(Math.Max(0, to - it.position), callbacks);
                    if (!active) return false;
                }
            }
            else
            {
                for (int i = items.Count - 1; i >= 0; i--)
                {
                    var it = items[i];
                    if (it.callback != null)
                    {
                        if (callbacks && it.position >= to && it.position < from && !Fire(it.callback)) return false;
                        continue;
                    }
                    if (it.end < to || it.position > from || !it.tween.startupDone) continue;
                    it.tween.Goto(Math.Max(0, to - it.position), callbacks);
                    if (!active) return false;
                }
            }
            return active;
        }
    }
}
