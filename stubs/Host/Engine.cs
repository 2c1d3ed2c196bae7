// Stand-in for the engine's player loop: fixed-step frames that run physics, Start/Update, plug-in ticks, coroutines, timers and end-of-frame work.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Host
{
    public static class Engine
    {
        public const float DeltaTime = 0.02f;

        static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        static readonly List<(float at, Action action)> timers = new List<(float, Action)>();
        static readonly Queue<Action> nextFrame = new Queue<Action>();

        /// <summary>Plug-ins that advance with the frames (tweens, MEC coroutines) hook in here.</summary>
        public static event Action Tick;

        internal static void Register(GameObject go) { objects.Add(go); }
        internal static void Unregister(GameObject go) { objects.Remove(go); }

        public static IEnumerable<GameObject> All() { return objects.ToArray(); }

        /// <summary>Runs the action after delay seconds of game time (0: at the end of this frame).</summary>
        public static void Schedule(float delay, Action action) { timers.Add((Time.time + delay, action)); }

        /// <summary>Runs the action at the start of the next frame.</summary>
        public static void NextFrame(Action action) { nextFrame.Enqueue(action); }

        /// <summary>Calls the named method on every awake behaviour of an active object that has it.</summary>
        public static void Broadcast(string method, params object[] args)
        {
            foreach (var b in Behaviours.ToArray())
                if (!b.destroyed && b.gameObject.activeInHierarchy) Messages.Call(b, method, args);
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / DeltaTime);
            for (int i = 0; i < Math.Max(frames, 1); i++) Step();
        }

        public static void Step()
        {
            Time.frameCount++;
            Time.time += DeltaTime;
            for (int n = nextFrame.Count; n > 0; n--) Guard(nextFrame.Dequeue());
            Guard(() => Physics2D.Step(DeltaTime));
            Behaviours.RemoveAll(b => b.destroyed);
            var live = Behaviours.Where(b => b.isActiveAndEnabled).ToArray();
            foreach (var b in live)
                if (!b.started && b.isActiveAndEnabled && !b.destroyed)
                {
                    b.started = true;
                    Messages.Call(b, "Start");
                }
            foreach (var b in live)
                if (b.started && b.isActiveAndEnabled && !b.destroyed) Messages.Call(b, "Update");
            Guard(() => Tick?.Invoke());
            foreach (var b in Behaviours.ToArray())
                foreach (var co in b.coroutines.ToArray())
                    if (co.Ready && b.coroutines.Contains(co)) co.Step();
            var due = timers.Where(t => t.at <= Time.time + 1e-4f).ToList();
            foreach (var t in due)
            {
                timers.Remove(t);
                Guard(t.action);
            }
            foreach (var b in Behaviours.ToArray())
                foreach (var co in b.coroutines.ToArray())
                    if (co.endOfFrame)
                    {
                        co.endOfFrame = false;
                        co.lastFrame = -1;
                        co.Step();
                    }
            foreach (var b in Behaviours) b.coroutines.RemoveAll(c => c.done);
        }

        static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Log.Exception(e); }
        }
    }
}
