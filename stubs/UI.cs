// Stand-in for UnityEngine.Events, UnityEngine.UI (Button, Toggle, Slider, ScrollRect) and
// UnityEngine.EventSystems: only what src/ and example/ call. UI events live in fields that aren't
// serialized, so an instantiated copy has listeners of its own.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke() { foreach (UnityAction call in listeners.ToArray()) call(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in listeners.ToArray()) call(arg0); }
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        [NonSerialized] public UnityEvent onClick = new UnityEvent();
    }

    public class Toggle : MonoBehaviour
    {
        [NonSerialized] public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        [SerializeField] private bool isOnValue = true;

        /// <summary>Raises onValueChanged when it changes.</summary>
        public bool isOn
        {
            get { return isOnValue; }
            set
            {
                if (isOnValue == value) return;
                isOnValue = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Slider : MonoBehaviour
    {
        /// <summary>
        /// Plain fields: changing them doesn't re-clamp value, as the minValue and maxValue setters
        /// of Unity's Slider do.
        /// </summary>
        public float minValue = 0f;
        public float maxValue = 1f;
        [NonSerialized] public UnityEvent<float> onValueChanged = new UnityEvent<float>();
        [SerializeField] private float valueField;

        /// <summary>Kept between minValue and maxValue; raises onValueChanged when it changes.</summary>
        public float value
        {
            get { return valueField; }
            set
            {
                float clamped = Math.Clamp(value, minValue, maxValue);
                if (clamped == valueField) return;
                valueField = clamped;
                onValueChanged.Invoke(clamped);
            }
        }
    }

    /// <summary>Moves its content vertically as far as the pointer moved.</summary>
    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
        private Vector2 dragStart;
        private Vector3 contentStart;

        public void OnBeginDrag(PointerEventData eventData)
        {
            dragStart = eventData.position;
            contentStart = content.localPosition;
        }

        public void OnDrag(PointerEventData eventData)
        {
            // Moves only y, with no bounds, elasticity or inertia, unlike Unity's ScrollRect
            // defaults, which also scroll horizontally.
            Vector3 moved = contentStart;
            moved.y += eventData.position.y - dragStart.y;
            content.localPosition = moved;
        }

        public void OnEndDrag(PointerEventData eventData) { }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }

        void Awake() { current = this; }

        /// <summary>True while the pointer lies inside an active RectTransform's rectangle.</summary>
        public bool IsPointerOverGameObject()
        {
            // Any active RectTransform counts, even one with no graphic; Unity counts only objects
            // its UI raycasters hit.
            foreach (RectTransform rect in PlayerLoop.FindActive<RectTransform>())
            {
                if (rect.Contains(Input.mousePosition)) return true;
            }
            return false;
        }
    }
}
