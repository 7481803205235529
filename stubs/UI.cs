// Stand-in for the Unity engine's events and UI (UnityEngine.Events: UnityEvent, UnityAction;
// UnityEngine.UI: Graphic, Text, Image, Selectable, Button; UnityEngine.EventSystems). Listeners are
// called in the order they were added, from a copy, so a listener that adds or removes listeners
// changes the next Invoke, not this one. A scene's persistent listeners are AddListener calls made by
// the host's scene builder. Text changes are reported to the host.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }
        public void RemoveAllListeners() { listeners.Clear(); }

        public void Invoke()
        {
            foreach (var listener in listeners.ToArray()) listener();
        }
    }

}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        private string value = string.Empty;

        public string text
        {
            get { return value; }
            set
            {
                if (this.value == value) return;
                this.value = value;
                if (!gameObject.asset) Engine.Report("[text] " + name + ": " + value);
            }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>The namespace exists for the scripts' using directive; nothing here is called.</summary>
    public class EventSystem : MonoBehaviour { }
}

namespace UnityEngine.SocialPlatforms
{
    /// <summary>The namespace exists for the scripts' using directive; nothing here is called.</summary>
    public interface ISocialPlatform { }
}
