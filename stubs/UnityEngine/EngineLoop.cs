// Stand-in for the Unity engine: the frame loop (lifecycle messages, coroutines, Invoke, destroys, level loads) and the test hooks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>Set by Application.Quit: RunFor and RunUntil stop.</summary>
        public static bool quit;

        /// <summary>Raised after a level load with the level's name; the stand-in has no scene content of its own.</summary>
        public static event Action<string> levelLoaded;

        private static readonly List<GameObject> s_objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
        private static readonly List<KeyValuePair<Object, float>> s_destroys = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<string, GameObject> s_prefabs = new Dictionary<string, GameObject>();
        private static readonly Dictionary<string, MethodInfo[]> s_methods = new Dictionary<string, MethodInfo[]>();

        internal static int s_suspendLifecycle;
        private static int s_tick;
        private static bool s_inStep, s_quitPending;
        private static string s_pendingLevel;
        private static AsyncOperation s_pendingLevelOp;
        internal static readonly int s_mainThread = Thread.CurrentThread.ManagedThreadId;

        private class InvokeEntry
        {
            public MonoBehaviour target;
            public string method;
            public float time, repeat;
        }

        // ---- test hooks ----

        /// <summary>Hands a prefab to the engine under a name: AssetBundle.CreateFromFile(".../objects/&lt;name&gt;.dat")
        /// and Resources.Load(name) give it (as the bundle's mainAsset). The object leaves the running scene:
        /// no messages reach it; Instantiate makes live copies.</summary>
        public static void RegisterPrefab(string name, GameObject prefab)
        {
            prefab.transform.root.gameObject.m_asset = true;
            RefreshTree(prefab.transform.root.gameObject);
            s_prefabs[name] = prefab;
        }

        /// <summary>A new empty prefab root registered under the name; components added to it (and to children
        /// parented under it before their components are added) get no Awake until they are instantiated.</summary>
        public static GameObject CreatePrefab(string name)
        {
            GameObject go = new GameObject(name);
            go.m_asset = true;
            s_prefabs[name] = go;
            return go;
        }

        internal static GameObject FindPrefab(string name)
        {
            GameObject go;
            return s_prefabs.TryGetValue(name, out go) && go != null ? go : null;
        }

        /// <summary>Presses a key for the next frame: Input.GetKeyDown/GetKey are true in it, GetKeyUp in the one after.</summary>
        public static void PressKey(KeyCode key) { Input.s_next.Add(key); }

        /// <summary>Sends OnApplicationPause(paused) to every behaviour, as the device does on home/lock.</summary>
        public static void Pause(bool paused) { Broadcast("OnApplicationPause", paused); }

        /// <summary>Destroys every object and clears the engine's registries and statics, so a test starts clean.</summary>
        public static void Reset()
        {
            Application.Reset();
            foreach (GameObject go in s_objects.ToArray())
                if (!go.m_destroyed && go.transform.m_parent == null) DestroyNow(go);
            s_objects.Clear();
            s_behaviours.Clear();
            s_coroutines.Clear();
            s_invokes.Clear();
            s_destroys.Clear();
            s_prefabs.Clear();
            s_suspendLifecycle = 0;
            s_inStep = false;
            quit = false;
            s_quitPending = false;
            s_pendingLevel = null;
            s_pendingLevelOp = null;
            levelLoaded = null;
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Reset();
            Screen.SetResolution(1280, 720, true);
            Debug.developerConsoleVisible = false;
            me.dorvavik.NetworkStateCheck.Reset();
            me.dorvavik.LocationHelper.Reset();
        }

        // ---- the loop ----

        /// <summary>One frame: time, Start, Update, coroutines, Invoke, LateUpdate, OnGUI, end of frame, destroys, level load.</summary>
        public static void Step()
        {
            s_inStep = true;
            try
            {
                Time.BeginFrame();
                Input.BeginFrame();

                foreach (MonoBehaviour mb in s_behaviours.ToArray())
                {
                    if (mb.m_destroyed || !mb.m_onEnabled || mb.m_started) continue;
                    mb.m_started = true;
                    Message(mb, "Start", null, false);
                }

                // The loop has no FixedUpdate step, unlike Unity, which calls FixedUpdate on a
                // fixed timestep before Update.
                Broadcast("Update", null, true);
                RunCoroutines(false);
                RunInvokes();
                Broadcast("LateUpdate", null, true);
                // OnGUI is sent once per frame, unlike Unity, which calls it at least twice
                // (layout and repaint) and again for each input event.
                Broadcast("OnGUI", null, true);

                s_tick++;
                RunCoroutines(true);

                RunDestroys();
                if (s_pendingLevel != null) DoLoadLevel();
                if (s_quitPending) SendQuit();
            }
            finally
            {
                s_inStep = false;
            }
        }

        /// <summary>Steps frames (about 60 a second) until the time has passed or the game quits.</summary>
        public static void RunFor(double seconds)
        {
            double end = Time.realtimeSinceStartup + seconds;
            while (!quit && Time.realtimeSinceStartup < end) StepPaced();
        }

        /// <summary>Steps frames until done() holds, the game quits or the timeout passes; returns done().</summary>
        public static bool RunUntil(Func<bool> done, double timeoutSeconds)
        {
            double end = Time.realtimeSinceStartup + timeoutSeconds;
            while (!done())
            {
                if (quit || Time.realtimeSinceStartup >= end) return done();
                StepPaced();
            }
            return true;
        }

        private static void StepPaced()
        {
            double start = Time.realtimeSinceStartup;
            Step();
            int ms = (int)((1.0 / 60.0 - (Time.realtimeSinceStartup - start)) * 1000.0);
            Thread.Sleep(Math.Max(1, ms));
        }

        // ---- object registry and lifecycle ----

        internal static void AddGameObject(GameObject go) { s_objects.Add(go); }
        internal static void AddBehaviour(MonoBehaviour mb) { s_behaviours.Add(mb); }

        // Live objects of the running scene (not prefabs), in creation order.
        internal static List<GameObject> SceneObjects()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in s_objects)
                if (!go.m_destroyed && !go.isAsset) list.Add(go);
            return list;
        }

        internal static void RefreshComponent(Component c)
        {
            if (c is MonoBehaviour) Refresh((MonoBehaviour)c);
        }

        // Brings every behaviour under go in line with its active/enabled state: Awake, OnEnable, OnDisable.
        internal static void RefreshTree(GameObject go)
        {
            if (s_suspendLifecycle > 0 || go.m_destroyed) return;
            foreach (Component c in go.m_components.ToArray())
                if (c is MonoBehaviour) Refresh((MonoBehaviour)c);
            foreach (Transform child in go.transform.m_children.ToArray())
                RefreshTree(child.gameObject);
        }

        private static void Refresh(MonoBehaviour mb)
        {
            if (s_suspendLifecycle > 0 || mb.m_destroyed) return;
            GameObject go = mb.gameObject;
            bool active = go.activeInHierarchy && !go.isAsset;
            if (active && !mb.m_awoken)
            {
                mb.m_awoken = true;
                Message(mb, "Awake", null, false);
                if (mb.m_destroyed) return;
                active = go.activeInHierarchy && !go.isAsset;
            }
            bool want = active && mb.m_enabled && mb.m_awoken;
            if (want && !mb.m_onEnabled)
            {
                mb.m_onEnabled = true;
                Message(mb, "OnEnable", null, false);
            }
            else if (!want && mb.m_onEnabled)
            {
                mb.m_onEnabled = false;
                Message(mb, "OnDisable", null, false);
            }
            if (!active) StopCoroutines(mb, null, null, null);
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            s_destroys.Add(new KeyValuePair<Object, float>(obj, t > 0f ? Time.time + t : float.MinValue));
        }

        private static void RunDestroys()
        {
            List<KeyValuePair<Object, float>> due = new List<KeyValuePair<Object, float>>();
            for (int i = 0; i < s_destroys.Count; i++)
            {
                if (s_destroys[i].Value <= Time.time) { due.Add(s_destroys[i]); s_destroys.RemoveAt(i--); }
            }
            foreach (KeyValuePair<Object, float> d in due)
                if (!d.Key.m_destroyed) DestroyNow(d.Key);
        }

        internal static void DestroyNow(Object obj)
        {
            GameObject go = obj as GameObject;
            if (!ReferenceEquals(go, null))
            {
                List<GameObject> tree = new List<GameObject>();
                CollectTree(go, tree);
                foreach (GameObject g in tree)
                    foreach (Component c in g.m_components.ToArray())
                        if (c is MonoBehaviour) SendDestroyMessages((MonoBehaviour)c);
                go.transform.SetParentRaw(null);
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.m_components) Forget(c);
                    g.OnEngineDestroy();
                    s_objects.Remove(g);
                }
                return;
            }
            Component comp = obj as Component;
            if (!ReferenceEquals(comp, null))
            {
                if (comp is Transform)
                {
                    Debug.LogError("Destroying the transform component is not permitted; destroy the game object instead.");
                    return;
                }
                if (comp is MonoBehaviour) SendDestroyMessages((MonoBehaviour)comp);
                comp.gameObject.m_components.Remove(comp);
                Forget(comp);
                return;
            }
            obj.OnEngineDestroy();
        }

        private static void CollectTree(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.transform.m_children.ToArray()) CollectTree(child.gameObject, tree);
        }

        private static void SendDestroyMessages(MonoBehaviour mb)
        {
            if (mb.m_destroyed) return;
            if (mb.m_onEnabled)
            {
                mb.m_onEnabled = false;
                Message(mb, "OnDisable", null, false);
            }
            if (mb.m_awoken) Message(mb, "OnDestroy", null, false);
        }

        private static void Forget(Component c)
        {
            c.OnEngineDestroy();
            MonoBehaviour mb = c as MonoBehaviour;
            if (ReferenceEquals(mb, null)) return;
            s_behaviours.Remove(mb);
            StopCoroutines(mb, null, null, null);
            CancelInvoke(mb, null);
        }

        // ---- messages by name (any access level) ----

        private static MethodInfo[] Methods(Type type, string name)
        {
            string key = type.AssemblyQualifiedName + ":" + name;
            MethodInfo[] found;
            if (s_methods.TryGetValue(key, out found)) return found;
            List<MethodInfo> list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition) list.Add(m);
            found = list.ToArray();
            s_methods[key] = found;
            return found;
        }

        // The method to call for a message: one taking the value when one is given (or any one-parameter method
        // when a null value is given), else one without parameters.
        private static MethodInfo Pick(MonoBehaviour mb, string name, object value, bool hasValue)
        {
            MethodInfo none = null;
            foreach (MethodInfo m in Methods(mb.GetType(), name))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0) { if (none == null) none = m; }
                else if (hasValue && ps.Length == 1 &&
                         (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))
                    return m;
            }
            return none;
        }

        /// <summary>Calls the behaviour's method by name; an exception is logged. Returns whether it had one.
        /// A method returning IEnumerator runs as a coroutine.</summary>
        internal static bool Message(MonoBehaviour mb, string name, object value, bool hasValue)
        {
            MethodInfo m = Pick(mb, name, value, hasValue);
            if (m == null) return false;
            try
            {
                object r = m.Invoke(mb, m.GetParameters().Length == 1 ? new object[] { value } : null);
                IEnumerator routine = r as IEnumerator;
                if (routine != null && !mb.m_destroyed) StartCoroutine(mb, routine, name);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            return true;
        }

        private static void Broadcast(string name, object value) { Broadcast(name, value, false); }

        private static void Broadcast(string name, object value, bool startedOnly)
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (mb.m_destroyed || !mb.m_onEnabled || (startedOnly && !mb.m_started)) continue;
                Message(mb, name, value, value != null);
            }
        }

        // ---- coroutines ----

        internal static IEnumerator CallCoroutineMethod(MonoBehaviour mb, string name, object value)
        {
            MethodInfo m = Pick(mb, name, value, value != null);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) return null;
            try
            {
                return (IEnumerator)m.Invoke(mb, m.GetParameters().Length == 1 ? new object[] { value } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!mb.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine();
            co.m_owner = mb;
            co.m_methodName = methodName;
            co.m_routine = routine;
            co.m_stack.Push(routine);
            s_coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour mb, string methodName, IEnumerator routine, Coroutine coroutine)
        {
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (co.m_owner != (object)mb) continue;
                if (methodName != null && co.m_methodName != methodName) continue;
                if (routine != null && co.m_routine != routine) continue;
                if (coroutine != null && co != coroutine) continue;
                co.m_done = true;
                s_coroutines.Remove(co);
            }
        }

        private static bool Ready(Coroutine co, bool endOfFrame)
        {
            object w = co.m_wait;
            if (w is WaitForEndOfFrame) return endOfFrame && co.m_waitTick < s_tick;
            if (endOfFrame || Time.frameCount <= co.m_waitFrame) return false;
            if (w is WaitForSeconds) return Time.time >= co.m_resumeAt;
            if (w is WWW) return ((WWW)w).isDone;
            if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
            if (w is Coroutine) return ((Coroutine)w).m_done;
            return true;
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (co.m_done) continue;
                if (co.m_owner.m_destroyed) { co.m_done = true; s_coroutines.Remove(co); continue; }
                if (Ready(co, endOfFrame)) Advance(co);
            }
        }

        // Runs the coroutine to its next wait.
        private static void Advance(Coroutine co)
        {
            while (!co.m_done)
            {
                IEnumerator top = co.m_stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (co.m_done) return; // stopped from inside
                if (!moved)
                {
                    co.m_stack.Pop();
                    if (co.m_stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator) { co.m_stack.Push((IEnumerator)y); continue; }
                co.m_wait = y;
                co.m_waitFrame = Time.frameCount;
                co.m_waitTick = s_tick;
                if (y is WaitForSeconds) co.m_resumeAt = Time.time + ((WaitForSeconds)y).m_Seconds;
                return;
            }
        }

        private static void Finish(Coroutine co)
        {
            co.m_done = true;
            s_coroutines.Remove(co);
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
        {
            s_invokes.Add(new InvokeEntry { target = mb, method = method, time = Time.time + time, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour mb, string method)
        {
            s_invokes.RemoveAll(e => e.target == (object)mb && (method == null || e.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour mb, string method)
        {
            return s_invokes.Exists(e => e.target == (object)mb && (method == null || e.method == method));
        }

        private static void RunInvokes()
        {
            foreach (InvokeEntry e in s_invokes.ToArray())
            {
                if (!s_invokes.Contains(e) || e.time > Time.time) continue;
                if (e.target.m_destroyed) { s_invokes.Remove(e); continue; }
                if (e.repeat > 0f) e.time += e.repeat; else s_invokes.Remove(e);
                if (!Message(e.target, e.method, null, false))
                    Debug.LogError("Trying to Invoke method: " + e.target.GetType().Name + "." + e.method + " couldn't be called.");
            }
        }

        // ---- levels and quitting ----

        internal static AsyncOperation LoadLevel(string name)
        {
            s_pendingLevel = name;
            s_pendingLevelOp = new AsyncOperation();
            return s_pendingLevelOp;
        }

        internal static bool isLoadingLevel { get { return s_pendingLevel != null; } }

        private static void DoLoadLevel()
        {
            string name = s_pendingLevel;
            AsyncOperation op = s_pendingLevelOp;
            s_pendingLevel = null;
            s_pendingLevelOp = null;
            foreach (GameObject go in s_objects.ToArray())
                if (!go.m_destroyed && go.transform.m_parent == null && !go.m_dontDestroyOnLoad && !go.m_asset)
                    DestroyNow(go);
            Application.s_loadedLevelName = name;
            op.m_done = true;
            // No OnLevelWasLoaded message is sent to behaviours, unlike Unity; subscribers of
            // levelLoaded are the only ones told of the load.
            if (levelLoaded != null) levelLoaded(name);
        }

        internal static void Quit()
        {
            if (quit) return;
            quit = true;
            if (s_inStep) s_quitPending = true;
            else SendQuit();
        }

        private static void SendQuit()
        {
            s_quitPending = false;
            PlayerPrefs.Save();
            // Only OnApplicationQuit is sent: objects are not destroyed, so no OnDisable or
            // OnDestroy follows, unlike Unity, which tears the scene down on quitting.
            Broadcast("OnApplicationQuit", null);
        }
    }
}
