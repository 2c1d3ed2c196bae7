// Replacement for More Effective Coroutines (old free API, MovementEffects): float-yielding coroutines stepped once a frame, not tied to any object, with tags, kills, timed waits and waits on other coroutines.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MovementEffects
{
    public class Timing : MonoBehaviour
    {
        sealed class Routine
        {
            public IEnumerator<float> body;
            public string tag;
            public float resumeAt;
            public IEnumerator<float> waitOn;
            public int lastFrame;
        }

        static readonly List<Routine> running = new List<Routine>();
        static IEnumerator<float> waitTarget;

        static Timing() { Host.Engine.Tick += Advance; }

        public static IEnumerator<float> RunCoroutine(IEnumerator<float> coroutine) { return RunCoroutine(coroutine, null); }

        /// <summary>Runs the first step at once, then one step a frame whenever its wait is over.</summary>
        public static IEnumerator<float> RunCoroutine(IEnumerator<float> coroutine, string tag)
        {
            var r = new Routine { body = coroutine, tag = tag };
            running.Add(r);
            Step(r);
            return coroutine;
        }

        public static int KillCoroutines(IEnumerator<float> coroutine) { return running.RemoveAll(r => r.body == coroutine); }

        public static int KillCoroutines(string tag) { return running.RemoveAll(r => r.tag != null && r.tag == tag); }

        /// <summary>The game time at which the yielding coroutine goes on.</summary>
        public static float WaitForSeconds(float waitTime) { return Time.time + waitTime; }

        /// <summary>Yielded: the coroutine pauses until the other one has finished or was killed.</summary>
        public static float WaitUntilDone(IEnumerator<float> otherCoroutine)
        {
            waitTarget = otherCoroutine;
            return float.NaN;
        }

        static void Advance()
        {
            foreach (var r in running.ToArray())
                if (running.Contains(r) && r.lastFrame != Time.frameCount && Time.time >= r.resumeAt - 1e-4f
                    && (r.waitOn == null || !running.Exists(o => o.body == r.waitOn)))
                    Step(r);
        }

        static void Step(Routine r)
        {
            r.lastFrame = Time.frameCount;
            r.waitOn = null;
            waitTarget = null;
            bool more;
            try { more = r.body.MoveNext(); }
            catch (Exception e)
            {
                Host.Log.Exception(e);
                more = false;
            }
            if (!more) running.Remove(r);
            else if (float.IsNaN(r.body.Current)) r.waitOn = waitTarget;
            else r.resumeAt = r.body.Current;
        }
    }
}
