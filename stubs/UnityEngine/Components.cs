// Stand-in for Unity's built-in components: sprites and renderers, 2D colliders, Animator, AudioSource, ParticleSystem, the Android bridge.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Art is a blank placeholder that only has a name.
    /// </summary>
    public sealed class Sprite : Object
    {
        /// <summary>
        /// Unity's Sprite has no public constructor, and sprites come from Sprite.Create or
        /// imported assets. Here a sprite is built from a name alone and has no texture, rect or
        /// pivot.
        /// </summary>
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class Texture : Object
    {
    }

    public class RectTransform : Transform
    {
        [SerializeField]
        private Vector2 size;

        public Vector2 sizeDelta
        {
            get { return size; }
            set { size = value; }
        }
    }

    public class Renderer : Component
    {
        [SerializeField]
        private int order;

        public int sortingOrder
        {
            get { return order; }
            set { order = value; }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField]
        private Sprite image;

        public Sprite sprite
        {
            get { return image; }
            set { image = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public sealed class Canvas : Behaviour
    {
        public bool overrideSorting { get; set; }
        public int sortingOrder { get; set; }
    }

    public class Collider2D : Behaviour
    {
        [SerializeField]
        private bool trigger;

        public bool isTrigger
        {
            get { return trigger; }
            set { trigger = value; }
        }

        internal virtual Rect WorldBounds()
        {
            Vector3 p = transform.position;
            return new Rect(p.x, p.y, 0, 0);
        }
    }

    /// <summary>
    /// An axis-aligned box in world space: the size scaled by the object's scale, around its
    /// position.
    /// </summary>
    public sealed class BoxCollider2D : Collider2D
    {
        [SerializeField]
        private Vector2 boxSize = new Vector2(1, 1);

        public Vector2 size
        {
            get { return boxSize; }
            set { boxSize = value; }
        }

        internal override Rect WorldBounds()
        {
            Vector3 s = transform.lossyScale;
            Vector3 p = transform.position;
            // Unlike Unity's BoxCollider2D, these bounds ignore rotation and have no offset, so a
            // rotated box is still tested as its unrotated rectangle.
            float w = Math.Abs(boxSize.x * s.x), h = Math.Abs(boxSize.y * s.y);
            return new Rect(p.x - w / 2, p.y - h / 2, w, h);
        }
    }

    public sealed class AudioClip : Object
    {
        [SerializeField]
        private float seconds;

        /// <summary>
        /// Unity's AudioClip has no public constructor and is made with AudioClip.Create. Here a
        /// clip is only a name and a length in seconds, with no sample data.
        /// </summary>
        public AudioClip(string name, float length)
        {
            this.name = name;
            seconds = length;
        }

        public float length
        {
            get { return seconds; }
        }
    }

    /// <summary>
    /// Plays its clip for the clip's length, or round and round when it loops.
    /// </summary>
    public sealed class AudioSource : Behaviour, IEngineUpdate
    {
        [SerializeField]
        private AudioClip audioClip;

        [SerializeField]
        private float audioVolume = 1;

        [SerializeField]
        private bool looping;

        private bool playing;
        private bool paused;
        private float position;

        public AudioClip clip
        {
            get { return audioClip; }
            set { audioClip = value; }
        }

        public float volume
        {
            get { return audioVolume; }
            set { audioVolume = value; }
        }

        public bool loop
        {
            get { return looping; }
            set { looping = value; }
        }

        public bool isPlaying
        {
            get { return playing && !paused; }
        }

        public void Play()
        {
            playing = audioClip != null;
            paused = false;
            position = 0;
        }

        public void Pause()
        {
            paused = true;
        }

        public void UnPause()
        {
            paused = false;
        }

        public void Stop()
        {
            playing = false;
            paused = false;
        }

        internal override void OnEngineDisable()
        {
            playing = false;
        }

        void IEngineUpdate.EngineUpdate(float deltaTime)
        {
            if (!isPlaying)
            {
                return;
            }
            position += deltaTime;
            if (position >= audioClip.length)
            {
                if (looping)
                {
                    position -= audioClip.length;
                }
                else
                {
                    playing = false;
                }
            }
        }
    }

    public sealed class ParticleSystem : Component, IEngineUpdate
    {
        [SerializeField]
        private float duration = 1.5f;

        private float left;

        public bool isPlaying
        {
            get { return left > 0; }
        }

        public void Play()
        {
            left = duration;
        }

        internal override void OnEngineDisable()
        {
            left = 0;
        }

        void IEngineUpdate.EngineUpdate(float deltaTime)
        {
            left -= deltaTime;
        }
    }

    /// <summary>
    /// A state of an animator: its length and the events on its timeline.
    /// </summary>
    public sealed class AnimationClip : Object
    {
        /// <summary>
        /// These are writable fields, and events is a list. In Unity, length and isLooping are
        /// read-only properties and events is an array.
        /// </summary>
        public float length;
        public bool isLooping;
        public List<AnimationEvent> events = new List<AnimationEvent>();
    }

    /// <summary>
    /// At its time an event calls functionName on the scripts of the animator's object (with
    /// intParameter where the method takes one), or, when hide is set, makes the animator's object
    /// inactive.
    /// </summary>
    public sealed class AnimationEvent
    {
        public float time;
        public string functionName;
        public int intParameter;
        public bool hide;
    }

    /// <summary>
    /// The states an animator can play, by name, and the one it plays when it is enabled.
    /// </summary>
    public sealed class RuntimeAnimatorController : Object
    {
        public string defaultState;
        public readonly Dictionary<string, AnimationClip> states = new Dictionary<string, AnimationClip>();
    }

    public sealed class Animator : Behaviour, IEngineUpdate
    {
        [SerializeField]
        private RuntimeAnimatorController controller;

        private string state;
        private AnimationClip clip;
        private List<AnimationEvent> clipEvents;
        private float clipTime;
        private int nextEvent;
        private int version;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return controller; }
            set { controller = value; }
        }

        /// <summary>
        /// The state playing now, while its clip runs (shown by the player).
        /// </summary>
        public string playingState
        {
            get { return clip != null && (clip.isLooping || clipTime < clip.length) ? state : null; }
        }

        public static int StringToHash(string name)
        {
            unchecked
            {
                int hash = (int)2166136261;
                foreach (char c in name)
                {
                    hash = (hash ^ c) * 16777619;
                }
                return hash;
            }
        }

        public void Play(int stateNameHash)
        {
            string name = NameOf(stateNameHash);
            if (name != null && (name != state || clipTime >= clip.length))
            {
                Begin(name, 0);
            }
        }

        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            string name = NameOf(stateNameHash);
            if (name != null)
            {
                Begin(name, normalizedTime);
            }
        }

        private string NameOf(int hash)
        {
            string name = controller?.states.Keys.FirstOrDefault(n => StringToHash(n) == hash);
            if (name == null)
            {
                Debug.Log("Animator.GotoState: State could not be found (" + gameObject.name + ")");
            }
            return name;
        }

        private void Begin(string name, float normalizedTime)
        {
            state = name;
            clip = controller.states[name];
            clipEvents = clip.events.OrderBy(e => e.time).ToList();
            clipTime = normalizedTime * clip.length;
            nextEvent = clip.events.Count(e => e.time < clipTime);
            version++;
        }

        internal override void OnEngineEnable()
        {
            if (controller != null && controller.defaultState != null)
            {
                Begin(controller.defaultState, 0);
            }
        }

        void IEngineUpdate.EngineUpdate(float deltaTime)
        {
            if (clip == null)
            {
                return;
            }
            int playing = version;
            clipTime += deltaTime;
            while (nextEvent < clipEvents.Count && clipEvents[nextEvent].time <= clipTime)
            {
                Fire(clipEvents[nextEvent++]);
                if (version != playing || !enabledNow)
                {
                    return;
                }
            }
            if (clipTime >= clip.length && clip.isLooping && clip.length > 0)
            {
                clipTime -= clip.length;
                nextEvent = 0;
            }
        }

        private void Fire(AnimationEvent e)
        {
            if (e.hide)
            {
                gameObject.SetActive(false);
                return;
            }
            Engine.SendToObject(gameObject, e.functionName, e.intParameter);
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        private static readonly string[] days = { "", "SUN", "MON", "TUE", "WED", "THU", "FRI", "SAT" };

        /// <summary>
        /// The device's weekly reminders, as the notification plugin keeps them.
        /// </summary>
        public static readonly List<string> Reminders = new List<string>();

        static AndroidJavaObject()
        {
            Engine.Resetting += Reminders.Clear;
        }

        /// <summary>
        /// Stands in for the reminder plugin: CancelAll clears the reminders and
        /// SetRepeatingNotificationEveryWeek(id, weekDay, h, m, s, title, content) adds one.
        /// </summary>
        public void CallStatic(string methodName, params object[] args)
        {
            // Unlike Unity, no Java method runs. Every call is only logged, and names other than
            // the two below do nothing more.
            Debug.Log("[device] " + methodName + "(" + string.Join(", ", args) + ")");
            if (methodName == "CancelAll")
            {
                if (Reminders.Count > 0)
                {
                    Engine.Notice("reminders cancelled");
                }
                Reminders.Clear();
            }
            else if (methodName == "SetRepeatingNotificationEveryWeek")
            {
                string reminder = string.Format("reminder {0}: every {1} at {2:00}:{3:00} \"{4}\" {5}", args[0], days[(int)args[1]], args[2], args[3], args[5], args[6]);
                Reminders.Add(reminder);
                Engine.Notice(reminder);
            }
        }

        /// <summary>
        /// Unity releases the underlying Java reference here; the stub holds none to release.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        /// <summary>
        /// The class name is ignored, whereas Unity looks up the Java class and throws if it cannot
        /// be found.
        /// </summary>
        public AndroidJavaClass(string className)
        {
        }
    }
}
