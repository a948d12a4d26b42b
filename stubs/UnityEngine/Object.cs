// Stand-in for the Unity engine's object model: Object, GameObject, Component, Transform, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    public sealed class HideInInspector : Attribute
    {
    }

    public class PropertyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : PropertyAttribute
    {
        public readonly string header;

        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }

    /// <summary>
    /// Base of every engine object. A destroyed object compares equal to null, as in Unity.
    /// </summary>
    public class Object
    {
        internal bool destroyed;

        [SerializeField]
        private string objectName = string.Empty;

        /// <summary>
        /// A component's name is its game object's name.
        /// </summary>
        public string name
        {
            get { return this is Component c && c.owner != null ? c.owner.name : objectName; }
            set
            {
                if (this is Component c && c.owner != null)
                {
                    c.owner.name = value;
                }
                else
                {
                    objectName = value;
                }
            }
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = (object)x == null || x.destroyed;
            bool yNull = (object)y == null || y.destroyed;
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public override bool Equals(object other)
        {
            return other == null ? destroyed : ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name;
        }

        public static void Destroy(Object obj)
        {
            Engine.DestroyLater(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            Engine.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // Marks the topmost game object even when target sits under a parent, unlike Unity,
            // which keeps only root objects (or components on them) and just logs a warning for
            // any other.
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                go.transform.root.gameObject.keptOnLoad = true;
            }
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Engine.Clone(original, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T clone = Engine.Clone(original, null);
            Transform t = (clone as GameObject)?.transform ?? (clone as Component)?.transform;
            t.position = position;
            t.rotation = rotation;
            return clone;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeFlag = true;
        internal bool keptOnLoad;
        private Transform ownTransform;

        [SerializeField]
        private int layerIndex;

        /// <summary>
        /// A RectTransform among the component types replaces the plain Transform, as for UI objects.
        /// </summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
            ownTransform = rect ? new RectTransform() : new Transform();
            Attach(ownTransform);
            Engine.Register(this);
            foreach (Type type in components)
            {
                if (type != typeof(RectTransform) && type != typeof(Transform))
                {
                    AddComponent(type);
                }
            }
        }

        public Transform transform
        {
            get { return ownTransform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public int layer
        {
            get { return layerIndex; }
            set { layerIndex = value; }
        }

        public bool activeSelf
        {
            get { return activeFlag; }
        }

        public bool activeInHierarchy
        {
            get
            {
                return activeFlag && !destroyed && (ownTransform.parent == null || ownTransform.parent.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            if (activeFlag == value)
            {
                return;
            }
            activeFlag = value;
            Engine.ActiveChanged(this);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found && !c.destroyed)
                {
                    return found;
                }
            }
            return default(T);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Engine.ComponentAdded(c);
            return c;
        }

        internal void Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
        }
    }

    public class Component : Object
    {
        internal GameObject owner;
        internal bool awoken;
        internal bool enabledNow;
        internal bool started;

        public GameObject gameObject
        {
            get { return owner; }
        }

        public Transform transform
        {
            get { return owner.transform; }
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        /// <summary>
        /// Whether the engine counts this component as enabled (a Behaviour can be switched off).
        /// </summary>
        internal virtual bool IsSwitchedOn
        {
            get { return true; }
        }

        /// <summary>
        /// Engine components react to their own enable and disable here.
        /// </summary>
        internal virtual void OnEngineEnable()
        {
        }

        internal virtual void OnEngineDisable()
        {
        }
    }

    public class Transform : Component, IEnumerable
    {
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        [SerializeField]
        private Vector3 localPositionValue;

        [SerializeField]
        private Quaternion localRotationValue = Quaternion.identity;

        [SerializeField]
        private Vector3 localScaleValue = Vector3.one;

        public Transform parent
        {
            get { return parentTransform; }
        }

        public Transform root
        {
            get { return parentTransform == null ? this : parentTransform.root; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public IEnumerator GetEnumerator()
        {
            return children.GetEnumerator();
        }

        public Vector3 localPosition
        {
            get { return localPositionValue; }
            set { localPositionValue = value; }
        }

        public Quaternion localRotation
        {
            get { return localRotationValue; }
            set { localRotationValue = value; }
        }

        public Vector3 localScale
        {
            get { return localScaleValue; }
            set { localScaleValue = value; }
        }

        public Vector3 lossyScale
        {
            get
            {
                Vector3 p = parentTransform == null ? Vector3.one : parentTransform.lossyScale;
                return new Vector3(p.x * localScaleValue.x, p.y * localScaleValue.y, p.z * localScaleValue.z);
            }
        }

        /// <summary>
        /// World position: the parent's scale, rotation about z and position applied in turn.
        /// </summary>
        public Vector3 position
        {
            get { return parentTransform == null ? localPositionValue : parentTransform.TransformPoint(localPositionValue); }
            set { localPositionValue = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        /// <summary>
        /// Only the z angles add up along the parents, and x and y stay the local ones, unlike
        /// Unity, which multiplies the full parent and local rotations; a parent at z 30 and a
        /// child at z 45 give a world z of 75.
        /// </summary>
        public Quaternion rotation
        {
            get
            {
                float z = (parentTransform == null ? 0 : parentTransform.rotation.eulerAngles.z) + localRotationValue.eulerAngles.z;
                return Quaternion.Euler(localRotationValue.eulerAngles.x, localRotationValue.eulerAngles.y, z);
            }
            set
            {
                float z = value.eulerAngles.z - (parentTransform == null ? 0 : parentTransform.rotation.eulerAngles.z);
                localRotationValue = Quaternion.Euler(value.eulerAngles.x, value.eulerAngles.y, z);
            }
        }

        /// <summary>
        /// Rotates the scaled point only about z, unlike Unity, which applies the full rotation;
        /// with scale (2,2,1), z angle 90 and position (0,0,0), the point (1,0,0) maps to about
        /// (0,2,0).
        /// </summary>
        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale;
            float angle = rotation.eulerAngles.z * Mathf.Deg2Rad;
            float x = p.x * s.x, y = p.y * s.y;
            Vector3 o = position;
            return new Vector3(o.x + x * (float)Math.Cos(angle) - y * (float)Math.Sin(angle),
                o.y + x * (float)Math.Sin(angle) + y * (float)Math.Cos(angle), o.z + p.z * s.z);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale;
            float angle = -rotation.eulerAngles.z * Mathf.Deg2Rad;
            Vector3 o = position;
            float x = p.x - o.x, y = p.y - o.y;
            float rx = x * (float)Math.Cos(angle) - y * (float)Math.Sin(angle);
            float ry = x * (float)Math.Sin(angle) + y * (float)Math.Cos(angle);
            return new Vector3(s.x == 0 ? 0 : rx / s.x, s.y == 0 ? 0 : ry / s.y, s.z == 0 ? 0 : (p.z - o.z) / s.z);
        }

        /// <summary>
        /// Keeps the world position, as Unity's SetParent(parent) does.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == parentTransform)
            {
                return;
            }
            Vector3 world = position;
            Vector3 scale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            parentTransform?.children.Add(this);
            // Only the world position and lossy scale are restored, not the rotation, so the world
            // z angle shifts by the change in the parent's angle, unlike Unity, which keeps the
            // world rotation too.
            if (worldPositionStays)
            {
                position = world;
                Vector3 p = parentTransform == null ? Vector3.one : parentTransform.lossyScale;
                localScaleValue = new Vector3(p.x == 0 ? 0 : scale.x / p.x, p.y == 0 ? 0 : scale.y / p.y, p.z == 0 ? 0 : scale.z / p.z);
            }
            if (wasActive != gameObject.activeInHierarchy)
            {
                Engine.ActiveChanged(gameObject);
            }
        }

        /// <summary>
        /// Looks only at direct children by exact name and takes no slash path, unlike Unity's
        /// Find, which walks a path such as "A/B" down the hierarchy.
        /// </summary>
        public Transform Find(string childName)
        {
            foreach (Transform child in children)
            {
                if (child.name == childName)
                {
                    return child;
                }
            }
            return null;
        }
    }

    public class Behaviour : Component
    {
        [SerializeField]
        private bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value)
                {
                    return;
                }
                enabledFlag = value;
                Engine.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return enabledFlag && gameObject.activeInHierarchy; }
        }

        internal override bool IsSwitchedOn
        {
            get { return enabledFlag; }
        }
    }

    /// <summary>
    /// The engine calls its messages (Awake, Start, Update, OnEnable ...) by name, whatever their
    /// access, as Unity does.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + gameObject.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine);
            coroutines.Add(c);
            Engine.StepCoroutine(c);
            return c;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in coroutines)
            {
                c.done = true;
            }
            coroutines.Clear();
        }

        /// <summary>
        /// Nothing in the game uses Invoke, so there is never anything to cancel.
        /// </summary>
        public void CancelInvoke()
        {
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}
