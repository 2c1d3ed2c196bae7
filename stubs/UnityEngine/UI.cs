// Stand-in for the engine's UI (uGUI), its events and EventSystem: graphics keep their sprite, colour and text; buttons keep their listeners; the pointer is the console's.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public abstract class UnityEventBase
    {
        protected readonly List<UnityAction> listeners = new List<UnityAction>();
        public void RemoveAllListeners() { listeners.Clear(); }

        /// <summary>A copy for a cloned object: listeners on objects inside the clone are bound to their copies, as saved listeners are.</summary>
        internal UnityEventBase Remapped(System.Func<object, object> remap)
        {
            var copy = (UnityEventBase)System.Activator.CreateInstance(GetType());
            foreach (var l in listeners)
            {
                var target = remap(l.Target);
                copy.listeners.Add(target == l.Target ? l : (UnityAction)System.Delegate.CreateDelegate(typeof(UnityAction), target, l.Method));
            }
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
    }
}

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        static EventSystem currentSystem;

        public static EventSystem current
        {
            // Unity returns null when the scene has no EventSystem; reading current here creates
            // one instead.
            get { return currentSystem ?? (currentSystem = new GameObject("EventSystem").AddComponent<EventSystem>()); }
            set { currentSystem = value; }
        }

        /// <summary>Answers the console's pointer: "pointer ui" or "pointer world".</summary>
        public bool IsPointerOverGameObject() { return Host.Pointer.OverUI; }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    public abstract class Graphic : UIBehaviour
    {
        Color tint = Color.white;
        public virtual Color color { get { return tint; } set { tint = value; } }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
    }

    public class Text : MaskableGraphic
    {
        string value = "";
        public virtual string text { get { return value; } set { this.value = value ?? ""; } }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEngine.Events.UnityEvent { }

        ButtonClickedEvent clicked = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return clicked; } set { clicked = value; } }
    }

    public class Slider : Selectable
    {
        /// <summary>
        /// Unity clamps a slider's value to its range, 0 to 1 by default; this stub keeps any value
        /// set.
        /// </summary>
        public float value { get; set; }
    }

    public class InputField : Selectable
    {
        string value = "";
        public string text { get { return value; } set { this.value = value ?? ""; } }
    }

    public class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
    }
}
