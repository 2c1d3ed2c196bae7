// Stand-in for the engine's Transform and RectTransform: positions through parents (translation only), rotation, scale, children and sibling order.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        [NoCopy] internal readonly List<Transform> children = new List<Transform>();
        [NoCopy] Transform parentTransform;

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        internal void CopyLocal(Transform src)
        {
            localPosition = src.localPosition;
            localRotation = src.localRotation;
            localScale = src.localScale;
            if (src is RectTransform rs && this is RectTransform rd)
            {
                rd.sizeDelta = rs.sizeDelta;
                rd.anchoredPosition = rs.anchoredPosition;
            }
        }

        public Vector3 position
        {
            get { return parentTransform is null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform is null ? value : value - parentTransform.position; }
        }

        public Quaternion rotation
        {
            // Unlike Unity, where rotation composes the parents' rotations, this stub's world
            // rotation is the local rotation alone.
            get { return localRotation; }
            set { localRotation = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        /// <summary>Re-parenting can activate or deactivate the object, as its parent's state now applies.</summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            var world = position;
            bool was = gameObject.activeInHierarchy;
            SetParentInternal(parent);
            if (worldPositionStays) position = world;
            bool now = gameObject.activeInHierarchy;
            if (!was && now) gameObject.Activate();
            else if (was && !now) gameObject.Deactivate();
        }

        internal void SetParentInternal(Transform parent)
        {
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = parent;
            if (parent != null) parent.children.Add(this);
        }

        /// <summary>
        /// For a root object this stub gives 0, and SetSiblingIndex does nothing, whereas Unity
        /// orders root objects among the scene's roots.
        /// </summary>
        public int GetSiblingIndex() { return parentTransform is null ? 0 : parentTransform.children.IndexOf(this); }

        public void SetSiblingIndex(int index)
        {
            if (parentTransform is null) return;
            parentTransform.children.Remove(this);
            parentTransform.children.Insert(System.Math.Min(index, parentTransform.children.Count), this);
        }

        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        /// <summary>Finds a child by name, or by a path "a/b/c".</summary>
        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
            {
                Transform next = null;
                foreach (var c in t.children) if (c.name == part) { next = c; break; }
                if (next is null) return null;
                t = next;
            }
            return t;
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 anchoredPosition { get; set; }

        /// <summary>
        /// The rect is always centred, as with a pivot of (0.5, 0.5); in Unity it shifts with the
        /// pivot.
        /// </summary>
        public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }
    }
}
