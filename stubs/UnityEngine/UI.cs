// Stand-in for the Unity engine (not Unity itself), written from the game's callers: UI components as plain data, events.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Image : Behaviour, IRect
    {
        public Sprite sprite;
        public Color color = Color.white;
        public float fillAmount = 1;

        public RectTransform rectTransform => (RectTransform)transform;

        /// <summary>Sizes the RectTransform to the sprite's rect.</summary>
        public void SetNativeSize()
        {
            // The size is the sprite rect as it stands. Unity's Image divides it by its pixels per
            // unit and also sets anchorMax to anchorMin; this stub does neither.
            if (sprite)
                rectTransform.sizeDelta = sprite.rect.size;
        }
    }

    public class Text : Behaviour, IRect
    {
        public string text = "";
    }

    public class Button : Behaviour, IRect
    {
        public UnityEvent onClick = new UnityEvent();
        public bool interactable = true;
    }

    public class ScrollRect : Behaviour, IRect
    {
        public Vector2 normalizedPosition;
    }
}

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent
    {
        [SerializeField]
        List<Action> calls = new List<Action>();

        public void AddListener(Action call) => calls.Add(call);
        public void RemoveListener(Action call) => calls.Remove(call);
        public void RemoveAllListeners() => calls.Clear();

        public void Invoke()
        {
            foreach (var call in calls.ToArray())
                call();
        }
    }

    [Serializable]
    public class UnityEvent<T>
    {
        [SerializeField]
        List<Action<T>> calls = new List<Action<T>>();

        public void AddListener(Action<T> call) => calls.Add(call);
        public void RemoveListener(Action<T> call) => calls.Remove(call);
        public void RemoveAllListeners() => calls.Clear();

        public void Invoke(T arg)
        {
            foreach (var call in calls.ToArray())
                call(arg);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType
    {
        PointerEnter,
        PointerExit,
    }

    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
    }

    /// <summary>OnPointerEnter/OnPointerExit invoke the matching entries' callbacks.</summary>
    public class EventTrigger : MonoBehaviour
    {
        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID;
            public UnityEvent<BaseEventData> callback = new UnityEvent<BaseEventData>();
        }

        public List<Entry> triggers = new List<Entry>();

        public virtual void OnPointerEnter(PointerEventData eventData) => Raise(EventTriggerType.PointerEnter, eventData);
        public virtual void OnPointerExit(PointerEventData eventData) => Raise(EventTriggerType.PointerExit, eventData);

        void Raise(EventTriggerType id, BaseEventData data)
        {
            foreach (var entry in triggers.ToArray())
                if (entry.eventID == id)
                    entry.callback.Invoke(data);
        }
    }
}
