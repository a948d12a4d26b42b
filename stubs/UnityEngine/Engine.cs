// Stand-in for the Unity player's runtime: frame loop, lifecycle messages, coroutines, scenes, main thread.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// Runs the game the way the Unity player does: a fixed-step frame loop on one thread, with
    /// Unity's message order. The player (the start) and the tests drive it.
    /// </summary>
    public static class Engine
    {
        public const float FrameTime = 0.02f;

        internal static double time;
        internal static int frameCount;
        internal static Thread mainThread;

        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Component> pendingStart = new List<Component>();
        private static readonly List<MonoBehaviour> updaters = new List<MonoBehaviour>();
        private static readonly List<IEngineUpdate> engineUpdaters = new List<IEngineUpdate>();
        private static readonly List<Collider2D> colliders = new List<Collider2D>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        private static readonly List<KeyValuePair<double, Action>> timers = new List<KeyValuePair<double, Action>>();
        private static readonly List<KeyValuePair<Task, Action>> pendingIo = new List<KeyValuePair<Task, Action>>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> messages = new Dictionary<(Type, string, int), MethodInfo>();
        private static readonly MainThreadScheduler scheduler = new MainThreadScheduler();

        /// <summary>
        /// Runs a task on the main thread at the start of the next frame.
        /// </summary>
        internal static TaskScheduler MainThread
        {
            get { return scheduler; }
        }

        private static List<Component> deferred;
        private static AsyncOperation sceneLoad;
        private static string sceneLoadName;

        // Pointer and keys as the player sets them; the frame turns them into Unity's per-frame input.
        private static Vector3 pointerWanted;
        private static bool pointerDownWanted;
        private static readonly List<KeyCode> keysWanted = new List<KeyCode>();
        internal static Vector3 pointer;
        internal static bool held;
        internal static bool pressedThisFrame;
        internal static bool releasedThisFrame;
        internal static readonly HashSet<KeyCode> keysThisFrame = new HashSet<KeyCode>();
        private static Collider2D mouseTarget;
        private static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>
        /// Scene builders by name; SceneManager.LoadSceneAsync runs them.
        /// </summary>
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();

        /// <summary>
        /// What the device shows or does outside the game's own screen (ads, store pages, reminders).
        /// </summary>
        public static readonly List<string> Notices = new List<string>();
        public static event Action<string> NoticeShown;

        /// <summary>
        /// Exceptions the game threw; Unity logs them and goes on, and so does this engine.
        /// </summary>
        public static readonly List<string> Errors = new List<string>();

        /// <summary>
        /// Stand-ins with static state clear it here when a new run starts.
        /// </summary>
        internal static event Action Resetting;

        public static string DataPath { get; private set; }
        public static bool Online { get; set; } = true;
        public static bool Paused { get; private set; }
        public static bool QuitRequested { get; internal set; }
        /// <summary>
        /// These are fixed sizes that the player or the tests may set, whereas Unity reads them
        /// from the real screen.
        /// </summary>
        public static int ScreenWidth { get; set; } = 1080;
        public static int ScreenHeight { get; set; } = 1920;

        public static IEnumerable<GameObject> Objects
        {
            get { return objects.Where(o => !o.destroyed); }
        }

        /// <summary>
        /// Starts a new run: every object is destroyed, the clock is set to 0 and the data folder,
        /// the random seed and every stand-in's state are set afresh.
        /// </summary>
        public static void Reset(string dataPath, int seed)
        {
            mainThread = Thread.CurrentThread;
            Invoke(() => DestroyRoots(false));
            objects.Clear();
            pendingStart.Clear();
            updaters.Clear();
            engineUpdaters.Clear();
            colliders.Clear();
            destroyQueue.Clear();
            while (posted.TryDequeue(out _))
            {
            }
            pendingIo.Clear();
            timers.Clear();
            touching.Clear();
            running.Clear();
            mouseTarget = null;
            held = pressedThisFrame = releasedThisFrame = pointerDownWanted = false;
            keysWanted.Clear();
            keysThisFrame.Clear();
            sceneLoad = null;
            deferred = null;
            time = 0;
            frameCount = 0;
            Online = true;
            Paused = false;
            QuitRequested = false;
            Notices.Clear();
            NoticeShown = null;
            Errors.Clear();
            Scenes.Clear();
            ScreenWidth = 1080;
            ScreenHeight = 1920;
            DataPath = dataPath;
            Directory.CreateDirectory(dataPath);
            Debug.Open(Path.Combine(dataPath, "Player.log"));
            PlayerPrefs.Load(Path.Combine(dataPath, "PlayerPrefs.json"));
            Random.Seed(seed);
            DG.Tweening.TweenManager.Clear();
            Resetting?.Invoke();
        }

        /// <summary>
        /// Destroys what is left and writes out the prefs and the log.
        /// </summary>
        public static void Shutdown()
        {
            NoticeShown = null;
            Invoke(() => DestroyRoots(false));
            PlayerPrefs.Flush();
            Debug.Close();
        }

        public static void Notice(string text)
        {
            Notices.Add(text);
            Debug.Log("[device] " + text);
            NoticeShown?.Invoke(text);
        }

        #region Main thread

        /// <summary>
        /// Runs game code on the main thread, inside the engine's task scheduler, so that task
        /// continuations the game starts come back on the frame loop.
        /// </summary>
        public static void Invoke(Action action)
        {
            Task task = new Task(() => Guard(action));
            task.RunSynchronously(scheduler);
        }

        /// <summary>
        /// Thread-safe: the action runs on the main thread at the start of the next frame.
        /// </summary>
        public static void Post(Action action)
        {
            posted.Enqueue(action);
        }

        /// <summary>
        /// The action runs on the main thread once the game clock has gone on by the given seconds.
        /// </summary>
        public static void After(float seconds, Action action)
        {
            timers.Add(new KeyValuePair<double, Action>(time + seconds - 1e-6, action));
        }

        /// <summary>
        /// Waits (in real time) for outside work such as an HTTP request at the next frame, then
        /// runs its completion on the main thread, so a run takes the same course every time.
        /// </summary>
        internal static void Track(Task task, Action onMain)
        {
            pendingIo.Add(new KeyValuePair<Task, Action>(task, onMain));
        }

        private static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private sealed class MainThreadScheduler : TaskScheduler
        {
            protected override void QueueTask(Task task)
            {
                Post(() => TryExecuteTask(task));
            }

            protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
            {
                return Thread.CurrentThread == mainThread && TryExecuteTask(task);
            }

            protected override IEnumerable<Task> GetScheduledTasks()
            {
                return Enumerable.Empty<Task>();
            }
        }

        #endregion

        #region Frame loop

        public static void Run(float seconds)
        {
            // Each frame adds exactly FrameTime to the clock, whatever the real time taken, unlike
            // Unity's variable frame time. Math.Round rounds halves to even, so Run(1) plays 50
            // frames and Run(0.01) plays none. Unlike the player, the loop also stops early once a
            // quit is requested or the app is paused.
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames && !QuitRequested && !Paused; i++)
            {
                Frame();
            }
        }

        public static void Frame()
        {
            Invoke(FrameBody);
        }

        /// <summary>
        /// No FixedUpdate or LateUpdate message is ever sent, unlike Unity. Coroutines, tweens and
        /// engine components run after every Update, and objects passed to Destroy go at the end of
        /// the frame.
        /// </summary>
        private static void FrameBody()
        {
            frameCount++;
            time += FrameTime;
            CompleteIo();
            for (int n = posted.Count; n > 0 && posted.TryDequeue(out Action action); n--)
            {
                Guard(action);
            }
            foreach (KeyValuePair<double, Action> timer in timers.Where(t => t.Key <= time).ToList())
            {
                timers.Remove(timer);
                Guard(timer.Value);
            }
            ApplyInput();
            RunStarts();
            PhysicsStep();
            MouseEvents();
            foreach (MonoBehaviour b in updaters.ToList())
            {
                if (b.enabledNow && b.started && !b.destroyed)
                {
                    Send(b, "Update");
                }
            }
            RunCoroutines();
            Guard(() => DG.Tweening.TweenManager.Update(FrameTime));
            foreach (IEngineUpdate u in engineUpdaters.ToList())
            {
                Component c = (Component)u;
                if (!c.destroyed && c.enabledNow)
                {
                    Guard(() => u.EngineUpdate(FrameTime));
                }
            }
            ActivateLoadedScene();
            foreach (Object o in destroyQueue.ToList())
            {
                DestroyNow(o);
            }
            destroyQueue.Clear();
            PlayerPrefs.Flush();
            Debug.Flush();
            pressedThisFrame = releasedThisFrame = false;
            keysThisFrame.Clear();
        }

        private static void CompleteIo()
        {
            if (pendingIo.Count == 0)
            {
                return;
            }
            List<KeyValuePair<Task, Action>> io = pendingIo.ToList();
            pendingIo.Clear();
            try
            {
                // Unlike Unity, the frame blocks in real time for up to 30 seconds until the
                // outside work ends. Work still unfinished then is kept and waited on again next
                // frame. A faulted task counts as completed, so its completion still runs.
                Task.WaitAll(io.Select(p => p.Key).ToArray(), TimeSpan.FromSeconds(30));
            }
            catch (AggregateException)
            {
            }
            foreach (KeyValuePair<Task, Action> p in io)
            {
                if (p.Key.IsCompleted)
                {
                    Guard(p.Value);
                }
                else
                {
                    pendingIo.Add(p);
                }
            }
        }

        private static void RunStarts()
        {
            List<Component> starts = pendingStart.ToList();
            pendingStart.Clear();
            foreach (Component c in starts)
            {
                if (!c.destroyed && c.enabledNow && !c.started)
                {
                    c.started = true;
                    Send(c, "Start");
                }
            }
        }

        private static void RunCoroutines()
        {
            running.RemoveWhere(b => b.destroyed || b.coroutines.Count == 0);
            foreach (MonoBehaviour b in running.ToList())
            {
                foreach (Coroutine c in b.coroutines.ToList())
                {
                    if (!c.done && c.lastStep < frameCount && c.Ready())
                    {
                        StepCoroutine(c);
                    }
                }
                b.coroutines.RemoveAll(c => c.done);
            }
        }

        private static readonly HashSet<MonoBehaviour> running = new HashSet<MonoBehaviour>();

        /// <summary>
        /// Runs the routine up to its next yield; a yielded IEnumerator runs nested, as in Unity.
        /// </summary>
        internal static void StepCoroutine(Coroutine c)
        {
            running.Add(c.owner);
            c.lastStep = frameCount;
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    c.done = true;
                    break;
                }
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0)
                    {
                        c.done = true;
                    }
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested)
                {
                    c.stack.Push(nested);
                    continue;
                }
                c.Wait(yielded);
                break;
            }
        }

        #endregion

        #region Lifecycle

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb && FindMessage(c.GetType(), "Update", 0) != null)
            {
                updaters.Add(mb);
            }
            if (c is IEngineUpdate u)
            {
                engineUpdaters.Add(u);
            }
            if (c is Collider2D col)
            {
                colliders.Add(col);
            }
            if (deferred != null)
            {
                deferred.Add(c);
                return;
            }
            if (c.owner.activeInHierarchy)
            {
                Awake(c);
                UpdateEnabled(c);
            }
        }

        private static void Awake(Component c)
        {
            if (c.awoken || c.destroyed)
            {
                return;
            }
            c.awoken = true;
            Send(c, "Awake");
        }

        private static void UpdateEnabled(Component c)
        {
            bool on = !c.destroyed && c.owner.activeInHierarchy && c.IsSwitchedOn;
            if (on && !c.awoken)
            {
                Awake(c);
                on = !c.destroyed && c.owner.activeInHierarchy && c.IsSwitchedOn;
            }
            if (on == c.enabledNow)
            {
                return;
            }
            c.enabledNow = on;
            if (on)
            {
                Guard(c.OnEngineEnable);
                Send(c, "OnEnable");
                if (!c.started)
                {
                    pendingStart.Add(c);
                }
            }
            else
            {
                Guard(c.OnEngineDisable);
                Send(c, "OnDisable");
            }
        }

        private static List<Component> Subtree(GameObject go)
        {
            List<Component> list = new List<Component>();
            void Walk(Transform t)
            {
                list.AddRange(t.gameObject.components);
                foreach (Transform child in t.children.ToList())
                {
                    Walk(child);
                }
            }
            Walk(go.transform);
            return list;
        }

        internal static void ActiveChanged(GameObject go)
        {
            if (deferred != null)
            {
                return;
            }
            foreach (Component c in Subtree(go))
            {
                if (c.owner.activeInHierarchy)
                {
                    Awake(c);
                }
                UpdateEnabled(c);
                if (!c.owner.activeInHierarchy && c is MonoBehaviour mb)
                {
                    mb.StopAllCoroutines();
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (deferred == null && !b.destroyed)
            {
                UpdateEnabled(b);
            }
        }

        internal static void DestroyLater(Object o)
        {
            if (o != null)
            {
                destroyQueue.Add(o);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o == null)
            {
                return;
            }
            List<Component> comps = o is GameObject go ? Subtree(go) : new List<Component> { (Component)o };
            foreach (Component c in comps)
            {
                if (c.enabledNow)
                {
                    c.enabledNow = false;
                    Guard(c.OnEngineDisable);
                    Send(c, "OnDisable");
                }
                (c as MonoBehaviour)?.StopAllCoroutines();
            }
            foreach (Component c in comps)
            {
                if (c.awoken && !c.destroyed)
                {
                    Send(c, "OnDestroy");
                }
                c.destroyed = true;
            }
            if (o is GameObject root)
            {
                root.transform.parent?.children.Remove(root.transform);
                foreach (Component c in comps)
                {
                    c.owner.destroyed = true;
                }
            }
            else
            {
                ((Component)o).owner.components.Remove((Component)o);
            }
            objects.RemoveAll(g => g.destroyed);
            updaters.RemoveAll(c => c.destroyed);
            engineUpdaters.RemoveAll(c => ((Component)c).destroyed);
            colliders.RemoveAll(c => c.destroyed);
        }

        #endregion

        #region Messages

        private static MethodInfo FindMessage(Type type, string name, int args)
        {
            if (messages.TryGetValue((type, name, args), out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(Behaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args);
                if (found != null)
                {
                    break;
                }
            }
            messages[(type, name, args)] = found;
            return found;
        }

        /// <summary>
        /// Calls a Unity message by name on one component, whatever its access; a virtual method
        /// runs its most derived override.
        /// </summary>
        internal static void Send(Component c, string name, params object[] args)
        {
            if (!(c is MonoBehaviour))
            {
                return;
            }
            MethodInfo m = FindMessage(c.GetType(), name, args.Length);
            if (m == null)
            {
                return;
            }
            try
            {
                m.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        /// <summary>
        /// Calls the method on every script of the object that has it, as Unity's animation events
        /// and SendMessage do; an int argument is passed only to a method that takes one.
        /// </summary>
        internal static void SendToObject(GameObject go, string name, object arg)
        {
            // A name that no script has is ignored silently, whereas Unity's SendMessage and
            // animation events log an error when there is no receiver.
            foreach (Component c in go.components.ToList())
            {
                if (c.destroyed || !(c is MonoBehaviour))
                {
                    continue;
                }
                if (arg != null && FindMessage(c.GetType(), name, 1) != null)
                {
                    Send(c, name, arg);
                }
                else
                {
                    Send(c, name);
                }
            }
        }

        /// <summary>
        /// The app goes to the background (true) or comes back (false); every script on an active
        /// object hears OnApplicationPause.
        /// </summary>
        public static void SetPaused(bool pause)
        {
            // Only OnApplicationPause is sent. Unity also sends OnApplicationFocus when the app
            // loses or regains focus.
            Invoke(() =>
            {
                Paused = pause;
                foreach (GameObject go in objects.ToList())
                {
                    if (!go.destroyed && go.activeInHierarchy)
                    {
                        foreach (Component c in go.components.ToList())
                        {
                            if (c.awoken && !c.destroyed)
                            {
                                Send(c, "OnApplicationPause", pause);
                            }
                        }
                    }
                }
                PlayerPrefs.Flush();
                Debug.Flush();
            });
        }

        #endregion

        #region Scenes and clones

        /// <summary>
        /// Builds a scene: the old scene's objects go (but those kept by DontDestroyOnLoad), the
        /// builder creates and wires the new ones, then every active object gets Awake and
        /// OnEnable before any Start.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            // Unlike Unity, where LoadScene takes effect in the next frame, the old objects are
            // destroyed and the new scene is built before this call returns.
            Invoke(() =>
            {
                DestroyRoots(true);
                Build(Scenes[sceneName]);
            });
        }

        /// <summary>
        /// The components that build adds get Awake and OnEnable once it is done: at once, or
        /// with the outer build's own when builds nest.
        /// </summary>
        private static void Build(Action build)
        {
            List<Component> previous = deferred;
            List<Component> built = new List<Component>();
            deferred = built;
            try
            {
                build();
            }
            finally
            {
                deferred = previous;
            }
            if (previous != null)
            {
                previous.AddRange(built);
            }
            else
            {
                WakeUp(built);
            }
        }

        /// <summary>
        /// Destroys every object with no parent, and all below it; keepKept spares those kept by
        /// DontDestroyOnLoad.
        /// </summary>
        private static void DestroyRoots(bool keepKept)
        {
            foreach (GameObject go in objects.ToList())
            {
                if (!go.destroyed && go.transform.parent == null && !(keepKept && go.keptOnLoad))
                {
                    DestroyNow(go);
                }
            }
        }

        private static void WakeUp(List<Component> built)
        {
            foreach (Component c in built)
            {
                if (!c.destroyed && c.owner.activeInHierarchy)
                {
                    Awake(c);
                    UpdateEnabled(c);
                }
            }
        }

        internal static AsyncOperation LoadSceneAsync(string sceneName)
        {
            sceneLoad = new AsyncOperation();
            sceneLoadName = sceneName;
            return sceneLoad;
        }

        private static void ActivateLoadedScene()
        {
            if (sceneLoad == null)
            {
                return;
            }
            // Loading takes one frame step. The first pass sets progress to 0.9, and a later pass
            // that finds allowSceneActivation set builds the scene and sets isDone. As in Unity,
            // progress holds at 0.9 while activation is not allowed.
            if (sceneLoad.progressValue < 0.9f)
            {
                sceneLoad.progressValue = 0.9f;
            }
            else if (sceneLoad.allowSceneActivation)
            {
                AsyncOperation op = sceneLoad;
                sceneLoad = null;
                LoadScene(sceneLoadName);
                op.progressValue = 1;
                op.doneFlag = true;
            }
        }

        /// <summary>
        /// Copies a whole object tree with its components. Serialized fields are copied, and a
        /// reference to an object inside the original tree points at its copy in the clone.
        /// </summary>
        internal static T Clone<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone = null;
            Build(() =>
            {
                clone = CloneTree(source, parent, map, true);
                foreach (KeyValuePair<Object, Object> pair in map.ToList())
                {
                    if (pair.Key is Component)
                    {
                        CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
                    }
                }
            });
            return original is GameObject ? (T)(Object)clone : (T)map[original];
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, bool isRoot)
        {
            GameObject go = source.transform is RectTransform
                ? new GameObject(source.name, typeof(RectTransform))
                : new GameObject(source.name);
            if (isRoot)
            {
                go.name = source.name + "(Clone)";
            }
            go.activeFlag = source.activeFlag;
            go.layer = source.layer;
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.SetParent(parent, false);
            foreach (Component c in source.components)
            {
                if (!(c is Transform) && !c.destroyed)
                {
                    map[c] = go.AddComponent(c.GetType());
                }
            }
            foreach (Transform child in source.transform.children)
            {
                CloneTree(child.gameObject, go.transform, map, false);
            }
            return go;
        }

        private static readonly object NotCopied = new object();

        private static void CopyFields(object source, object target, Type type, Dictionary<Object, Object> map)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = (f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute), false)) || f.IsDefined(typeof(SerializeField), true);
                    if (!serialized || f.IsInitOnly)
                    {
                        continue;
                    }
                    object value = CloneValue(f.GetValue(source), f.FieldType, map);
                    if (value != NotCopied)
                    {
                        f.SetValue(target, value);
                    }
                }
            }
        }

        private static object CloneValue(object value, Type type, Dictionary<Object, Object> map)
        {
            if (value == null)
            {
                return type.IsValueType ? NotCopied : null;
            }
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object copy) ? copy : o;
            }
            if (value is string || type.IsValueType)
            {
                return value;
            }
            if (value is Array array)
            {
                Type element = type.GetElementType();
                Array copy = Array.CreateInstance(element, array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    object v = CloneValue(array.GetValue(i), element, map);
                    copy.SetValue(v == NotCopied ? null : v, i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type element = type.GetGenericArguments()[0];
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    object v = CloneValue(item, element, map);
                    copy.Add(v == NotCopied ? null : v);
                }
                return copy;
            }
            if (value.GetType().IsDefined(typeof(SerializableAttribute), false) && !(value is Delegate))
            {
                object copy = Activator.CreateInstance(value.GetType(), true);
                CopyFields(value, copy, value.GetType(), map);
                return copy;
            }
            return NotCopied;
        }

        #endregion

        #region Input and physics

        /// <summary>
        /// Where the pointer is (screen pixels) and whether it is pressed, from the next frame on.
        /// </summary>
        public static void SetPointer(Vector2 screen, bool down)
        {
            pointerWanted = new Vector3(screen.x, screen.y, 0);
            pointerDownWanted = down;
        }

        public static void PressKey(KeyCode key)
        {
            keysWanted.Add(key);
        }

        private static void ApplyInput()
        {
            pointer = pointerWanted;
            pressedThisFrame = pointerDownWanted && !held;
            releasedThisFrame = !pointerDownWanted && held;
            held = pointerDownWanted;
            foreach (KeyCode k in keysWanted)
            {
                keysThisFrame.Add(k);
            }
            keysWanted.Clear();
        }

        private static bool Live(Collider2D c)
        {
            return !c.destroyed && c.enabledNow;
        }

        /// <summary>
        /// Each frame, a trigger that overlaps another enabled collider gets OnTriggerStay2D (and
        /// so does the other side), and OnTriggerExit2D once they part.
        /// </summary>
        private static void PhysicsStep()
        {
            // OnTriggerEnter2D is never sent, unlike Unity, so a first overlap gets
            // OnTriggerStay2D at once. No Rigidbody2D is needed, box bounds ignore rotation, and
            // two non-trigger colliders get no collision messages at all.
            List<Collider2D> live = colliders.Where(Live).ToList();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            foreach (Collider2D trigger in live.Where(c => c.isTrigger))
            {
                Rect a = trigger.WorldBounds();
                foreach (Collider2D other in live)
                {
                    if (other != trigger && !now.Contains((other, trigger)) && a.Overlaps(other.WorldBounds()))
                    {
                        now.Add((trigger, other));
                    }
                }
            }
            foreach ((Collider2D a, Collider2D b) in now)
            {
                SendToObject(a.gameObject, "OnTriggerStay2D", b);
                SendToObject(b.gameObject, "OnTriggerStay2D", a);
            }
            foreach ((Collider2D a, Collider2D b) in touching)
            {
                if (!now.Contains((a, b)))
                {
                    if (!a.destroyed)
                    {
                        SendToObject(a.gameObject, "OnTriggerExit2D", b);
                    }
                    if (!b.destroyed)
                    {
                        SendToObject(b.gameObject, "OnTriggerExit2D", a);
                    }
                }
            }
            touching = now;
        }

        /// <summary>
        /// The collider under the pointer at a press gets OnMouseDown, then OnMouseDrag while the
        /// pointer is held and OnMouseUp at the release. Objects on layer 2 (Ignore Raycast) are
        /// never hit.
        /// </summary>
        private static void MouseEvents()
        {
            // OnMouseEnter, OnMouseOver, OnMouseExit and OnMouseUpAsButton are never sent, unlike
            // Unity.
            if (pressedThisFrame)
            {
                mouseTarget = ColliderAt(pointer);
                if (mouseTarget != null)
                {
                    SendToObject(mouseTarget.gameObject, "OnMouseDown", null);
                }
            }
            else if (held && mouseTarget != null && !mouseTarget.destroyed)
            {
                SendToObject(mouseTarget.gameObject, "OnMouseDrag", null);
            }
            if (releasedThisFrame && mouseTarget != null)
            {
                if (!mouseTarget.destroyed)
                {
                    SendToObject(mouseTarget.gameObject, "OnMouseUp", null);
                }
                mouseTarget = null;
            }
        }

        private static Collider2D ColliderAt(Vector3 screen)
        {
            Camera cam = Camera.main;
            if (cam == null)
            {
                return null;
            }
            Vector3 world = cam.ScreenToWorldPoint(screen);
            Collider2D hit = null;
            foreach (Collider2D c in colliders.Where(Live))
            {
                if (c.gameObject.layer != 2 && c.WorldBounds().Contains(new Vector2(world.x, world.y)) && (hit == null || c.transform.position.z <= hit.transform.position.z))
                {
                    hit = c;
                }
            }
            return hit;
        }

        #endregion
    }

    /// <summary>
    /// Engine components that advance with the clock (animators, sounds, particles, video).
    /// </summary>
    internal interface IEngineUpdate
    {
        void EngineUpdate(float deltaTime);
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// Something a coroutine can wait on until it is done (a web request, a scene load).
    /// </summary>
    internal interface IDoneWaitable
    {
        bool IsDone { get; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal int lastStep;
        private double resumeAt;
        private object waitingFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal void Wait(object yielded)
        {
            waitingFor = yielded;
            if (yielded is WaitForSeconds w)
            {
                resumeAt = Engine.time + w.seconds - 1e-6;
            }
        }

        internal bool Ready()
        {
            switch (waitingFor)
            {
                case WaitForSeconds _:
                    return Engine.time >= resumeAt;
                case IDoneWaitable d:
                    return d.IsDone;
                case Coroutine c:
                    return c.done;
                // Anything else yielded, such as null or WaitForEndOfFrame, resumes in the next
                // frame. In Unity, WaitForEndOfFrame resumes at the end of the same frame.
                default:
                    return true;
            }
        }
    }

    public class AsyncOperation : YieldInstruction, IDoneWaitable
    {
        internal float progressValue;
        internal bool doneFlag;

        public bool allowSceneActivation { get; set; }

        public bool isDone
        {
            get { return doneFlag; }
        }

        public float progress
        {
            get { return progressValue; }
        }

        bool IDoneWaitable.IsDone
        {
            get { return doneFlag; }
        }
    }
}
