// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems): buttons, texts, images, input fields, event triggers.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            calls.Add(call);
        }

        /// <summary>
        /// Removes every registration of an equal delegate; a new lambda equals none.
        /// </summary>
        public void RemoveListener(UnityAction call)
        {
            calls.RemoveAll(c => c == call);
        }

        public void RemoveAllListeners()
        {
            calls.Clear();
        }

        public void Invoke()
        {
            foreach (UnityAction call in calls.ToList())
            {
                call();
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Start()
        {
        }
    }

    public enum EventTriggerType
    {
        PointerDown = 2,
        PointerUp = 3
    }

    /// <summary>
    /// Pointer events on a UI object call the entries wired in the scene.
    /// </summary>
    public class EventTrigger : MonoBehaviour
    {
        public class Entry
        {
            public EventTriggerType eventID;
            public Events.UnityEvent callback = new Events.UnityEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        /// <summary>
        /// What the event system does when the pointer goes down or up on this object.
        /// </summary>
        public void Raise(EventTriggerType type)
        {
            foreach (Entry entry in triggers.Where(e => e.eventID == type).ToList())
            {
                entry.callback.Invoke();
            }
        }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField]
        private Color tint = Color.white;

        public virtual Color color
        {
            get { return tint; }
            set { tint = value; }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        [SerializeField]
        private Sprite image;

        [SerializeField]
        private float fill = 1;

        public Sprite sprite
        {
            get { return image; }
            set { image = value; }
        }

        public float fillAmount
        {
            get { return fill; }
            set { fill = value; }
        }

        /// <summary>
        /// Placeholder art has no size of its own.
        /// </summary>
        public void SetNativeSize()
        {
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField]
        private string content = string.Empty;

        public virtual string text
        {
            get { return content; }
            set { content = value ?? string.Empty; }
        }
    }

    /// <summary>
    /// Shows only what lies inside the object's rectangle (its sizeDelta around it).
    /// </summary>
    public class RectMask2D : UIBehaviour
    {
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField]
        private bool isInteractable = true;

        public bool interactable
        {
            get { return isInteractable; }
            set { isInteractable = value; }
        }

        public Image image
        {
            get { return GetComponent<Image>(); }
        }

        public virtual bool IsInteractable()
        {
            return isInteractable;
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : Events.UnityEvent
        {
        }

        private readonly ButtonClickedEvent clicked = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return clicked; }
        }
    }

    public class InputField : Selectable
    {
        [SerializeField]
        private string content = string.Empty;

        public string text
        {
            get { return content; }
            set { content = value ?? string.Empty; }
        }
    }
}
