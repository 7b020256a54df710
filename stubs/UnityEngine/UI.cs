// Stand-in for the Unity engine (not rebuilt): the UI components and the click event.
// Nothing is drawn; a host reads the state (text, sprite, buttons) to show the screen.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        // Persistent calls are those saved with a scene or prefab: a clone calls its own copies.
        readonly List<UnityAction> persistent = new List<UnityAction>();
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddPersistentListener(UnityAction call) => persistent.Add(call);
        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            foreach (UnityAction call in persistent.ToArray()) call();
            foreach (UnityAction call in listeners.ToArray()) call();
        }

        internal UnityEvent CloneFor(Dictionary<Object, Object> map)
        {
            var copy = (UnityEvent)System.Activator.CreateInstance(GetType());
            foreach (UnityAction call in persistent)
                copy.persistent.Add(call.Target is Object o && map.TryGetValue(o, out Object counterpart)
                    ? (UnityAction)System.Delegate.CreateDelegate(typeof(UnityAction), counterpart, call.Method)
                    : call);
            return copy;
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
        public float fillAmount = 1;
    }

    public class Text : Component
    {
        public string text = "";
        public Font font;
    }

    public class Button : Component
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent : UnityEvent { }
    }

    public class ScrollRect : Component
    {
        public Vector2 normalizedPosition;
    }
}
