// Stand-in for Unity's UI (Image, Text, Button), UnityEvents, Analytics, and the EventSystems and
// SceneManagement namespaces that the scripts name. Not Unity's code; a shown text and an analytics event
// are said on the console.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Text : Behaviour
    {
        string shown;

        public string text
        {
            get => shown;
            set
            {
                if (shown != value && gameObject.activeInHierarchy) Debug.Log($"Text {name}: {value}");
                shown = value;
            }
        }
    }

    public class Button : Behaviour
    {
        public Events.UnityEvent onClick { get; } = new Events.UnityEvent();
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData) =>
            Debug.Log($"Analytics: {customEventName} {string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value))}");
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour { }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
}
