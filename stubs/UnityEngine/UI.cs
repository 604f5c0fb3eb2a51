// Stand-in for the Unity engine's UI (UnityEngine.UI) and its events (UnityEngine.Events).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void Invoke() { foreach (UnityAction call in listeners.ToList()) call(); }

        // A copy whose listeners on objects of a copied hierarchy call the copies instead.
        internal UnityEvent Remap(Dictionary<Object, Object> map)
        {
            var copy = (UnityEvent)MemberwiseClone();
            copy.listeners = listeners.Select(l => l.Target is Object o && map.TryGetValue(o, out Object to)
                ? (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), to, l.Method) : l).ToList();
            return copy;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }

    public class Slider : MonoBehaviour
    {
        public float value;
    }

    public class Button : MonoBehaviour
    {
        /// <summary>
        /// Looks up the Image on the button's own object, where Unity's returns the target graphic
        /// set on the button.
        /// </summary>
        public Image image { get { return GetComponent<Image>(); } }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent : Events.UnityEvent { }
    }
}
