// Stand-in for the Unity engine's player loop: one Step() runs a frame on simulated time; the host (player or tests) drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// The frame loop. Each Step advances simulated time by 1/60 s and runs Start, mouse events, Update,
    /// coroutines, Invoke, LateUpdate, end-of-frame coroutines, destruction and scene loads, in that order
    /// (a scene asked for between frames loads first).
    /// </summary>
    public static class Engine
    {
        /// <summary>
        /// Every frame advances time by this fixed step, whatever the real elapsed time. In Unity,
        /// deltaTime follows the real time each frame takes.
        /// </summary>
        public const float FrameTime = 1f / 60f;

        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> _invokes = new List<InvokeEntry>();
        private static readonly List<KeyValuePair<Object, float>> _destroyQueue = new List<KeyValuePair<Object, float>>();
        private static string _pendingScene;
        private static GameObject _mouseTarget;

        /// <summary>Exceptions thrown by game code inside the loop; each is also logged, as the engine does.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>
        /// What the host puts into a scene when the game loads it, by the name or build index it is loaded by, as a
        /// scene file holds its objects (the player's --screen); other scenes open empty.
        /// </summary>
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();

        /// <summary>Clears the scene, time, input and the loaded resources, and opens an empty scene with its main camera.</summary>
        public static void Reset()
        {
            foreach (GameObject go in _objects.ToArray()) go._destroyed = true;
            foreach (MonoBehaviour mb in _behaviours) mb._destroyed = true;
            _objects.Clear();
            _behaviours.Clear();
            _coroutines.Clear();
            _invokes.Clear();
            _destroyQueue.Clear();
            Exceptions.Clear();
            Scenes.Clear();
            _pendingScene = null;
            _mouseTarget = null;
            Time.Reset();
            Input.Reset();
            Resources.ClearCache();
            PlayerPrefs.Reload();
            Application.Reset();
            SceneLoaded(0);
        }

        /// <summary>
        /// Runs task continuations that game code schedules during a frame at once, on the main thread, so a
        /// server reply reaches the game in a known frame rather than whenever a worker thread gets to it.
        /// </summary>
        private sealed class FrameTaskScheduler : TaskScheduler
        {
            protected override void QueueTask(Task task)
            {
                TryExecuteTask(task);
            }

            protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
            {
                return TryExecuteTask(task);
            }

            protected override IEnumerable<Task> GetScheduledTasks()
            {
                return Enumerable.Empty<Task>();
            }
        }

        private static readonly TaskScheduler _frameScheduler = new FrameTaskScheduler();

        /// <summary>Runs one frame, with the frame's task continuations scheduled on the main thread.</summary>
        public static void Step()
        {
            Execute(RunFrame);
        }

        /// <summary>
        /// Runs host code (the start, a player command, a test's call into the game) as a frame's own code runs:
        /// the task continuations it schedules run at once, on the main thread.
        /// </summary>
        public static void Execute(Action action)
        {
            Task run = new Task(action);
            run.RunSynchronously(_frameScheduler);
            if (run.IsFaulted) ExceptionDispatchInfo.Capture(run.Exception.InnerException).Throw();
        }

        private static void RunFrame()
        {
            Time.Advance(FrameTime);
            if (_pendingScene != null) LoadPendingScene();
            RunStarts();
            RunMouseEvents();
            foreach (MonoBehaviour mb in _behaviours.ToArray())
                if (mb._started && mb.isActiveAndEnabled && !mb._destroyed) Messages.Call(mb, "Update");
            RunCoroutines(false);
            RunInvokes();
            foreach (MonoBehaviour mb in _behaviours.ToArray())
                if (mb._started && mb.isActiveAndEnabled && !mb._destroyed) Messages.Call(mb, "LateUpdate");
            RunCoroutines(true);
            RunDestroys();
            if (_pendingScene != null) LoadPendingScene();
            Input.EndFrame();
        }

        /// <summary>Runs a number of frames.</summary>
        public static void Run(int frames)
        {
            for (int i = 0; i < frames; i++) Step();
        }

        /// <summary>Runs frames until a condition holds; false when it did not within the frame limit.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 6000)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                Step();
            }
            return condition();
        }

        /// <summary>Ends the run as a player leaving the game does: OnApplicationPause(true), then OnApplicationQuit, to every live object.</summary>
        public static void Quit()
        {
            foreach (GameObject go in SceneObjects()) Messages.Send(go, "OnApplicationPause", true, SendMessageOptions.DontRequireReceiver);
            foreach (GameObject go in SceneObjects()) Messages.Send(go, "OnApplicationQuit", null, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>The live objects of the scene, in creation order.</summary>
        public static IEnumerable<GameObject> SceneObjects()
        {
            return _objects.Where(g => !g._destroyed).ToArray();
        }

        /// <summary>The live root objects of the scene, in creation order.</summary>
        public static IEnumerable<GameObject> RootObjects()
        {
            return SceneObjects().Where(g => g.transform.parent == null);
        }

        internal static void Register(GameObject go)
        {
            _objects.Add(go);
        }

        internal static void ReportException(Exception ex)
        {
            if (ex is TargetInvocationException tie && tie.InnerException != null) ex = tie.InnerException;
            Exceptions.Add(ex);
            Debug.LogException(ex);
        }

        // ---- lifecycle ----

        internal static void ComponentAdded(Component c)
        {
            if (c._gameObject._isAsset) return;
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null) return;
            _behaviours.Add(mb);
            if (c._gameObject.activeInHierarchy) Activate(mb);
        }

        private static void Activate(MonoBehaviour mb)
        {
            if (!mb._awoken)
            {
                mb._awoken = true;
                Messages.Call(mb, "Awake");
            }
            if (mb._enabled && !mb._onEnabled && !mb._destroyed && mb._gameObject.activeInHierarchy)
            {
                mb._onEnabled = true;
                Messages.Call(mb, "OnEnable");
            }
        }

        private static void Deactivate(MonoBehaviour mb)
        {
            if (mb._onEnabled)
            {
                mb._onEnabled = false;
                Messages.Call(mb, "OnDisable");
            }
        }

        internal static void ActivationChanged(GameObject go, bool wasActive)
        {
            if (go._isAsset || go.activeInHierarchy == wasActive) return;
            bool nowActive = !wasActive;
            foreach (GameObject g in Subtree(go))
            {
                if (g != go && !g._activeSelf) continue;
                if (!nowActive) StopCoroutines(null, c => c._owner != null && c._owner._gameObject == g);
                foreach (MonoBehaviour mb in g._components.OfType<MonoBehaviour>().ToArray())
                {
                    if (nowActive) Activate(mb);
                    else Deactivate(mb);
                }
            }
        }

        private static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform._children.ToArray())
            {
                if (!child._gameObject._activeSelf) continue;
                foreach (GameObject g in Subtree(child._gameObject)) yield return g;
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || b._gameObject._isAsset || !b._gameObject.activeInHierarchy) return;
            if (b._enabled) Activate(mb);
            else Deactivate(mb);
        }

        /// <summary>Activates a freshly built (instantiated or loaded) tree: Awake and OnEnable for its active scripts.</summary>
        internal static void TreeCreated(GameObject root)
        {
            List<MonoBehaviour> all = new List<MonoBehaviour>();
            foreach (Transform t in AllTransforms(root.transform))
                all.AddRange(t._gameObject._components.OfType<MonoBehaviour>());
            _behaviours.AddRange(all);
            foreach (MonoBehaviour mb in all)
                if (!mb._destroyed && mb._gameObject.activeInHierarchy) Activate(mb);
        }

        internal static IEnumerable<Transform> AllTransforms(Transform t)
        {
            yield return t;
            foreach (Transform child in t._children.ToArray())
                foreach (Transform c in AllTransforms(child)) yield return c;
        }

        private static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (MonoBehaviour mb in _behaviours.ToArray())
                {
                    if (mb._started || mb._destroyed || !mb.isActiveAndEnabled) continue;
                    mb._started = true;
                    any = true;
                    Messages.Call(mb, "Start");
                }
            }
        }

        // ---- destruction ----

        internal static void Destroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null)) return;
            _destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        private static void RunDestroys()
        {
            foreach (var entry in _destroyQueue.ToArray())
                if (entry.Value <= Time.time)
                {
                    _destroyQueue.Remove(entry);
                    DestroyNow(entry.Key);
                }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj._destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                foreach (Transform child in go.transform._children.ToArray()) DestroyNow(child._gameObject);
                // Detached while its transform still compares equal to itself (a destroyed object equals null).
                Transform tr = go.transform;
                if (tr._parent != null) tr._parent._children.Remove(tr);
                foreach (Component c in go._components.ToArray().Reverse()) DestroyComponent(c);
                go._destroyed = true;
                _objects.Remove(go);
                if (_mouseTarget == go) _mouseTarget = null;
                return;
            }
            Component comp = obj as Component;
            if (comp != null)
            {
                // Destroying a Transform here destroys its whole GameObject. Unity refuses, logs
                // an error that the Transform cannot be destroyed, and leaves the object alone.
                if (comp is Transform) DestroyNow(comp._gameObject);
                else
                {
                    DestroyComponent(comp);
                    comp._gameObject._components.Remove(comp);
                }
                return;
            }
            obj._destroyed = true;
        }

        private static void DestroyComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                StopCoroutines(mb, x => true);
                CancelInvokes(mb, null);
                if (mb._onEnabled)
                {
                    mb._onEnabled = false;
                    Messages.Call(mb, "OnDisable");
                }
                if (mb._awoken) Messages.Call(mb, "OnDestroy");
                _behaviours.Remove(mb);
            }
            c._destroyed = true;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName = null)
        {
            if (routine == null) return null;
            if (owner._destroyed || !owner._gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { _owner = owner, _routine = routine, _methodName = methodName };
            _coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine c in _coroutines.ToArray())
                if ((owner == null || ReferenceEquals(c._owner, owner)) && match(c))
                {
                    c._done = true;
                    _coroutines.Remove(c);
                }
        }

        private static void Advance(Coroutine c)
        {
            while (true)
            {
                bool more;
                try
                {
                    more = c._routine.MoveNext();
                }
                catch (Exception ex)
                {
                    ReportException(ex);
                    more = false;
                }
                if (!more || c._done)
                {
                    c._done = true;
                    _coroutines.Remove(c);
                    return;
                }
                object y = c._routine.Current;
                c._yieldFrame = Time.frameCount;
                c._waitFor = y;
                if (y is WaitForSeconds w) c._resumeTime = Time.time + w._seconds;
                else if (y is IEnumerator e)
                {
                    Coroutine nested = StartCoroutine(c._owner, e);
                    c._waitFor = nested;
                    if (nested == null || nested._done) continue;
                }
                else if (y is Coroutine other && other._done) continue;
                return;
            }
        }

        private static bool Ready(Coroutine c, bool endOfFrame)
        {
            object y = c._waitFor;
            if (y is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (y is WaitForSeconds) return Time.time >= c._resumeTime - 0.00001f;
            if (y is Coroutine other) return other._done;
            if (y is AsyncOperation op) return op.isDone;
            if (y is WWW www) return www.isDone;
            return c._yieldFrame < Time.frameCount;
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in _coroutines.ToArray())
            {
                if (c._done) continue;
                if (c._owner._destroyed || !c._owner._gameObject.activeInHierarchy)
                {
                    c._done = true;
                    _coroutines.Remove(c);
                    continue;
                }
                if (Ready(c, endOfFrame)) Advance(c);
            }
        }

        // ---- Invoke ----

        private class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public float time;
            public float repeat;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            _invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.time + time, repeat = repeat });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string method)
        {
            _invokes.RemoveAll(i => ReferenceEquals(i.owner, owner) && (method == null || i.method == method));
        }

        private static void RunInvokes()
        {
            foreach (InvokeEntry entry in _invokes.ToArray())
            {
                if (entry.owner._destroyed)
                {
                    _invokes.Remove(entry);
                    continue;
                }
                if (entry.time > Time.time + 0.00001f || !_invokes.Contains(entry)) continue;
                if (entry.repeat > 0f) entry.time += entry.repeat;
                else _invokes.Remove(entry);
                Messages.Invoke(entry.owner, entry.method, null, false);
            }
        }

        // ---- mouse events on colliders ----

        private static void RunMouseEvents()
        {
            if (Input.GetMouseButtonDown(0))
            {
                // A press on the world, not on a UI object, clears the UI selection, as the input module does.
                if (EventSystems.EventSystem.current != null) EventSystems.EventSystem.current.SetSelectedGameObject(null);
                _mouseTarget = null;
                Camera cam = Camera.main;
                RaycastHit hit;
                if (cam != null && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit))
                {
                    _mouseTarget = hit.collider.gameObject;
                    Messages.Send(_mouseTarget, "OnMouseDown", null, SendMessageOptions.DontRequireReceiver);
                }
            }
            else if (Input.GetMouseButton(0) && _mouseTarget != null)
            {
                Messages.Send(_mouseTarget, "OnMouseDrag", null, SendMessageOptions.DontRequireReceiver);
            }
            if (Input.GetMouseButtonUp(0) && _mouseTarget != null)
            {
                GameObject target = _mouseTarget;
                _mouseTarget = null;
                Messages.Send(target, "OnMouseUp", null, SendMessageOptions.DontRequireReceiver);
                Camera cam = Camera.main;
                RaycastHit hit;
                if (cam != null && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit) && hit.collider.gameObject == target)
                    Messages.Send(target, "OnMouseUpAsButton", null, SendMessageOptions.DontRequireReceiver);
            }
        }

        // ---- scenes ----

        internal static void RequestScene(string name, int index)
        {
            _pendingScene = name ?? index.ToString();
            Application._pendingIndex = index;
        }

        private static void LoadPendingScene()
        {
            // Objects already marked for destruction go before the scene is replaced.
            RunDestroys();
            string name = _pendingScene;
            _pendingScene = null;
            foreach (GameObject root in RootObjects().ToArray())
                if (!root._keepOnLoad) DestroyNow(root);
            SceneLoaded(Application._pendingIndex);
            Action fill;
            if (Scenes.TryGetValue(name, out fill)) fill();
        }

        private static void SceneLoaded(int index)
        {
            Application.loadedLevel = index;
            Time.LevelLoaded();
            GameObject camera = new GameObject("Main Camera");
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(0f, 0f, -10f);
            camera.AddComponent<Camera>();
        }
    }

    /// <summary>
    /// Calls a script's message methods (Awake, Update, SendMessage targets...) by name, of any visibility.
    /// </summary>
    internal static class Messages
    {
        private static readonly Dictionary<string, MethodInfo> _cache = new Dictionary<string, MethodInfo>();

        internal static MethodInfo Find(Type type, string name, int args)
        {
            string key = type.FullName + ":" + name + ":" + args;
            MethodInfo m;
            if (_cache.TryGetValue(key, out m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
            _cache[key] = m;
            return m;
        }

        internal static void Call(Component target, string name)
        {
            MethodInfo m = Find(target.GetType(), name, 0);
            if (m == null) return;
            Run(target, m, new object[0], true);
        }

        private static object Run(Component target, MethodInfo m, object[] args, bool startRoutine)
        {
            try
            {
                object result = m.Invoke(target, args);
                if (startRoutine && result is IEnumerator e && target is MonoBehaviour mb)
                    Engine.StartCoroutine(mb, e, m.Name);
                return result;
            }
            catch (Exception ex)
            {
                Engine.ReportException(ex);
                return null;
            }
        }

        internal static object Invoke(Component target, string name, object value, bool wantResult)
        {
            // When no method with the expected parameter count exists, this falls back to one with
            // the other count. A null value with no zero-parameter method therefore calls a
            // one-parameter method with null. Unity's Invoke only calls methods that take no
            // parameters.
            MethodInfo m = Find(target.GetType(), name, value == null ? 0 : 1) ?? Find(target.GetType(), name, value == null ? 1 : 0);
            if (m == null)
            {
                Debug.LogError("Trying to Invoke method: " + target.GetType().Name + "." + name + " couldn't be called.");
                return null;
            }
            object[] args = m.GetParameters().Length == 0 ? new object[0] : new[] { value };
            return Run(target, m, args, !wantResult);
        }

        internal static void Send(GameObject go, string name, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in go._components.ToArray())
            {
                if (!(c is MonoBehaviour) || c._destroyed) continue;
                MethodInfo m = Find(c.GetType(), name, value == null ? 0 : 1) ?? Find(c.GetType(), name, value == null ? 1 : 0);
                if (m == null) continue;
                received = true;
                object[] args = m.GetParameters().Length == 0 ? new object[0] : new[] { value };
                Run(c, m, args, true);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }
    }
}
