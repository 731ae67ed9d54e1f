// Stand-in for the Unity engine (not the real engine): UI images, texts and buttons, Unity events, and the
// event trigger that the host's pointer drags reach.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events {
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent {
        private UnityAction listeners;
        public void AddListener(UnityAction call) { listeners += call; }
        public void Invoke() { listeners?.Invoke(); }
    }

    public class UnityEvent<T0> {
        private UnityAction<T0> listeners;
        public void AddListener(UnityAction<T0> call) { listeners += call; }
        public void Invoke(T0 arg0) { listeners?.Invoke(arg0); }
    }
}

namespace UnityEngine.UI {
    public class Graphic : Behaviour {
        public Color color { get; set; } = Color.white;
    }

    public class Image : Graphic {
        public Sprite sprite { get; set; }
    }

    public class Text : Graphic {
        public string text { get; set; } = "";
    }

    public class Button : Behaviour {
        public bool interactable { get; set; } = true;
        public UnityEvent onClick { get; } = new UnityEvent();
    }
}

namespace UnityEngine.EventSystems {
    public class BaseEventData { }

    public class PointerEventData : BaseEventData {
        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
    }

    /// <summary>
    /// Only the two drag types exist in this stub; Unity's EventTriggerType also lists pointer,
    /// drop, scroll, select, submit and cancel events.
    /// </summary>
    public enum EventTriggerType { Drag, EndDrag }

    /// <summary>Passes the host's drags to the entries of their type.</summary>
    public class EventTrigger : MonoBehaviour {
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        public class Entry {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers { get; } = new List<Entry>();

        public void OnDrag(PointerEventData eventData) { Execute(EventTriggerType.Drag, eventData); }
        public void OnEndDrag(PointerEventData eventData) { Execute(EventTriggerType.EndDrag, eventData); }

        private void Execute(EventTriggerType id, BaseEventData eventData) {
            foreach (var entry in triggers) {
                if (entry.eventID == id) entry.callback.Invoke(eventData);
            }
        }
    }
}
