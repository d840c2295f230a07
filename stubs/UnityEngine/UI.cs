// A stand-in for the Unity engine (not Unity itself): UI components, events and the event system.
// Values are kept as set; a click is a UnityEvent that the host invokes.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }
        void OnEnable() { current = this; }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
    }

    public interface IEventSystemHandler { }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IPointerClickHandler> pointerClickHandler
        {
            get { return (handler, data) => handler.OnPointerClick(data as PointerEventData); }
        }

        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            bool handled = false;
            if (target == null || !target.activeInHierarchy) return false;
            foreach (T handler in target.GetComponents<T>())
            {
                if (handler is Behaviour b && !b.enabled) continue;
                functor(handler, eventData);
                handled = true;
            }
            return handled;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
        public virtual Material material { get; set; }
        /// <summary>The alpha last asked of CrossFadeAlpha.</summary>
        public float crossFadeAlpha { get; private set; } = 1;
        /// <summary>
        /// Sets the target at once, ignoring duration and ignoreTimeScale and leaving color
        /// untouched, whereas Unity fades the rendered alpha over time.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { crossFadeAlpha = alpha; }
        /// <summary>
        /// Does nothing here, whereas Unity marks the graphic's layout and rendering for rebuild.
        /// </summary>
        public void SetAllDirty() { }
        public virtual void SetNativeSize() { }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
        public Font font { get; set; }
    }

    public struct ColorBlock
    {
        public Color normalColor { get; set; }
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
        public ColorBlock colors { get; set; } = new ColorBlock { normalColor = Color.white };
    }

    public class Button : Selectable, EventSystems.IPointerClickHandler
    {
        public class ButtonClickedEvent : Events.UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public void OnPointerClick(EventSystems.PointerEventData eventData) { if (interactable) onClick.Invoke(); }
    }

    public class ScrollRect : MonoBehaviour
    {
        public bool horizontal { get; set; } = true;
    }

    public class Mask : MonoBehaviour { }
}

// Named in the scripts' using lines only.
namespace UnityEngine.AI { internal static class Unused { } }

namespace UnityEngine.Rendering { internal static class Unused { } }
