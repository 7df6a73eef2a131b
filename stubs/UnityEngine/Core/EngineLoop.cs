// Part of the UnityEngine stand-in (not a Unity type): the frame loop that does the engine's part, used by host/ and
// tests. It keeps the live scene objects, builds scenes and prefabs with the host's builders, and sends the messages.
// One Step is a frame of 1/60 s of game time (scaled by Time.timeScale):
//   async loads due complete; Start for new scripts; fixed steps of Time.fixedDeltaTime (FixedUpdate, EngineFixed,
//   Physics.Simulate, WaitForFixedUpdate coroutines); Update; Invoke calls; coroutines; LateUpdate; OnGUI; EngineFrame;
//   WaitForEndOfFrame coroutines; then the destroys due and a scene load asked by SceneManager.
// While a scene builder runs, Awake/OnEnable wait until it returns (as Unity reads a whole scene first), so builders can
// wire fields after AddComponent. Objects made while a prefab builder runs form an asset: no messages, not in the scene.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Keeps scene objects, scripts and hooked components in static lists, with a flag that marks
    /// them stale after destroys or prefab builds so that Compact drops destroyed and asset entries
    /// at the start and end of each Step and on a scene load. A script's enabled state is brought
    /// in line lazily: Reconcile does it at the start of a frame, and Live does it whenever a
    /// message is about to be sent, both falling through to UpdateState. UpdateState does nothing
    /// while the defer counter is raised, so LoadScene can send every message at once through
    /// RefreshAll. The Update-style loops read the list count before they iterate, so scripts added
    /// during a pass wait for the next one, while Start batches repeat until none are queued.
    /// Destroy, Invoke and async requests are stored with the game time or frame they fall due and
    /// are handled inside Step by EndOfFrame, RunInvokes and CompleteAsync; Step throws if it is
    /// called while it is already running, and Reset empties all of this state for the next test.
    /// </summary>
    public static class EngineLoop
    {
        public const float FrameTime = 1f / 60f;

        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Component> s_Hooked = new List<Component>();  // scene components overriding EngineFrame/EngineFixed
        static readonly List<MonoBehaviour> s_PendingStart = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, double>> s_Destroys = new List<KeyValuePair<Object, double>>();
        static readonly List<Invocation> s_Invokes = new List<Invocation>();
        static readonly List<KeyValuePair<AsyncOperation, int>> s_Async = new List<KeyValuePair<AsyncOperation, int>>();

        static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Func<GameObject>> s_Prefabs = new Dictionary<string, Func<GameObject>>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, GameObject> s_PrefabCache = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
        internal static readonly Dictionary<string, Object> s_Placeholders = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        static readonly Dictionary<Type, bool[]> s_Hooks = new Dictionary<Type, bool[]>();

        static int s_Defer, s_PrefabBuild;
        static bool s_InStep, s_Compact;
        static string s_PendingScene;
        static AsyncOperation s_PendingSceneOp;
        static int s_PendingSceneFrame;

        /// <summary>Exceptions thrown by the game's messages, coroutines and callbacks (reported, not thrown, as Unity
        /// logs them). Tests may check that it stays empty.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>The last 1000 Debug messages, "Log: ...", "Warning: ...", "Error: ...", "Exception: ...".</summary>
        public static readonly List<string> Log = new List<string>();

        /// <summary>The name of the scene loaded last ("" before any).</summary>
        public static string CurrentScene { get; private set; } = "";

        // ---- registration by the host ----

        public static void RegisterScene(string name, Action build)
        {
            s_Scenes[name] = build;
        }

        /// <summary>A prefab Resources.Load finds under resourcePath; built on first use, as an asset.</summary>
        public static void RegisterPrefab(string resourcePath, Func<GameObject> build)
        {
            s_Prefabs[resourcePath] = build;
            s_PrefabCache.Remove(resourcePath);
        }

        internal static bool HasScene(string name) { return s_Scenes.ContainsKey(name); }

        internal static List<string> RegisteredPaths()
        {
            return new List<string>(s_Prefabs.Keys);
        }

        // ---- the loop ----

        /// <summary>Loads a scene now: destroys the scene objects DontDestroyOnLoad did not keep, then runs its builder.</summary>
        public static void LoadScene(string name)
        {
            Action build;
            if (!s_Scenes.TryGetValue(name, out build)) throw new ArgumentException("No scene builder registered for '" + name + "'");
            foreach (GameObject go in s_Objects.ToArray())
                if (!go.m_Destroyed && !go.m_KeepOnLoad && (object)go.m_Transform.parent == null) DestroyNow(go);
            Compact();
            CurrentScene = name;
            Time.s_LevelLoad = Time.s_Time;
            s_Defer++;
            try { build(); }
            finally { s_Defer--; }
            if (s_Defer == 0) RefreshAll();
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames; i++) Step();
        }

        public static void Step()
        {
            if (s_InStep) throw new InvalidOperationException("EngineLoop.Step is not re-entrant");
            s_InStep = true;
            try
            {
                Time.BeginFrame(FrameTime);
                Input.BeginFrame();
                Compact();
                foreach (MonoBehaviour mb in s_Behaviours.ToArray()) Reconcile(mb);
                CompleteAsync();
                RunStarts();

                float fdt = Time.fixedDeltaTime;
                while (Time.BeginFixed())
                {
                    RunStarts();
                    int n = s_Behaviours.Count;
                    for (int i = 0; i < n; i++)
                    {
                        MonoBehaviour mb = s_Behaviours[i];
                        if (mb.m_FixedUpdate != null && Live(mb)) EngineMessages.Run(mb.m_FixedUpdate);
                    }
                    Hooks(false, fdt);
                    try { Physics.Simulate(fdt); }
                    catch (Exception e) { ReportException(e); }
                    Coroutine.Resume(Coroutine.Phase.Fixed);
                    Time.EndFixed();
                }

                RunStarts();
                int count = s_Behaviours.Count;
                for (int i = 0; i < count; i++)
                {
                    MonoBehaviour mb = s_Behaviours[i];
                    if (mb.m_Update != null && Live(mb)) EngineMessages.Run(mb.m_Update);
                }
                RunInvokes();
                Coroutine.Resume(Coroutine.Phase.Update);
                count = s_Behaviours.Count;
                for (int i = 0; i < count; i++)
                {
                    MonoBehaviour mb = s_Behaviours[i];
                    if (mb.m_LateUpdate != null && Live(mb)) EngineMessages.Run(mb.m_LateUpdate);
                }
                count = s_Behaviours.Count;
                for (int i = 0; i < count; i++)
                {
                    MonoBehaviour mb = s_Behaviours[i];
                    if (mb.m_Messages.OnGUI != null && Live(mb)) EngineMessages.Call(mb, mb.m_Messages.OnGUI, null);
                }
                Hooks(true, Time.deltaTime);
                Coroutine.Resume(Coroutine.Phase.EndOfFrame);
                EndOfFrame();
                Input.EndFrame();
            }
            finally { s_InStep = false; Time.EndFixed(); }
        }

        /// <summary>Clears everything for a new test: scene objects (sent OnDisable/OnDestroy), registrations, prefabs,
        /// time, input, logs. PlayerPrefs are kept (see PlayerPrefs.DeleteAll).</summary>
        public static void Reset()
        {
            s_Defer = 0;
            s_PrefabBuild = 0;
            // an OnDestroy may make a new object (e.g. a service found again after its root went): destroy those too
            for (int pass = 0; pass < 10; pass++)
            {
                GameObject[] roots = s_Objects.Where(go => !go.m_Destroyed && !go.m_IsAsset && (object)go.m_Transform.parent == null).ToArray();
                if (roots.Length == 0) break;
                foreach (GameObject go in roots) DestroyNow(go);
            }
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_Hooked.Clear();
            s_PendingStart.Clear();
            s_Destroys.Clear();
            s_Invokes.Clear();
            s_Async.Clear();
            Coroutine.Clear();
            s_Scenes.Clear();
            s_Prefabs.Clear();
            s_PrefabCache.Clear();
            s_Placeholders.Clear();
            s_PendingScene = null;
            s_PendingSceneOp = null;
            CurrentScene = "";
            Time.Reset();
            Input.Reset();
            Exceptions.Clear();
            Log.Clear();
        }

        // ---- lookups for the host and the stand-ins ----

        /// <summary>The live scene objects (DontDestroyOnLoad ones included, prefab assets not), active or not.</summary>
        public static IEnumerable<GameObject> AllGameObjects
        {
            get
            {
                for (int i = 0; i < s_Objects.Count; i++)
                {
                    GameObject go = s_Objects[i];
                    if (!go.m_Destroyed && !go.m_IsAsset) yield return go;
                }
            }
        }

        /// <summary>A scene object by "Root/Child/Leaf" path (or a bare name), inactive ones included.</summary>
        public static GameObject FindPath(string path)
        {
            return FindByPath("/" + path.TrimStart('/'), true) ?? FindByPath(path, true);
        }

        internal static GameObject FindByPath(string path, bool includeInactive)
        {
            string[] parts = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return null;
            bool anchored = path.StartsWith("/");
            foreach (GameObject go in AllGameObjects)
            {
                if (go.m_Name != parts[parts.Length - 1] || (!includeInactive && !go.activeInHierarchy)) continue;
                Transform t = go.m_Transform;
                int i = parts.Length - 2;
                for (; i >= 0; i--)
                {
                    t = t.parent;
                    if ((object)t == null || t.m_GameObject.m_Name != parts[i]) break;
                }
                if (i < 0 && (!anchored || (object)t.parent == null)) return go;
            }
            return null;
        }

        // Components (or GameObjects) of a type in the scene; assets too for Resources.FindObjectsOfTypeAll.
        internal static IEnumerable<Object> FindAll(Type type, bool includeInactive, bool includeAssets)
        {
            List<GameObject> gos = new List<GameObject>();
            foreach (GameObject go in AllGameObjects)
                if (includeInactive || go.activeInHierarchy) gos.Add(go);
            if (includeAssets)
                foreach (GameObject prefab in s_PrefabCache.Values)
                    if (prefab != null) gos.AddRange(Subtree(prefab));
            foreach (GameObject go in gos)
            {
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.m_Components.ToArray())
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static Object[] ToTypedArray(Type type, IEnumerable<Object> items)
        {
            List<Object> list = items.ToList();
            Object[] a = (Object[])Array.CreateInstance(type, list.Count);
            for (int i = 0; i < a.Length; i++) a[i] = list[i];
            return a;
        }

        internal static List<GameObject> Subtree(GameObject root)
        {
            List<GameObject> list = new List<GameObject>();
            Stack<GameObject> stack = new Stack<GameObject>();
            stack.Push(root);
            while (stack.Count > 0)
            {
                GameObject go = stack.Pop();
                list.Add(go);
                Transform t = go.m_Transform;
                for (int i = t.childCount - 1; i >= 0; i--) stack.Push(t.GetChild(i).m_GameObject);
            }
            return list;
        }

        // ---- prefabs ----

        internal static GameObject GetPrefab(string path)
        {
            GameObject go;
            if (s_PrefabCache.TryGetValue(path, out go) && go != null) return go;
            Func<GameObject> build;
            if (!s_Prefabs.TryGetValue(path, out build)) return null;
            s_PrefabBuild++;
            try { go = build(); }
            finally { s_PrefabBuild--; }
            if (go == null) return null;
            foreach (GameObject g in Subtree(go))
            {
                if (!g.m_IsAsset) { g.m_IsAsset = true; s_Compact = true; }
            }
            s_PrefabCache[path] = go;
            return go;
        }

        // ---- objects and components ----

        internal static void Register(GameObject go)
        {
            if (s_PrefabBuild > 0) go.m_IsAsset = true;
            else s_Objects.Add(go);
        }

        /// <summary>Makes a component on go without messages (AddComponent then sends them).</summary>
        internal static Component Attach(GameObject go, Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.m_GameObject = go;
            EngineClone.SerializedDefaults(c);
            bool[] hooks = HooksOf(type);
            if ((hooks[0] || hooks[1]) && !go.m_IsAsset) s_Hooked.Add(c);
            if (c is Transform tr)
            {
                if ((object)go.m_Transform == null) { go.m_Transform = tr; go.m_Components.Insert(0, tr); }
                else ReplaceTransform(go, tr);
                return c;
            }
            go.m_Components.Add(c);
            if (c is MonoBehaviour mb && !go.m_IsAsset)
            {
                EngineMessages.Set m = EngineMessages.For(type);
                mb.m_Messages = m;
                mb.m_Update = EngineMessages.Bind(mb, m.Update);
                mb.m_LateUpdate = EngineMessages.Bind(mb, m.LateUpdate);
                mb.m_FixedUpdate = EngineMessages.Bind(mb, m.FixedUpdate);
                mb.m_Registered = true;
                s_Behaviours.Add(mb);
            }
            return c;
        }

        // AddComponent<RectTransform>() on an object with a plain Transform: the new one takes its place in the hierarchy.
        static void ReplaceTransform(GameObject go, Transform tr)
        {
            Transform old = go.m_Transform;
            Transform parent = old.parent;
            int index = old.GetSiblingIndex();
            List<Transform> children = new List<Transform>();
            for (int i = 0; i < old.childCount; i++) children.Add(old.GetChild(i));
            tr.localPosition = old.localPosition;
            tr.localRotation = old.localRotation;
            tr.localScale = old.localScale;
            old.SetParent(null, false);
            go.m_Transform = tr;
            go.m_Components[go.m_Components.IndexOf(old)] = tr;
            old.m_Destroyed = true;
            tr.SetParent(parent, false);
            tr.SetSiblingIndex(index);
            foreach (Transform c in children) c.SetParent(tr, false);
        }

        static bool Live(MonoBehaviour mb)
        {
            if (mb.m_Destroyed || !mb.m_Started || !mb.m_EnabledState) return false;
            if (mb.m_Enabled && mb.m_GameObject.activeInHierarchy) return true;
            Reconcile(mb);
            return false;
        }

        static void Reconcile(MonoBehaviour mb)
        {
            if (mb.m_Destroyed) return;
            bool active = mb.m_GameObject.activeInHierarchy;
            if (mb.m_EnabledState != (active && mb.m_Enabled) || (active && !mb.m_Awoken)) UpdateState(mb);
        }

        /// <summary>Brings a script's messages in line with its state: Awake once its object is active, OnEnable or
        /// OnDisable as active-and-enabled changes, Start queued; coroutines stop while its object is inactive.</summary>
        internal static void UpdateState(MonoBehaviour mb)
        {
            GameObject go = mb.m_GameObject;
            if (mb.m_Destroyed || go.m_IsAsset || s_Defer > 0 || !mb.m_Registered) return;
            bool active = go.activeInHierarchy;
            if (active && !mb.m_Awoken)
            {
                mb.m_Awoken = true;
                EngineMessages.Call(mb, mb.m_Messages.Awake, null);
                if (mb.m_Destroyed) return;
                active = go.activeInHierarchy;
            }
            bool want = active && mb.m_Enabled;
            if (want && !mb.m_EnabledState)
            {
                mb.m_EnabledState = true;
                if (!mb.m_Started) s_PendingStart.Add(mb);
                EngineMessages.Call(mb, mb.m_Messages.OnEnable, null);
            }
            else if (!want && mb.m_EnabledState)
            {
                mb.m_EnabledState = false;
                EngineMessages.Call(mb, mb.m_Messages.OnDisable, null);
            }
            if (!go.activeInHierarchy) Coroutine.StopAll(mb);
        }

        /// <summary>UpdateState for every script under go (go first, then its children in order).</summary>
        internal static void Refresh(GameObject go)
        {
            if (go.m_IsAsset || s_Defer > 0) return;
            foreach (GameObject g in Subtree(go))
            {
                if (g.m_Destroyed) continue;
                foreach (Component c in g.m_Components.ToArray())
                    if (c is MonoBehaviour mb) UpdateState(mb);
            }
        }

        static void RefreshAll()
        {
            foreach (GameObject go in s_Objects.ToArray())
                if (!go.m_Destroyed && (object)go.m_Transform.parent == null) Refresh(go);
        }

        static void RunStarts()
        {
            while (s_PendingStart.Count > 0)
            {
                MonoBehaviour[] batch = s_PendingStart.ToArray();
                s_PendingStart.Clear();
                foreach (MonoBehaviour mb in batch)
                {
                    if (mb.m_Started || mb.m_Destroyed || !mb.m_EnabledState) continue;
                    mb.m_Started = true;
                    object r = EngineMessages.Call(mb, mb.m_Messages.Start, null);
                    if (r is System.Collections.IEnumerator routine && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) Coroutine.Start(mb, routine);
                }
            }
        }

        // EngineFrame / EngineFixed on every component of an active object, for the types that override them.
        static void Hooks(bool frame, float dt)
        {
            int n = s_Hooked.Count;
            for (int i = 0; i < n; i++)
            {
                Component c = s_Hooked[i];
                bool[] h = HooksOf(c.GetType());
                if (!(frame ? h[0] : h[1]) || c.m_Destroyed || !c.m_GameObject.activeInHierarchy) continue;
                try { if (frame) c.EngineFrame(dt); else c.EngineFixed(dt); }
                catch (Exception e) { ReportException(e); }
            }
        }

        static bool[] HooksOf(Type t)
        {
            bool[] h;
            if (s_Hooks.TryGetValue(t, out h)) return h;
            const BindingFlags f = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
            h = new[] { t.GetMethod("EngineFrame", f).DeclaringType != typeof(Component), t.GetMethod("EngineFixed", f).DeclaringType != typeof(Component) };
            s_Hooks[t] = h;
            return h;
        }

        // ---- destroy ----

        internal static void QueueDestroy(Object obj, float t)
        {
            s_Destroys.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + Math.Max(0f, t)));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed || obj.m_Dying) return;
            GameObject go = obj as GameObject;
            if ((object)go != null)
            {
                if (go.m_IsAsset && s_PrefabBuild == 0) { Debug.LogError("Destroying assets is not permitted to avoid data loss."); return; }
                List<GameObject> all = Subtree(go);
                foreach (GameObject g in all)
                {
                    g.m_Dying = true;
                    foreach (Component c in g.m_Components) c.m_Dying = true;
                }
                foreach (GameObject g in all)
                    foreach (Component c in g.m_Components.ToArray())
                        if (c is MonoBehaviour mb && mb.m_EnabledState) { mb.m_EnabledState = false; EngineMessages.Call(mb, mb.m_Messages.OnDisable, null); }
                foreach (GameObject g in all)
                    foreach (Component c in g.m_Components.ToArray())
                        if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed) EngineMessages.Call(mb, mb.m_Messages.OnDestroy, null);
                if ((object)go.m_Transform.parent != null) go.m_Transform.SetParent(null, false);
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.m_Components) KillComponent(c);
                    g.m_Destroyed = true;
                }
                s_Compact = true;
                return;
            }
            Component comp = obj as Component;
            if ((object)comp != null)
            {
                if (comp is Transform)
                {
                    Debug.LogError("Can't destroy Transform component of '" + comp.m_GameObject.m_Name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
                    return;
                }
                comp.m_Dying = true;
                if (comp is MonoBehaviour mb)
                {
                    if (mb.m_EnabledState) { mb.m_EnabledState = false; EngineMessages.Call(mb, mb.m_Messages.OnDisable, null); }
                    if (mb.m_Awoken) EngineMessages.Call(mb, mb.m_Messages.OnDestroy, null);
                }
                comp.m_GameObject.m_Components.Remove(comp);
                KillComponent(comp);
                s_Compact = true;
                return;
            }
            obj.m_Destroyed = true;
        }

        static void KillComponent(Component c)
        {
            c.m_Destroyed = true;
            if (c is MonoBehaviour mb)
            {
                Coroutine.StopAll(mb);
                CancelInvoke(mb, null);
            }
        }

        static void Compact()
        {
            if (!s_Compact) return;
            s_Compact = false;
            s_Objects.RemoveAll(g => g.m_Destroyed || g.m_IsAsset);
            s_Behaviours.RemoveAll(b => b.m_Destroyed || b.m_GameObject.m_IsAsset);
            s_Hooked.RemoveAll(c => c.m_Destroyed || c.m_GameObject.m_IsAsset);
        }

        static void EndOfFrame()
        {
            for (int pass = 0; pass < 1000 && s_Destroys.Count > 0; pass++)
            {
                List<Object> due = new List<Object>();
                for (int i = s_Destroys.Count - 1; i >= 0; i--)
                    if (s_Destroys[i].Value <= Time.s_Time + 1e-6) { due.Add(s_Destroys[i].Key); s_Destroys.RemoveAt(i); }
                if (due.Count == 0) break;
                for (int i = due.Count - 1; i >= 0; i--) DestroyNow(due[i]);
            }
            if (s_PendingScene != null && Time.s_Frame >= s_PendingSceneFrame && (s_PendingSceneOp == null || s_PendingSceneOp.allowSceneActivation))
            {
                string name = s_PendingScene;
                AsyncOperation op = s_PendingSceneOp;
                s_PendingScene = null;
                s_PendingSceneOp = null;
                LoadScene(name);
                if (op != null) op.EngineComplete();
            }
            else if (s_PendingSceneOp != null) s_PendingSceneOp.m_Progress = 0.9f;
            Compact();
        }

        // ---- scenes asked by the game (SceneManager) ----

        internal static void RequestScene(string name, AsyncOperation op)
        {
            s_PendingScene = name;
            s_PendingSceneOp = op;
            s_PendingSceneFrame = op == null ? Time.s_Frame : Time.s_Frame + 1;
        }

        // ---- async operations ----

        /// <summary>Completes op at the start of the next frame.</summary>
        internal static void QueueAsync(AsyncOperation op)
        {
            s_Async.Add(new KeyValuePair<AsyncOperation, int>(op, Time.s_Frame + 1));
        }

        static void CompleteAsync()
        {
            List<AsyncOperation> due = new List<AsyncOperation>();
            for (int i = 0; i < s_Async.Count; i++)
                if (s_Async[i].Value <= Time.s_Frame) { due.Add(s_Async[i].Key); s_Async.RemoveAt(i); i--; }
            foreach (AsyncOperation op in due) op.EngineComplete();
        }

        // ---- Invoke ----

        sealed class Invocation
        {
            public MonoBehaviour Target;
            public string Method;
            public double Due;
            public float Repeat;
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
        {
            s_Invokes.Add(new Invocation { Target = mb, Method = method, Due = Time.s_Time + time, Repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour mb, string method)
        {
            s_Invokes.RemoveAll(i => (object)i.Target == mb && (method == null || i.Method == method));
        }

        internal static bool IsInvoking(MonoBehaviour mb, string method)
        {
            return s_Invokes.Any(i => (object)i.Target == mb && i.Method == method);
        }

        static void RunInvokes()
        {
            foreach (Invocation inv in s_Invokes.ToArray())
            {
                if (inv.Due > Time.s_Time + 1e-6 || !s_Invokes.Contains(inv)) continue;
                if (inv.Repeat > 0f) inv.Due += inv.Repeat;
                else s_Invokes.Remove(inv);
                if (inv.Target.m_Destroyed) { s_Invokes.Remove(inv); continue; }
                MethodInfo mi = EngineMessages.Find(inv.Target.GetType(), inv.Method, null);
                if (mi == null) Debug.LogError("Trying to Invoke method: " + inv.Target.GetType().Name + "." + inv.Method + " couldn't be called.");
                else EngineMessages.Call(inv.Target, mi, mi.GetParameters().Length == 0 ? null : new object[] { null });
            }
        }

        // ---- reports ----

        internal static void ReportException(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        internal static void AddLog(string line)
        {
            if (Log.Count >= 1000) Log.RemoveAt(0);
            Log.Add(line);
        }
    }
}
