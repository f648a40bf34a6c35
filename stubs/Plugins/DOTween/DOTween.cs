// Stand-in for DOTween (DG.Tweening): the DOTween class, the list of running tweens and the hidden driver that
// advances them on the engine's frames.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public class DOTween
    {
        internal const Ease DefaultEase = Ease.OutQuad;
        internal const float DefaultOvershoot = 1.70158f;

        static readonly List<Tween> tweens = new List<Tween>(); // running top-level tweens, in creation order
        static DOTweenComponent driver;

        public static Sequence Sequence()
        {
            var s = new Sequence();
            Add(s);
            return s;
        }

        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (var t in Matching(targetOrId)) { t.Kill(complete); n++; }
            return n;
        }

        internal static int Pause(object targetOrId)
        {
            int n = 0;
            foreach (var t in Matching(targetOrId)) if (t.isPlaying) { t.isPlaying = false; n++; }
            return n;
        }

        static List<Tween> Matching(object targetOrId)
        {
            var list = new List<Tween>();
            if (targetOrId == null) return list;
            foreach (var t in tweens)
                if (t.active && (ReferenceEquals(t.target, targetOrId) || Equals(t.id, targetOrId))) list.Add(t);
            return list;
        }

        internal static void Add(Tween t)
        {
            if (driver == null) // never made, or destroyed (Engine.Reset): start afresh with a new driver
            {
                if (!ReferenceEquals(driver, null)) tweens.Clear();
                var go = new GameObject("[DOTween]");
                go.hideFlags = HideFlags.HideAndDontSave;
                UnityEngine.Object.DontDestroyOnLoad(go);
                driver = go.AddComponent<DOTweenComponent>();
            }
            tweens.Add(t);
        }

        internal static void Remove(Tween t) => tweens.Remove(t);

        internal static void Update(float deltaTime, float unscaledDeltaTime)
        {
            foreach (var t in tweens.ToArray())
            {
                if (!t.active || !t.isPlaying) continue;
                if (t.target is UnityEngine.Object o && o == null) { t.active = false; Remove(t); continue; } // target destroyed
                t.creationLocked = true;
                float dt = t.isIndependentUpdate ? unscaledDeltaTime : deltaTime;
                if (!t.delayComplete)
                {
                    t.elapsedDelay += dt;
                    if (t.elapsedDelay < t.delay) continue;
                    t.delayComplete = true;
                    dt = t.elapsedDelay - t.delay;
                }
                try
                {
                    if (t.Goto(t.elapsed + dt, true) && t.isComplete && t.autoKill) t.DoKill();
                }
                catch (Exception e) // DOTween's safe mode: a tween whose target fails is dropped, the rest run on
                {
                    Debug.LogWarning("A tween failed and was killed > " + e);
                    t.active = false;
                    Remove(t);
                }
            }
        }

        internal static void Detach(DOTweenComponent c)
        {
            if (!ReferenceEquals(driver, c)) return;
            tweens.Clear();
            driver = null;
        }
    }

    // The hidden object that runs the tweens each frame, as DOTween's own "[DOTween]" object does.
    internal sealed class DOTweenComponent : MonoBehaviour
    {
        void Update() => DOTween.Update(Time.deltaTime, Time.unscaledDeltaTime);

        void OnDestroy() => DOTween.Detach(this);
    }
}
