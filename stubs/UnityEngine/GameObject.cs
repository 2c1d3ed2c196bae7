// Stand-in for the engine's GameObject: components, activation (Awake/OnEnable/OnDisable), layers, SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        readonly Transform tr;
        bool active = true;

        /// <summary>
        /// Any int is kept as the layer here, while Unity accepts only 0 to 31.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string can be set as the tag here, while Unity throws when the tag is not defined in
        /// the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public GameObject(string name) : this(name, false, true) { }

        public GameObject(string name, params Type[] components) : this(name, components.Contains(typeof(RectTransform)), true)
        {
            foreach (var t in components) if (t != typeof(RectTransform)) AddComponent(t);
        }

        internal GameObject(string name, bool rect, bool active)
        {
            this.name = name;
            this.active = active;
            tr = rect ? new RectTransform() : new Transform();
            Attach(tr);
            Host.Engine.Register(this);
        }

        public Transform transform { get { return tr; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return !destroyed && active && (tr.parent is null || tr.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value) { SetActiveInternal(value, false); }

        internal void SetActiveInternal(bool value, bool force)
        {
            if (destroyed || (value == active && !force)) return;
            bool was = !force && activeInHierarchy;
            active = value;
            bool now = activeInHierarchy;
            if (!was && now) Activate();
            else if (was && !now) Deactivate();
        }

        /// <summary>Awake (first time) and OnEnable on every behaviour of the tree that is now active.</summary>
        internal void Activate()
        {
            foreach (var c in components.ToArray())
            {
                if (!activeInHierarchy) return;
                if (c is MonoBehaviour b) b.WakeUp();
            }
            foreach (var child in tr.children.ToArray())
                if (child.gameObject.active && activeInHierarchy) child.gameObject.Activate();
        }

        internal void Deactivate()
        {
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour b) b.GoneInactive();
            foreach (var child in tr.children.ToArray())
                if (child.gameObject.active) child.gameObject.Deactivate();
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is MonoBehaviour b && activeInHierarchy) b.WakeUp();
            return c;
        }

        internal void RemoveComponent(Component c)
        {
            if (c is MonoBehaviour b) b.GoneInactive();
            components.Remove(c);
            c.destroyed = true;
        }

        internal void DestroyTree()
        {
            if (activeInHierarchy) Deactivate();
            foreach (var child in tr.children.ToArray()) child.gameObject.DestroyTree();
            if (tr.parent != null) tr.parent.children.Remove(tr);
            foreach (var c in components) c.destroyed = true;
            destroyed = true;
            Host.Engine.Unregister(this);
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }

        void Collect<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            list.AddRange(components.OfType<T>());
            foreach (var child in tr.children) child.gameObject.Collect(list, includeInactive);
        }

        /// <summary>
        /// Every ancestor is searched whether its object is active or not, while Unity by default
        /// skips components on inactive game objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var t = tr; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        /// <summary>Calls the named method on every behaviour of this object that has it.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour b && !b.destroyed) Host.Messages.Call(b, methodName, value == null ? new object[0] : new[] { value });
        }

        /// <summary>
        /// The whole name is compared with each active object's name; unlike Unity, a name
        /// containing '/' is not read as a hierarchy path.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Host.Engine.All().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
    }
}
