// Stand-in for the Unity engine (plain, called members only): time, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Every frame lasts exactly 1/60 s. Both time and realtimeSinceStartup move only by this
        /// step, once per Advance call. In Unity, deltaTime and realtimeSinceStartup come from the
        /// measured wall clock.
        /// </summary>
        internal const float Frame = 1f / 60f;
        internal static double t, ut;
        static float scale = 1;
        public static float time => (float)t;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float realtimeSinceStartup => (float)ut;
        public static float timeScale { get => scale; set => scale = Math.Max(0, value); }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedUnscaledDeltaTime => fixedDeltaTime;
        public static int frameCount { get; internal set; }

        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = Frame;
            deltaTime = Frame * scale;
            t += deltaTime;
            ut += Frame;
        }
        internal static void Reset() { t = ut = 0; scale = 1; deltaTime = unscaledDeltaTime = 0; frameCount = 0; fixedDeltaTime = 0.02f; }
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForSecondsRealtime : YieldInstruction { internal readonly float seconds; public WaitForSecondsRealtime(float time) { seconds = time; } }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done, endOfFrame;
        internal int minFrame, eofFrame;
        internal double due = double.NegativeInfinity, realDue = double.NegativeInfinity;
        internal object waitFor;   // a Coroutine or AsyncOperation
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string scene;
        internal int startFrame;
        public bool allowSceneActivation { get; set; } = true;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
    }

    // Runs the coroutines and the Invoke calls, in the order they were started.
    internal static class Scheduler
    {
        const double Eps = 1e-6;
        static readonly List<Coroutine> running = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        internal static bool inEndOfFrame;

        internal static void Reset() { running.Clear(); invokes.Clear(); inEndOfFrame = false; }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, root = routine };
            co.stack.Push(routine);
            running.Add(co);
            Step(co);
            return co;
        }

        static void Finish(Coroutine co) { co.done = true; running.Remove(co); }

        static void Step(Coroutine co)
        {
            co.endOfFrame = false; co.waitFor = null;
            co.due = co.realDue = double.NegativeInfinity;
            while (!co.done)
            {
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { Finish(co); return; }
                var top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Engine.LogException(e); Finish(co); return; }
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        Finish(co);
                        // Who waits on this one goes on at once.
                        foreach (var w in running.ToArray()) if (w.waitFor == co && !w.endOfFrame) Step(w);
                        return;
                    }
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.minFrame = Time.frameCount + 1;
                switch (y)
                {
                    case WaitForSeconds w: co.due = Time.t + w.seconds; break;
                    case WaitForSecondsRealtime r: co.realDue = Time.ut + r.seconds; break;
                    case WaitForEndOfFrame _: co.endOfFrame = true; co.eofFrame = inEndOfFrame ? Time.frameCount + 1 : Time.frameCount; break;
                    case Coroutine _: case AsyncOperation _: co.waitFor = y; break;
                }
                return;
            }
        }

        static bool Ready(Coroutine co)
        {
            if (co.done || co.endOfFrame || Time.frameCount < co.minFrame) return false;
            if (co.waitFor is Coroutine other) return other.done;
            if (co.waitFor is AsyncOperation op) return op.isDone;
            return Time.t + Eps >= co.due && Time.ut + Eps >= co.realDue;
        }

        // The frame's coroutine step, then the Invoke calls that are due.
        internal static void Run()
        {
            foreach (var co in running.ToArray()) if (Ready(co)) Step(co);
            foreach (var inv in invokes.ToArray())
            {
                if (Time.t + Eps < inv.due || !invokes.Contains(inv)) continue;
                invokes.Remove(inv);
                if (inv.owner.destroyed) continue;
                var m = Engine.Method(inv.owner.GetType(), inv.method);
                if (m == null) Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
                else Engine.Invoke(inv.owner, m, null);
            }
        }

        internal static void RunEndOfFrame()
        {
            inEndOfFrame = true;
            foreach (var co in running.ToArray()) if (!co.done && co.endOfFrame && co.eofFrame <= Time.frameCount) Step(co);
            inEndOfFrame = false;
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var co in running.ToArray()) if (co.owner == (object)owner && co.root == routine) Finish(co);
        }
        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var co in running.ToArray()) if (co.owner == (object)owner) Finish(co);
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time) => invokes.Add((owner, method, Time.t + time));
        internal static void CancelInvoke(MonoBehaviour owner, string method) => invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
    }
}
