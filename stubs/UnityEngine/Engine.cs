// Stand-in for the engine's host loop (the game engine is the host and is not rebuilt): lifecycle
// messages, frames with fixed steps and plain rigidbody physics, Invoke timers, coroutines, end of
// frame and deferred destroys. The host (the example, the tests) drives it with Start, Step and Reset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Drives the scene from static lists. Activate registers behaviours and sends Awake and
    /// OnEnable. Step runs one frame in a fixed order: Start, then FixedUpdate with physics,
    /// Update, Invoke timers, coroutines, LateUpdate, OnWillRenderObject, end-of-frame coroutines,
    /// and finally the destroys that are due. DestroyNow sends OnDisable and OnDestroy where they
    /// apply and then unregisters the behaviour. Message methods are found by reflection and cached
    /// by type, name and parameter count. Reset clears the scene, timers and coroutines, along with
    /// the shared state of time, input, preferences and the other services.
    /// </summary>
    public static class Engine
    {
        /// <summary>Seconds of game time that one frame lasts.</summary>
        public static float frameTime = 0.02f;
        /// <summary>Set once Application.Quit has run.</summary>
        public static bool quit { get; internal set; }

        internal static int prefabDepth;
        internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static float fixedAccumulator;
        static bool endOfFramePhase;

        class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public float time;
        }

        class PrefabScope : IDisposable
        {
            public void Dispose() { prefabDepth--; }
        }

        /// <summary>Objects made inside this scope are prefabs: outside the scene, without messages, ready to Instantiate.</summary>
        public static IDisposable Prefabs()
        {
            prefabDepth++;
            return new PrefabScope();
        }

        /// <summary>Starts the game: runs the [RuntimeInitializeOnLoadMethod] methods of the game's assembly.</summary>
        public static void Start()
        {
            Assembly game = Assembly.Load("Game");
            foreach (Type type in game.GetTypes())
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (method.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute), false))
                        method.Invoke(null, null);
        }

        public static void Step(int frames)
        {
            for (int i = 0; i < frames; i++) Step();
        }

        /// <summary>One frame.</summary>
        public static void Step()
        {
            Time.BeginFrame(frameTime);
            RunStarts();
            fixedAccumulator += Time.deltaTime;
            while (Time.fixedDeltaTime > 0f && fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                Broadcast("FixedUpdate");
                Simulate(Time.fixedDeltaTime);
                Time.inFixedStep = false;
            }
            RunStarts();
            Broadcast("Update");
            RunInvokes();
            RunCoroutines(false);
            Broadcast("LateUpdate");
            RenderObjects();
            RunCoroutines(true);
            // Destroys that fall due this frame run after rendering and after end-of-frame
            // coroutines. An object destroyed during Update therefore still gets
            // OnWillRenderObject in that frame, whereas Unity finishes such destroys before
            // rendering.
            RunDestroys();
        }

        /// <summary>Ends the run: every object is destroyed with its messages, and time, input and saved preferences start afresh.</summary>
        public static void Reset()
        {
            foreach (GameObject go in sceneObjects.ToArray())
                if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
            sceneObjects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroys.Clear();
            fixedAccumulator = 0f;
            quit = false;
            Time.Reset();
            PlayerPrefs.Unload();
            Input.Reset();
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            AndroidJavaObject.startedActivities.Clear();
            Rewired.ReInput.Reset();
            Billing.Store.paid = false;
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (behaviour.started || behaviour.destroyed || !behaviour.isActiveAndEnabled) continue;
                behaviour.started = true;
                IEnumerator routine = Call(behaviour, "Start", null) as IEnumerator;
                if (routine != null) StartCoroutine(behaviour, routine, null);
            }
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (behaviour.destroyed || !behaviour.isActiveAndEnabled) continue;
                if (message != "FixedUpdate" && !behaviour.started) continue;
                Call(behaviour, message, null);
            }
        }

        internal static void BroadcastAll(string message, object value)
        {
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
                if (!behaviour.destroyed && behaviour.isActiveAndEnabled) Call(behaviour, message, value);
        }

        /// <summary>Plain physics: each body moves by its velocity and turns by its angular velocity.</summary>
        static void Simulate(float deltaTime)
        {
            // No gravity, drag or contacts act here and no collision messages are sent, unlike
            // Unity's 2D physics. For example, a body with velocity (1, 0) moves 0.02 to the right
            // in one fixed step of 0.02.
            foreach (GameObject go in sceneObjects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                Rigidbody2D body = go.GetComponent<Rigidbody2D>();
                if (body == null) continue;
                body.position += body.velocity * deltaTime;
                if (body.angularVelocity != 0f) body.rotation += body.angularVelocity * deltaTime;
            }
        }

        static void RenderObjects()
        {
            foreach (GameObject go in sceneObjects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                Renderer renderer = go.GetComponent<Renderer>();
                if (renderer == null || !renderer.enabled) continue;
                foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>())
                    if (behaviour.isActiveAndEnabled) Call(behaviour, "OnWillRenderObject", null);
            }
        }

        #region Messages
        static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            string key = type.FullName + "." + name + "/" + parameters;
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (method.Name != name || method.GetParameters().Length != parameters) continue;
                    found = method;
                    break;
                }
                if (found != null) break;
            }
            methods[key] = found;
            return found;
        }

        /// <summary>Calls a message method by name, with the value where the method takes one; returns what it returns.</summary>
        internal static object Call(MonoBehaviour behaviour, string name, object value)
        {
            MethodInfo method = FindMethod(behaviour.GetType(), name, 1);
            object[] arguments = new object[] { value };
            if (method == null || (value != null && !method.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
            {
                method = FindMethod(behaviour.GetType(), name, 0);
                arguments = null;
            }
            if (method == null) return null;
            try
            {
                return method.Invoke(behaviour, arguments);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }
        #endregion

        #region Lifecycle
        /// <summary>Awake once and OnEnable when the component is enabled in an active object of the scene.</summary>
        internal static void Activate(Component component)
        {
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour == null) return;
            if (!behaviours.Contains(behaviour)) behaviours.Add(behaviour);
            if (!behaviour.gameObject.activeInHierarchy) return;
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake", null);
            }
            if (behaviour.enabled && !behaviour.onEnableCalled && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
            {
                behaviour.onEnableCalled = true;
                Call(behaviour, "OnEnable", null);
            }
        }

        internal static void Deactivate(MonoBehaviour behaviour)
        {
            if (!behaviour.onEnableCalled) return;
            behaviour.onEnableCalled = false;
            Call(behaviour, "OnDisable", null);
        }

        internal static void Collect(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform child in go.transform._children.ToArray()) Collect(child.gameObject, all);
        }

        /// <summary>Runs a change to the hierarchy, then the messages of the objects whose active state it changed.</summary>
        internal static void ChangeHierarchy(GameObject root, Action change)
        {
            List<GameObject> all = new List<GameObject>();
            Collect(root, all);
            bool[] before = all.Select(go => go.activeInHierarchy).ToArray();
            change();
            if (!root.inScene) return;
            for (int i = 0; i < all.Count; i++)
            {
                bool after = all[i].activeInHierarchy;
                if (after == before[i] || all[i].destroyed) continue;
                foreach (Component component in all[i].components.ToArray())
                {
                    MonoBehaviour behaviour = component as MonoBehaviour;
                    if (behaviour == null || behaviour.destroyed) continue;
                    if (after) Activate(behaviour);
                    else
                    {
                        Deactivate(behaviour);
                        StopCoroutines(behaviour, null);
                    }
                }
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void RunDestroys()
        {
            foreach (KeyValuePair<Object, float> pending in pendingDestroys.ToArray())
            {
                if (pending.Value > Time.time + 1e-5f) continue;
                pendingDestroys.Remove(pending);
                DestroyNow(pending.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                List<GameObject> all = new List<GameObject>();
                Collect(go, all);
                List<MonoBehaviour> dying = all.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
                foreach (MonoBehaviour behaviour in dying) Deactivate(behaviour);
                foreach (MonoBehaviour behaviour in dying)
                    if (behaviour.awoken) Call(behaviour, "OnDestroy", null);
                foreach (MonoBehaviour behaviour in dying) Forget(behaviour);
                foreach (GameObject o in all)
                {
                    foreach (Component c in o.components) c.destroyed = true;
                    o.destroyed = true;
                    sceneObjects.Remove(o);
                }
                if (go.transform._parent != null) go.transform._parent._children.Remove(go.transform);
                return;
            }
            Component component = obj as Component;
            if (component != null)
            {
                MonoBehaviour behaviour = component as MonoBehaviour;
                if (behaviour != null)
                {
                    Deactivate(behaviour);
                    if (behaviour.awoken) Call(behaviour, "OnDestroy", null);
                    Forget(behaviour);
                }
                component.gameObject.components.Remove(component);
            }
            obj.destroyed = true;
        }

        static void Forget(MonoBehaviour behaviour)
        {
            behaviours.Remove(behaviour);
            StopCoroutines(behaviour, null);
            CancelInvoke(behaviour, null);
        }
        #endregion

        #region Invoke
        internal static void Invoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.time + delay });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(entry => entry.owner == owner && (method == null || entry.method == method));
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry entry in invokes.OrderBy(entry => entry.time).ToArray())
            {
                if (entry.time > Time.time + 1e-5f || !invokes.Contains(entry)) continue;
                invokes.Remove(entry);
                if (entry.owner != null) Call(entry.owner, entry.method, null);
            }
        }
        #endregion

        #region Coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine(owner, routine, methodName);
            coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (coroutine.owner != owner || (methodName != null && coroutine.methodName != methodName)) continue;
                coroutine.done = true;
                coroutines.Remove(coroutine);
            }
        }

        /// <summary>Runs the coroutine to its next yield and records what it waits for.</summary>
        static void Advance(Coroutine coroutine)
        {
            bool more;
            try
            {
                more = coroutine.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more || coroutine.done)
            {
                coroutine.done = true;
                coroutines.Remove(coroutine);
                return;
            }
            object current = coroutine.routine.Current;
            coroutine.waitFor = current;
            coroutine.readyFrame = Time.frameCount + 1;
            WaitForSeconds seconds = current as WaitForSeconds;
            if (seconds != null) coroutine.resumeTime = Time.time + seconds.seconds;
            if (current is WaitForEndOfFrame) coroutine.readyFrame = endOfFramePhase ? Time.frameCount + 1 : Time.frameCount;
            IEnumerator nested = current as IEnumerator;
            if (nested != null) coroutine.waitFor = StartCoroutine(coroutine.owner, nested, null);
        }

        static bool Ready(Coroutine coroutine)
        {
            object waitFor = coroutine.waitFor;
            if (waitFor is WaitForEndOfFrame) return false;
            if (waitFor is WaitForSeconds) return Time.time >= coroutine.resumeTime - 1e-5f;
            Coroutine nested = waitFor as Coroutine;
            if (nested != null) return nested.done;
            AsyncOperation operation = waitFor as AsyncOperation;
            if (operation != null) return operation.isDone;
            return Time.frameCount >= coroutine.readyFrame;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            endOfFramePhase = endOfFrame;
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (coroutine.done || coroutine.owner == null) continue;
                bool ready = endOfFrame
                    ? coroutine.waitFor is WaitForEndOfFrame && Time.frameCount >= coroutine.readyFrame
                    : Ready(coroutine);
                if (ready) Advance(coroutine);
            }
            endOfFramePhase = false;
        }
        #endregion
    }

    public static class Time
    {
        static float _deltaTime;

        public static float time { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        /// <summary>Inside FixedUpdate this is the fixed step.</summary>
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : _deltaTime; } }

        internal static bool inFixedStep;

        internal static void BeginFrame(float frameTime)
        {
            frameCount++;
            unscaledDeltaTime = frameTime;
            // This advances by the frame time rather than by the wall clock that Unity reads. It
            // runs ahead of or behind real time whenever frames take less or more than frameTime.
            realtimeSinceStartup += frameTime;
            _deltaTime = frameTime * timeScale;
            time += _deltaTime;
        }

        internal static void Reset()
        {
            time = unscaledDeltaTime = realtimeSinceStartup = _deltaTime = 0f;
            frameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            inFixedStep = false;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly string methodName;
        internal object waitFor;
        internal int readyFrame;
        internal float resumeTime;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.routine = routine;
            this.methodName = methodName;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>Finishes on the frame after it begins.</summary>
    public class AsyncOperation : YieldInstruction
    {
        readonly int doneFrame = Time.frameCount + 1;

        public bool isDone { get { return Time.frameCount >= doneFrame; } }
    }
}
