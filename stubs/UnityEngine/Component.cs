// Stand-in for the engine's Component, Behaviour and MonoBehaviour: lifecycle messages, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        [NoCopy] internal GameObject go;

        public GameObject gameObject { get { return go; } internal set { go = value; } }
        /// <summary>A component's name is its object's name.</summary>
        public override string name { get { return go == null ? base.name : go.name; } set { go.name = value; } }
        public Transform transform { get { return go.transform; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                EnabledChanged();
            }
        }

        public bool isActiveAndEnabled { get { return isEnabled && go != null && go.activeInHierarchy; } }

        internal virtual void EnabledChanged() { }
    }

    public class MonoBehaviour : Behaviour
    {
        [NoCopy] internal bool awoken, started, onEnabled;
        [NoCopy] internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        internal void WakeUp()
        {
            if (destroyed) return;
            if (!awoken)
            {
                awoken = true;
                Host.Engine.Behaviours.Add(this);
                Host.AutoFill.Fill(this);
                Host.Messages.Call(this, "Awake");
                if (!gameObject.activeInHierarchy) return;
            }
            if (enabled && !onEnabled)
            {
                onEnabled = true;
                Host.Messages.Call(this, "OnEnable");
            }
        }

        internal void GoneInactive()
        {
            coroutines.Clear();
            if (onEnabled)
            {
                onEnabled = false;
                Host.Messages.Call(this, "OnDisable");
            }
        }

        internal override void EnabledChanged()
        {
            if (!awoken || !gameObject.activeInHierarchy) return;
            if (enabled && !onEnabled)
            {
                onEnabled = true;
                Host.Messages.Call(this, "OnEnable");
            }
            else if (!enabled && onEnabled)
            {
                onEnabled = false;
                Host.Messages.Call(this, "OnDisable");
            }
        }

        /// <summary>Runs the first step at once, then one step a frame while the object stays active.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null || !gameObject.activeInHierarchy)
            {
                Host.Log.Error("Coroutine couldn't be started because the game object '" + name + "' is inactive");
                return null;
            }
            var co = new Coroutine(this, routine);
            coroutines.Add(co);
            co.Step();
            return co;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            var m = Host.Messages.Find(GetType(), methodName, 0);
            return StartCoroutine((IEnumerator)m.Invoke(this, null));
        }

        public void StopAllCoroutines() { coroutines.Clear(); }

        public void Invoke(string methodName, float time)
        {
            Host.Engine.Schedule(time, () => { if (!destroyed) Host.Messages.Call(this, methodName); });
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done, endOfFrame;
        internal float resumeAt;
        internal int lastFrame = -1;
        Coroutine waitOn;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool Ready
        {
            get { return !done && !endOfFrame && Time.time >= resumeAt && (waitOn == null || waitOn.done) && lastFrame != Time.frameCount; }
        }

        internal void Step()
        {
            lastFrame = Time.frameCount;
            endOfFrame = false;
            waitOn = null;
            while (stack.Count > 0)
            {
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Host.Log.Exception(e);
                    more = false;
                    stack.Clear();
                }
                if (!more)
                {
                    if (stack.Count > 0) stack.Pop();
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested) { stack.Push(nested); continue; }
                if (y is WaitForSeconds ws) resumeAt = Time.time + ws.seconds;
                else if (y is WaitForEndOfFrame) endOfFrame = true;
                else if (y is WWW www) www.WaitDone();
                else if (y is Coroutine other) waitOn = other;
                return;
            }
            done = true;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
}
