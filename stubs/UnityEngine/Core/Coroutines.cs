// Stand-in for the Unity engine: coroutines and yield instructions (part of stubs/UnityEngine, core player loop).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => !m_Predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => m_Predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        internal Action m_Activate;
        bool m_Loaded;

        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        /// <summary>
        /// priority is stored but never read in this stub, whereas Unity uses it to order queued
        /// asynchronous loads.
        /// </summary>
        public int priority { get; set; }

        // One frame of loading: the load itself completes at once (progress 0.9); activation waits for allowSceneActivation.
        internal void Step()
        {
            if (isDone) return;
            // The whole load completes in the first Step, so progress jumps straight from 0 to
            // 0.9. In Unity it climbs over several frames while the scene loads in the background.
            if (!m_Loaded)
            {
                m_Loaded = true;
                progress = 0.9f;
            }
            if (!allowSceneActivation) return;
            try { m_Activate?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
            progress = 1f;
            isDone = true;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { None, NextFrame, Seconds, EndOfFrame, Fixed, Child, Custom, Async }

        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal Coroutine m_Waiter;      // the coroutine that yielded this one
        internal bool m_Nested;           // started by yielding an IEnumerator: stops with its parent
        internal bool m_Done, m_Running;
        internal Wait m_Wait;
        internal int m_Frame;
        internal double m_Until;
        internal object m_WaitObject;

        internal Coroutine() { }
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> s_All = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, Coroutine waiter)
        {
            var co = new Coroutine { m_Owner = owner, m_Routine = routine, m_Waiter = waiter, m_Nested = waiter != null };
            s_All.Add(co);
            Advance(co);
            return co;
        }

        // Runs the routine until it yields something to wait for, or ends.
        static void Advance(Coroutine co)
        {
            co.m_Running = true;
            try
            {
                while (!co.m_Done)
                {
                    co.m_Wait = Coroutine.Wait.None;
                    co.m_WaitObject = null;
                    bool more;
                    try { more = co.m_Routine.MoveNext(); }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                        more = false;
                    }
                    if (co.m_Done) return;
                    if (!more)
                    {
                        co.m_Done = true;
                        co.m_Running = false;
                        ResumeWaiter(co);
                        return;
                    }
                    if (SetWait(co, co.m_Routine.Current)) return;
                }
            }
            finally
            {
                co.m_Running = false;
            }
        }

        static void ResumeWaiter(Coroutine co)
        {
            Coroutine w = co.m_Waiter;
            if (w == null || w.m_Done || w.m_Running || w.m_Wait != Coroutine.Wait.Child || !ReferenceEquals(w.m_WaitObject, co)) return;
            Advance(w);
        }

        // True when the coroutine must wait; false when it can go on at once.
        static bool SetWait(Coroutine co, object y)
        {
            co.m_Frame = Time.frameCount;
            switch (y)
            {
                case null:
                    co.m_Wait = Coroutine.Wait.NextFrame;
                    return true;
                case WaitForSeconds w:
                    co.m_Wait = Coroutine.Wait.Seconds;
                    co.m_Until = Time.s_Time + w.m_Seconds;
                    return true;
                case WaitForEndOfFrame _:
                    co.m_Wait = Coroutine.Wait.EndOfFrame;
                    co.m_Frame = Engine.EndOfFramePassed ? Time.frameCount + 1 : Time.frameCount;
                    return true;
                case WaitForFixedUpdate _:
                    co.m_Wait = Coroutine.Wait.Fixed;
                    return true;
                case Coroutine child:
                    if (child.m_Done) return false;
                    child.m_Waiter = co;
                    co.m_Wait = Coroutine.Wait.Child;
                    co.m_WaitObject = child;
                    return true;
                case CustomYieldInstruction cy:
                    if (!KeepWaiting(cy)) return false;
                    co.m_Wait = Coroutine.Wait.Custom;
                    co.m_WaitObject = cy;
                    return true;
                case AsyncOperation op:
                    if (op.isDone) return false;
                    co.m_Wait = Coroutine.Wait.Async;
                    co.m_WaitObject = op;
                    return true;
                case IEnumerator nested:
                    var sub = new Coroutine { m_Owner = co.m_Owner, m_Routine = nested, m_Waiter = co, m_Nested = true };
                    s_All.Add(sub);
                    co.m_Wait = Coroutine.Wait.Child;
                    co.m_WaitObject = sub;
                    Advance(sub);
                    return !sub.m_Done;
                default:
                    co.m_Wait = Coroutine.Wait.NextFrame;
                    return true;
            }
        }

        static bool KeepWaiting(CustomYieldInstruction cy)
        {
            try { return cy.keepWaiting; }
            catch (Exception e)
            {
                Debug.LogException(e);
                return false;
            }
        }

        static bool Ready(Coroutine co)
        {
            switch (co.m_Wait)
            {
                case Coroutine.Wait.NextFrame: return Time.frameCount > co.m_Frame;
                case Coroutine.Wait.Seconds: return Time.frameCount > co.m_Frame && Time.s_Time + 1e-5 >= co.m_Until;
                case Coroutine.Wait.Custom: return !KeepWaiting((CustomYieldInstruction)co.m_WaitObject);
                case Coroutine.Wait.Async: return ((AsyncOperation)co.m_WaitObject).isDone;
                default: return false;
            }
        }

        internal static void ResumeFrame()
        {
            foreach (Coroutine co in s_All.ToArray())
                if (!co.m_Done && !co.m_Running && Ready(co)) Advance(co);
        }

        internal static void ResumeEndOfFrame()
        {
            foreach (Coroutine co in s_All.ToArray())
                if (!co.m_Done && !co.m_Running && co.m_Wait == Coroutine.Wait.EndOfFrame && Time.frameCount >= co.m_Frame) Advance(co);
        }

        internal static void ResumeFixed()
        {
            foreach (Coroutine co in s_All.ToArray())
                if (!co.m_Done && !co.m_Running && co.m_Wait == Coroutine.Wait.Fixed) Advance(co);
        }

        internal static void Stop(Coroutine co)
        {
            if (co.m_Done) return;
            co.m_Done = true;
            if (co.m_Wait == Coroutine.Wait.Child && co.m_WaitObject is Coroutine child && child.m_Nested) Stop(child);
            // A coroutine that waited on the stopped one goes on next frame.
            Coroutine w = co.m_Waiter;
            if (w != null && !w.m_Done && w.m_Wait == Coroutine.Wait.Child && ReferenceEquals(w.m_WaitObject, co))
            {
                w.m_Wait = Coroutine.Wait.NextFrame;
                w.m_Frame = Time.frameCount;
            }
        }

        internal static void StopRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in s_All.ToArray())
                if (!co.m_Done && ReferenceEquals(co.m_Owner, owner) && ReferenceEquals(co.m_Routine, routine)) Stop(co);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_All.ToArray())
                if (!co.m_Done && ReferenceEquals(co.m_Owner, owner)) Stop(co);
        }

        internal static void Compact() => s_All.RemoveAll(c => c.m_Done);

        internal static void Clear()
        {
            foreach (Coroutine co in s_All) co.m_Done = true;
            s_All.Clear();
        }
    }
}
