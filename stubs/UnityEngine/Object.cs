// Stand-in for the engine's object model (UnityEngine.Object): names, instance ids, Instantiate as a deep clone with references remapped, Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        readonly int id = ++nextId;
        internal bool destroyed;

        string objectName;
        public virtual string name { get { return objectName; } set { objectName = value; } }

        public int GetInstanceID() { return id; }

        public override string ToString() { return name; }
        public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && destroyed); }
        public override int GetHashCode() { return id; }

        /// <summary>A destroyed object compares equal to null, as in the engine.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static T Instantiate<T>(T original) where T : Object
        {
            if (original is GameObject go) return (T)(Object)Clone(go);
            if (original is Component c)
            {
                var map = new Dictionary<object, object>();
                Clone(c.gameObject, map);
                return (T)map[c];
            }
            // A shallow memberwise copy keeps every field, destroyed flag included, and the name
            // gets no "(Clone)" suffix; Unity copies serialized state and appends "(Clone)".
            return (T)original.MemberwiseCloneObject();
        }

        Object MemberwiseCloneObject()
        {
            var o = (Object)MemberwiseClone();
            typeof(Object).GetField("id", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(o, ++nextId);
            return o;
        }

        /// <summary>Destroys at the end of the frame (or after t seconds).</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj is null) return;
            Host.Engine.Schedule(t, () => DestroyImmediate(obj));
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            // A Transform is removed like any other component here, while Unity refuses to destroy
            // a Transform.
            if (obj is GameObject go) go.DestroyTree();
            else if (obj is Component c) c.gameObject.RemoveComponent(c);
            else obj.destroyed = true;
        }

        static GameObject Clone(GameObject original)
        {
            return Clone(original, new Dictionary<object, object>());
        }

        static GameObject Clone(GameObject original, Dictionary<object, object> map)
        {
            var root = CreateTree(original, null, map);
            root.name = original.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component src && !(src is Transform)) CopyFields(src, (Component)pair.Value, map);
            foreach (var pair in map)
                if (pair.Key is Transform st) ((Transform)pair.Value).CopyLocal(st);
            root.SetActiveInternal(original.activeSelf, true);
            return root;
        }

        static GameObject CreateTree(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, src.transform is RectTransform, parent != null && src.activeSelf);
            go.layer = src.layer;
            go.tag = src.tag;
            map[src] = go;
            map[src.transform] = go.transform;
            if (parent != null) go.transform.SetParentInternal(parent);
            foreach (var c in src.components)
            {
                if (c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (var child in src.transform.children.ToArray())
                CreateTree(child.gameObject, go.transform, map);
            return go;
        }

        static readonly Dictionary<Type, List<FieldInfo>> copyFields = new Dictionary<Type, List<FieldInfo>>();

        /// <summary>Engine types copy their whole state; game scripts copy their serialized fields (public or [SerializeField]).</summary>
        internal static List<FieldInfo> SerializedFields(Type type)
        {
            if (copyFields.TryGetValue(type, out var list)) return list;
            list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || f.IsDefined(typeof(NoCopyAttribute))) continue;
                    // A public field is taken whatever its type, so a dictionary, which Unity does
                    // not serialize, is shared by reference with the clone, since Remap hands it
                    // back unchanged.
                    if (!engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
                    list.Add(f);
                }
            }
            copyFields[type] = list;
            return list;
        }

        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            foreach (var f in SerializedFields(src.GetType()))
                f.SetValue(dst, Remap(f.GetValue(src), map));
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (value is Events.UnityEventBase e) return e.Remapped(v => Remap(v, map));
            if (value is Array arr)
            {
                var copy = (Array)arr.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(Remap(item, map));
                return copy;
            }
            // A plain class instance is shared with the clone here, while Unity gives the clone
            // its own copy of a serializable class field.
            return value;
        }
    }

    /// <summary>Marks runtime state of the stand-in that a clone does not copy.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    internal sealed class NoCopyAttribute : Attribute { }

    public class ScriptableObject : Object { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public class PropertyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : PropertyAttribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }
}
