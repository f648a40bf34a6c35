// Stand-in for the Unity engine: the player loop (Engine), Time and the scene part of Application (part of stubs/UnityEngine).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Every frame advances by exactly this fixed 1/30 s, scaled by timeScale, whatever
        /// wall-clock time has passed. With timeScale 0.5, deltaTime is about 0.0167 each frame. In
        /// Unity, deltaTime and realtimeSinceStartup follow the real clock.
        /// </summary>
        internal const float FrameSeconds = 1f / 30f;
        internal static double s_Time, s_FixedTime, s_Realtime;
        internal static bool s_InFixed;
        static float s_Delta, s_FixedDelta = 0.02f, s_TimeScale = 1f;
        static int s_Frame;

        public static float time => (float)(s_InFixed ? s_FixedTime : s_Time);
        public static float deltaTime => s_InFixed ? s_FixedDelta : s_Delta;
        /// <summary>
        /// unscaledDeltaTime is fixed at 1/30 s here, while in Unity it is the measured length of
        /// the last frame.
        /// </summary>
        public static float unscaledDeltaTime => FrameSeconds;
        public static float fixedDeltaTime { get => s_FixedDelta; set => s_FixedDelta = Math.Max(0.0001f, value); }
        public static float timeScale { get => s_TimeScale; set => s_TimeScale = Math.Max(0f, value); }
        public static int frameCount => s_Frame;
        public static float realtimeSinceStartup => (float)s_Realtime;

        internal static void BeginFrame()
        {
            s_Frame++;
            s_Delta = FrameSeconds * s_TimeScale;
            s_Time += s_Delta;
            s_Realtime += FrameSeconds;
        }

        internal static void Reset()
        {
            s_Time = s_FixedTime = s_Realtime = 0;
            s_Delta = 0f;
            s_FixedDelta = 0.02f;
            s_TimeScale = 1f;
            s_Frame = 0;
            s_InFixed = false;
        }
    }

    public partial class Application
    {
        public static string loadedLevelName => Engine.s_LoadedLevelName;

        /// <summary>
        /// Here the old roots are destroyed and the new scene is built at once, inside the call, so
        /// code after the call already sees the new scene. Unity's LoadLevel only completes in the
        /// next frame.
        /// </summary>
        public static void LoadLevel(string name) => Engine.LoadScene(name, false);

        public static AsyncOperation LoadLevelAsync(string levelName) => Engine.LoadSceneAsync(levelName, false);

        public static AsyncOperation LoadLevelAdditiveAsync(string levelName) => Engine.LoadSceneAsync(levelName, true);
    }

    // Order of one frame: Start of new components, FixedUpdate steps, Update, scene loads and coroutines,
    // Invoke timers, LateUpdate, OnGUI, WaitForEndOfFrame coroutines, the destroy queue, then Input.EndFrame().
    public static class Engine
    {
        public static Action<string> SceneBuilder;
        public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");

        internal enum Phase { None, Start, Fixed, Update, Coroutines, LateUpdate, EndOfFrame, Destroy }

        internal static int s_AssetDepth;           // > 0 while a prefab file is being built
        internal static int s_Hold;                 // > 0 while objects are built whose messages must wait
        internal static List<Component> s_Held;     // components to wake once a scene is built
        internal static string s_LoadedLevelName = "";
        internal static Phase s_Phase;
        static bool s_InFrame;

        static readonly List<GameObject> s_Roots = new List<GameObject>();
        static readonly List<Component> s_Updatable = new List<Component>();
        static List<Component> s_PendingStart = new List<Component>();
        static readonly List<KeyValuePair<Object, double>> s_DestroyQueue = new List<KeyValuePair<Object, double>>();
        static readonly List<AsyncOperation> s_AsyncOps = new List<AsyncOperation>();

        internal static bool EndOfFramePassed => !s_InFrame || s_Phase >= Phase.EndOfFrame;

        public static void Step(int frames = 1)
        {
            if (s_InFrame) throw new InvalidOperationException("Engine.Step called from inside a frame");
            for (int i = 0; i < frames; i++)
                RunFrame();
        }

        public static void Reset()
        {
            if (s_InFrame) throw new InvalidOperationException("Engine.Reset called from inside a frame");
            // What an OnDestroy creates on the way out (a singleton asked for again) goes as well: a fresh start holds nothing.
            for (int round = 0; round < 8 && s_Roots.Count > 0; round++)
                foreach (GameObject go in s_Roots.ToArray())
                    DestroyNow(go);
            s_Roots.Clear();
            s_Updatable.Clear();
            s_PendingStart.Clear();
            s_DestroyQueue.Clear();
            s_AsyncOps.Clear();
            Coroutines.Clear();
            Invoker.Clear();
            Resources.ClearCache();
            Time.Reset();
            // Every Reset seeds Random with 0, so each run repeats the same sequence, unlike
            // Unity, which seeds Random differently at startup.
            Random.InitState(0);
            s_Hold = 0;
            s_Held = null;
            s_AssetDepth = 0;
            s_LoadedLevelName = "";
            s_Phase = Phase.None;
        }

        static void RunFrame()
        {
            s_InFrame = true;
            try
            {
                Time.BeginFrame();
                s_Phase = Phase.Start;
                RunStarts();
                s_Phase = Phase.Fixed;
                RunFixedSteps();
                s_Phase = Phase.Update;
                RunMessage(MessageKind.Update);
                s_Phase = Phase.Coroutines;
                RunAsyncOps();
                Coroutines.ResumeFrame();
                Invoker.Run();
                s_Phase = Phase.LateUpdate;
                RunMessage(MessageKind.LateUpdate);
                // OnGUI is called once per frame here, while Unity calls it once per GUI event
                // (layout and repaint at least), so several times a frame.
                RunMessage(MessageKind.OnGUI);
                s_Phase = Phase.EndOfFrame;
                Coroutines.ResumeEndOfFrame();
                s_Phase = Phase.Destroy;
                RunDestroyQueue();
                s_Updatable.RemoveAll(c => c.m_Destroyed);
                Coroutines.Compact();
                Input.EndFrame();
            }
            finally
            {
                s_InFrame = false;
                s_Phase = Phase.None;
            }
        }

        static void RunStarts()
        {
            // Components enabled during a Start get their own Start in the same frame, before Update.
            for (int round = 0; round < 16 && s_PendingStart.Count > 0; round++)
            {
                List<Component> list = s_PendingStart;
                s_PendingStart = new List<Component>();
                foreach (Component c in list)
                {
                    c.m_StartQueued = false;
                    if (c.m_Destroyed || c.m_Started || !IsActiveAndEnabled(c)) continue;
                    c.m_Started = true;
                    Messages.CallLifecycle(c, MessageKind.Start);
                }
            }
        }

        static void RunFixedSteps()
        {
            double step = Time.fixedDeltaTime;
            int steps = 0;
            while (Time.s_FixedTime + step <= Time.s_Time + 1e-7)
            {
                // This cap counts 20 steps whatever fixedDeltaTime is (0.4 s of fixed time at the
                // default 0.02). Unity instead bounds catch-up by Time.maximumDeltaTime, a span of
                // time.
                if (++steps > 20)
                {
                    Time.s_FixedTime = Time.s_Time; // Unity's maximum allowed timestep
                    break;
                }
                Time.s_FixedTime += step;
                Time.s_InFixed = true;
                try { RunMessage(MessageKind.FixedUpdate); Physics.ProcessTriggers(); }
                finally { Time.s_InFixed = false; }
                Coroutines.ResumeFixed();
            }
        }

        static void RunMessage(MessageKind kind)
        {
            foreach (Component c in s_Updatable.ToArray())
            {
                if (c.m_Destroyed || !c.m_Started || !IsActiveAndEnabled(c)) continue;
                Messages.CallLifecycle(c, kind);
            }
        }

        static void RunAsyncOps()
        {
            foreach (AsyncOperation op in s_AsyncOps.ToArray())
            {
                op.Step();
                if (op.isDone) s_AsyncOps.Remove(op);
            }
        }

        static void RunDestroyQueue()
        {
            for (int round = 0; round < 16; round++)
            {
                var due = new List<Object>();
                for (int i = 0; i < s_DestroyQueue.Count; i++)
                {
                    if (s_DestroyQueue[i].Value > Time.s_Time + 1e-6) continue;
                    due.Add(s_DestroyQueue[i].Key);
                    s_DestroyQueue.RemoveAt(i--);
                }
                if (due.Count == 0) break;
                foreach (Object o in due)
                    DestroyNow(o);
            }
        }

        internal static bool IsActiveAndEnabled(Component c) =>
            !(c.m_GameObject is null) && c.m_GameObject.activeInHierarchy && (!(c is Behaviour b) || b.m_Enabled);

        // ---- scene registry ----

        internal static void AddRoot(GameObject go)
        {
            if (!s_Roots.Contains(go)) s_Roots.Add(go);
        }

        internal static void RemoveRoot(GameObject go) => s_Roots.Remove(go);
        internal static int RootIndex(GameObject go) => Math.Max(0, s_Roots.IndexOf(go));

        internal static void SetRootIndex(GameObject go, int index)
        {
            if (!s_Roots.Remove(go)) return;
            s_Roots.Insert(Math.Max(0, Math.Min(index, s_Roots.Count)), go);
        }

        internal static void RegisterComponent(Component c)
        {
            if (Messages.Table(c.GetType()).HasFrameMessage) s_Updatable.Add(c);
        }

        internal static IEnumerable<GameObject> EnumerateSceneGameObjects(bool includeInactive)
        {
            var stack = new Stack<Transform>();
            for (int i = s_Roots.Count - 1; i >= 0; i--)
                stack.Push(s_Roots[i].m_Transform);
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                GameObject go = t.m_GameObject;
                if (go.m_Destroyed || (!includeInactive && !go.m_ActiveSelf)) continue;
                yield return go;
                for (int i = t.m_Children.Count - 1; i >= 0; i--)
                    stack.Push(t.m_Children[i]);
            }
        }

        // Unity's FindObject(s)OfType: active scene objects only.
        internal static IEnumerable<Object> EnumerateSceneObjects(Type type, bool includeInactive)
        {
            foreach (GameObject go in EnumerateSceneGameObjects(includeInactive))
            {
                if (type.IsInstanceOfType(go)) yield return go;
                else if (typeof(Component).IsAssignableFrom(type) || type.IsInterface)
                    foreach (Component c in go.m_Components.ToArray())
                        if (!c.m_Destroyed && type.IsInstanceOfType(c) && (includeInactive || !(c is Behaviour b) || b.m_Enabled))
                            yield return c;
            }
        }

        internal static GameObject FindActive(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (name.IndexOf('/') < 0)
            {
                foreach (GameObject go in EnumerateSceneGameObjects(false))
                    if (go.name == name) return go;
                return null;
            }
            bool rootOnly = name[0] == '/';
            string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (GameObject go in EnumerateSceneGameObjects(false))
            {
                if (go.name != parts[0] || (rootOnly && !(go.m_Transform.m_Parent is null))) continue;
                Transform t = parts.Length > 1 ? go.m_Transform.Find(parts[1]) : go.m_Transform;
                if (!(t is null) && t.m_GameObject.activeInHierarchy) return t.m_GameObject;
            }
            return null;
        }

        // ---- activation ----

        internal static void ComponentAdded(Component c)
        {
            GameObject go = c.m_GameObject;
            if (go.m_IsAsset) return;
            if (s_Hold > 0)
            {
                s_Held?.Add(c);
                return;
            }
            if (go.activeInHierarchy) EnableComponent(c);
        }

        internal static void ActivateTree(GameObject go)
        {
            if (s_Hold > 0)
            {
                if (s_Held != null)
                    foreach (Component c in go.EnumerateChildren(false))
                        s_Held.Add(c);
                return;
            }
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (!c.m_Destroyed) EnableComponent(c);
            }
            foreach (Transform t in go.m_Transform.m_Children.ToArray())
                if (t.m_GameObject.m_ActiveSelf) ActivateTree(t.m_GameObject);
        }

        // First activation: Awake, then OnEnable if enabled; Start is queued for the next start phase.
        internal static void EnableComponent(Component c)
        {
            if (!c.m_Awoken)
            {
                c.m_Awoken = true;
                Messages.CallLifecycle(c, MessageKind.Awake);
                if (c.m_Destroyed || !c.m_GameObject.activeInHierarchy) return;
            }
            if (c is Behaviour b && !b.m_Enabled) return;
            if (!c.m_EnableCalled)
            {
                c.m_EnableCalled = true;
                Messages.CallLifecycle(c, MessageKind.OnEnable);
            }
            if (!c.m_Started && !c.m_StartQueued && !(c is Transform))
            {
                c.m_StartQueued = true;
                s_PendingStart.Add(c);
            }
        }

        internal static void DeactivateTree(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
                if (c.m_EnableCalled)
                {
                    c.m_EnableCalled = false;
                    Messages.CallLifecycle(c, MessageKind.OnDisable);
                }
            }
            foreach (Transform t in go.m_Transform.m_Children.ToArray())
                DeactivateTree(t.m_GameObject);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            GameObject go = b.m_GameObject;
            if (b.m_Destroyed || go is null || !go.activeInHierarchy) return;
            if (b.m_Enabled)
            {
                if (!b.m_Awoken && s_Hold > 0) return;
                EnableComponent(b);
            }
            else if (b.m_EnableCalled)
            {
                b.m_EnableCalled = false;
                Messages.CallLifecycle(b, MessageKind.OnDisable);
            }
        }

        // ---- destruction ----

        internal static void QueueDestroy(Object obj, float t)
        {
            if (!Object.IsAlive(obj)) return;
            s_DestroyQueue.Add(new KeyValuePair<Object, double>(obj, t > 0f ? Time.s_Time + t : double.MinValue));
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.IsAlive(obj)) return;
            switch (obj)
            {
                case GameObject go:
                    if (go.activeInHierarchy) DeactivateTree(go);
                    CallOnDestroy(go);
                    go.m_Transform.Detach();
                    MarkDestroyed(go);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not allowed.");
                    break;
                case Component c:
                    if (c.m_EnableCalled)
                    {
                        c.m_EnableCalled = false;
                        Messages.CallLifecycle(c, MessageKind.OnDisable);
                    }
                    if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
                    if (c.m_Awoken) Messages.CallLifecycle(c, MessageKind.OnDestroy);
                    c.m_GameObject.m_Components.Remove(c);
                    c.m_Destroyed = true;
                    break;
                default:
                    obj.m_Destroyed = true;
                    Resources.Forget(obj);
                    break;
            }
        }

        static void CallOnDestroy(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
                if (c.m_Awoken && !c.m_Destroyed) Messages.CallLifecycle(c, MessageKind.OnDestroy);
            }
            foreach (Transform t in go.m_Transform.m_Children.ToArray())
                CallOnDestroy(t.m_GameObject);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.m_Destroyed = true;
            foreach (Component c in go.m_Components)
                c.m_Destroyed = true;
            foreach (Transform t in go.m_Transform.m_Children)
                MarkDestroyed(t.m_GameObject);
        }

        // ---- scenes ----

        internal static void LoadScene(string name, bool additive)
        {
            if (!additive)
            {
                foreach (GameObject root in s_Roots.ToArray())
                    if (!root.m_DontDestroyOnLoad) DestroyNow(root);
                s_LoadedLevelName = name;
            }
            List<Component> outer = s_Held;
            var held = new List<Component>();
            s_Held = held;
            s_Hold++;
            try
            {
                // With no SceneBuilder, a non-additive load has already destroyed the old roots
                // and set loadedLevelName to the new name, so the result is an empty scene. Unity
                // logs an error for a scene it cannot load and keeps the current one.
                if (SceneBuilder == null) Debug.LogError("Engine.SceneBuilder is not set; scene '" + name + "' is empty");
                else SceneBuilder(name);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                s_Hold--;
                s_Held = outer;
            }
            foreach (Component c in held)
            {
                if (c.m_Destroyed || !c.m_GameObject.activeInHierarchy) continue;
                if (s_Hold > 0) s_Held?.Add(c);
                else EnableComponent(c);
            }
        }

        internal static AsyncOperation LoadSceneAsync(string name, bool additive)
        {
            var op = new AsyncOperation();
            op.m_Activate = () => LoadScene(name, additive);
            s_AsyncOps.Add(op);
            return op;
        }

        // Sends a message to every active object, e.g. OnApplicationQuit / OnApplicationPause(bool).
        internal static void BroadcastToAll(string methodName, object value, bool hasValue)
        {
            foreach (GameObject root in s_Roots.ToArray())
                if (root.activeInHierarchy)
                    Messages.Broadcast(root, methodName, value, hasValue, SendMessageOptions.DontRequireReceiver);
        }

        // ---- component requirements ----

        static readonly Dictionary<Type, Type[]> s_Required = new Dictionary<Type, Type[]>();
        static readonly Dictionary<Type, bool> s_NeedsRect = new Dictionary<Type, bool>();

        // Types named by [RequireComponent] (read by reflection, whatever the attribute's field names are).
        internal static Type[] RequiredComponents(Type type)
        {
            if (s_Required.TryGetValue(type, out Type[] r)) return r;
            var list = new List<Type>();
            foreach (object a in type.GetCustomAttributes(true))
            {
                Type at = a.GetType();
                if (at.Name != "RequireComponent") continue;
                foreach (FieldInfo f in at.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (f.FieldType == typeof(Type) && f.GetValue(a) is Type t && !list.Contains(t) && t != type) list.Add(t);
                foreach (PropertyInfo p in at.GetProperties(BindingFlags.Instance | BindingFlags.Public))
                    if (p.PropertyType == typeof(Type) && p.GetIndexParameters().Length == 0 && p.GetValue(a) is Type t && !list.Contains(t) && t != type) list.Add(t);
            }
            r = list.ToArray();
            s_Required[type] = r;
            return r;
        }

        // uGUI components and Canvas live on RectTransforms.
        internal static bool NeedsRectTransform(Type type)
        {
            if (s_NeedsRect.TryGetValue(type, out bool b)) return b;
            for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
                if (t.Namespace == "UnityEngine.UI" || (t.Namespace == "UnityEngine" && t.Name == "Canvas")) { b = true; break; }
            s_NeedsRect[type] = b;
            return b;
        }
    }

    internal enum MessageKind { Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy, OnGUI }

    internal sealed class MessageTable
    {
        internal readonly MethodInfo[] Lifecycle = new MethodInfo[9];
        internal bool HasFrameMessage;
    }

    // Unity messages, found by name on the component's runtime type (any visibility, any base class).
    internal static class Messages
    {
        static readonly Dictionary<Type, MessageTable> s_Tables = new Dictionary<Type, MessageTable>();
        static readonly object[] s_NoArgs = new object[0];

        internal static MessageTable Table(Type type)
        {
            if (s_Tables.TryGetValue(type, out MessageTable t)) return t;
            t = new MessageTable();
            s_Tables[type] = t;
            for (int i = 0; i < t.Lifecycle.Length; i++)
                foreach (MethodInfo m in Find(type, ((MessageKind)i).ToString()))
                    if (m.GetParameters().Length == 0) { t.Lifecycle[i] = m; break; }
            t.HasFrameMessage = t.Lifecycle[(int)MessageKind.Update] != null || t.Lifecycle[(int)MessageKind.LateUpdate] != null
                || t.Lifecycle[(int)MessageKind.FixedUpdate] != null || t.Lifecycle[(int)MessageKind.OnGUI] != null;
            return t;
        }

        static readonly Dictionary<(Type, string), MethodInfo[]> s_Found = new Dictionary<(Type, string), MethodInfo[]>();

        // Overloads of the most derived class that declares the name.
        internal static MethodInfo[] Find(Type type, string name)
        {
            if (s_Found.TryGetValue((type, name), out MethodInfo[] cached)) return cached;
            var found = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition) found.Add(m);
                if (found.Count > 0) break;
            }
            MethodInfo[] r = found.ToArray();
            s_Found[(type, name)] = r;
            return r;
        }

        internal static object Invoke(Component c, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(c, args ?? s_NoArgs);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        internal static void CallLifecycle(Component c, MessageKind kind)
        {
            MethodInfo m = Table(c.GetType()).Lifecycle[(int)kind];
            if (m == null) return;
            object r = Invoke(c, m, null);
            // Unity runs an IEnumerator Start() as a coroutine.
            if (kind == MessageKind.Start && r is System.Collections.IEnumerator e && c is MonoBehaviour mb && mb.gameObject.activeInHierarchy)
                Coroutines.Start(mb, e, null);
        }

        // Calls the named method on one component; false when it has no such method.
        internal static bool TrySend(Component c, string name, object value, bool hasValue)
        {
            MethodInfo[] ms = Find(c.GetType(), name);
            if (ms.Length == 0) return false;
            foreach (MethodInfo m in ms)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (hasValue && ps.Length == 1 && TryConvert(value, ps[0].ParameterType, out object arg))
                {
                    Invoke(c, m, new[] { arg });
                    return true;
                }
            }
            foreach (MethodInfo m in ms)
                if (m.GetParameters().Length == 0)
                {
                    Invoke(c, m, null);
                    return true;
                }
            foreach (MethodInfo m in ms)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (!hasValue && ps.Length == 1)
                {
                    Type pt = ps[0].ParameterType;
                    Invoke(c, m, new[] { pt.IsValueType ? Activator.CreateInstance(pt) : null });
                    return true;
                }
            }
            Debug.LogError("Failed to call function " + name + " of class " + c.GetType().Name + ": no overload takes the given parameter");
            return true;
        }

        static bool TryConvert(object value, Type type, out object result)
        {
            result = value;
            if (value == null) return !type.IsValueType || Nullable.GetUnderlyingType(type) != null;
            if (type.IsInstanceOfType(value)) return true;
            try
            {
                if (type.IsEnum && value is IConvertible) { result = Enum.ToObject(type, value); return true; }
                if (type.IsPrimitive && value is IConvertible) { result = Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture); return true; }
            }
            catch (Exception) { }
            return false;
        }

        // Unity's SendMessage: every component of an active object; disabled components receive it too.
        internal static void Send(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
        {
            if (!Object.IsAlive(go)) return;
            bool received = false;
            if (go.activeInHierarchy)
                foreach (Component c in go.m_Components.ToArray())
                    if (!c.m_Destroyed && TrySend(c, name, value, hasValue)) received = true;
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        internal static void Broadcast(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
        {
            if (!Object.IsAlive(go)) return;
            bool received = false;
            if (go.activeInHierarchy)
                foreach (Component c in new List<Component>(go.EnumerateChildren(false)))
                    if (!c.m_Destroyed && TrySend(c, name, value, hasValue)) received = true;
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + name + " has no receiver!");
        }
    }

    // MonoBehaviour.Invoke / InvokeRepeating timers, on scaled time.
    internal static class Invoker
    {
        sealed class Entry
        {
            internal MonoBehaviour Owner;
            internal string Name;
            internal MethodInfo Method;
            internal double Due;
            internal float Rate;
            internal bool Dead;
        }

        static readonly List<Entry> s_Entries = new List<Entry>();

        internal static void Add(MonoBehaviour owner, string name, float time, float rate)
        {
            MethodInfo m = null;
            foreach (MethodInfo mi in Messages.Find(owner.GetType(), name ?? ""))
                if (mi.GetParameters().Length == 0) { m = mi; break; }
            if (m == null)
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + name + " couldn't be called.");
                return;
            }
            s_Entries.Add(new Entry { Owner = owner, Name = name, Method = m, Due = Time.s_Time + Math.Max(0f, time), Rate = rate });
        }

        internal static void Cancel(MonoBehaviour owner, string name)
        {
            foreach (Entry e in s_Entries)
                if (ReferenceEquals(e.Owner, owner) && (name == null || e.Name == name)) e.Dead = true;
        }

        internal static void Run()
        {
            foreach (Entry e in s_Entries.ToArray())
            {
                if (e.Dead) continue;
                if (!Object.IsAlive(e.Owner)) { e.Dead = true; continue; }
                if (Time.s_Time + 1e-6 < e.Due) continue;
                if (e.Rate > 0f) e.Due += e.Rate;
                else e.Dead = true;
                Messages.Invoke(e.Owner, e.Method, null);
            }
            s_Entries.RemoveAll(x => x.Dead);
        }

        internal static void Clear() => s_Entries.Clear();
    }
}
