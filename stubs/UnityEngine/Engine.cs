// Stand-in for the Unity engine (not Unity): the player loop. It keeps the live objects, calls the
// scripts' messages by reflection as Unity does (Awake, OnEnable, Start, FixedUpdate, Update,
// LateUpdate, OnDisable, OnDestroy, ...), runs coroutines and Invoke timers, destroys objects at the
// end of the frame and loads scenes. `Engine` is the host's side: step frames, register scene builders,
// build templates (prefabs), feed the mouse.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> s_roots = new List<GameObject>();
        static readonly List<Component> s_components = new List<Component>();
        static readonly List<CoroutineState> s_coroutines = new List<CoroutineState>();
        static readonly List<InvokeTimer> s_invokes = new List<InvokeTimer>();
        static readonly List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly List<MonoBehaviour> s_suspended = new List<MonoBehaviour>();
        static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
        static int s_suspend;
        static string s_pendingScene;
        static float s_fixedAccumulator;

        /// <summary>Frame length of the loop, in seconds before the time scale.</summary>
        public const float FrameTime = 1f / 60f;

        // ---- the host's side ------------------------------------------------------------------

        /// <summary>Registers the code that builds a scene's objects under that scene name.</summary>
        public static void RegisterScene(string name, Action builder) { s_scenes[name] = builder; }

        /// <summary>Loads a scene at once (as SceneManager.LoadScene does at the end of a frame).</summary>
        public static void LoadSceneNow(string name)
        {
            s_pendingScene = null;
            if (!s_scenes.TryGetValue(name, out Action builder))
            {
                // An unknown scene throws here, and because Step calls this method for a pending
                // scene, SceneManager.LoadScene with an unregistered name throws out of Step;
                // Unity instead logs an error and keeps the current scene.
                throw new ArgumentException("Scene '" + name + "' couldn't be loaded: no builder registered.");
            }
            Physics2D.ForgetContacts();
            foreach (GameObject root in s_roots.ToArray())
            {
                if (!root.m_bDontDestroy && !root.m_bTemplate)
                {
                    DestroyNow(root);
                }
            }
            // Templates are destroyed on each scene load as well, so a prefab made by
            // CreateTemplate lasts only until the next load and the scene builder has to create it
            // again, unlike Unity prefab assets, which survive scene loads.
            foreach (GameObject root in s_roots.ToArray())
            {
                if (root.m_bTemplate)
                {
                    DestroyNow(root);
                }
            }
            s_destroyQueue.RemoveAll(p => p.Key == null);
            SceneManagement.SceneManager.s_active = new SceneManagement.Scene(name);
            BeginSuspend();
            try
            {
                builder();
            }
            finally
            {
                EndSuspend();
            }
        }

        /// <summary>Creates a template object: it never wakes or updates; Instantiate makes live copies of it.</summary>
        public static GameObject CreateTemplate(string name, params Type[] components)
        {
            BeginSuspend();
            try
            {
                GameObject go = new GameObject(name, components);
                go.m_bTemplate = true;
                return go;
            }
            finally
            {
                EndSuspend();
            }
        }

        /// <summary>Runs one frame (1/60 s before the time scale).</summary>
        public static void Step()
        {
            Time.s_frameCount++;
            // Each frame lasts FrameTime times the time scale, and Application.targetFrameRate
            // plays no part in it, unlike Unity, where the frame length follows the real frame
            // rate.
            Time.s_deltaTime = FrameTime * Time.timeScale;
            Time.s_time += Time.s_deltaTime;

            RunStarts();
            s_fixedAccumulator += Time.s_deltaTime;
            while (s_fixedAccumulator >= Time.fixedDeltaTime - 1e-6f && Time.timeScale > 0)
            {
                s_fixedAccumulator -= Time.fixedDeltaTime;
                Time.s_inFixedStep = true;
                Time.s_fixedTime += Time.fixedDeltaTime;
                try
                {
                    CallAll("FixedUpdate");
                    Physics2D.Simulate(Time.fixedDeltaTime);
                    RunCoroutines(CoroutineState.Phase.Fixed);
                }
                finally
                {
                    Time.s_inFixedStep = false;
                }
                RunStarts();
            }
            CallAll("Update");
            RunCoroutines(CoroutineState.Phase.Update);
            RunInvokes();
            CallAll("LateUpdate");
            RunDestroys();
            if (s_pendingScene != null)
            {
                LoadSceneNow(s_pendingScene);
            }
            Input.EndFrame();
        }

        /// <summary>Runs frames for that many seconds (1/60 s each).</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames; i++)
            {
                Step();
            }
        }

        /// <summary>Sends a message to every live behaviour that has it, as Unity does on quit or pause.</summary>
        internal static void Broadcast(string method, params object[] args)
        {
            foreach (Component c in s_components.ToArray())
            {
                if (c is MonoBehaviour b && !b.m_bDestroyed && b.m_bAwoken)
                {
                    Call(b, method, args);
                }
            }
        }

        /// <summary>Forgets every object, coroutine and timer, and resets time (between tests).</summary>
        public static void Reset()
        {
            Physics2D.Reset();
            Errors.Clear();
            foreach (GameObject root in s_roots.ToArray())
            {
                root.m_bDontDestroy = false;
                DestroyNow(root);
            }
            s_roots.Clear();
            s_components.Clear();
            s_coroutines.Clear();
            s_invokes.Clear();
            s_destroyQueue.Clear();
            s_suspended.Clear();
            s_suspend = 0;
            s_pendingScene = null;
            s_fixedAccumulator = 0;
            Time.Reset();
            Input.Reset();
            Application.HasQuit = false;
        }

        // ---- internals used by the rest of the stand-in --------------------------------------

        internal static IEnumerable<GameObject> Roots()
        {
            foreach (GameObject go in s_roots.ToArray())
            {
                if (!go.m_bDestroyed && !go.m_bTemplate)
                {
                    yield return go;
                }
            }
        }

        internal static IEnumerable<Component> LiveComponents()
        {
            foreach (Component c in s_components.ToArray())
            {
                if (!c.m_bDestroyed && !c.gameObject.IsTemplate)
                {
                    yield return c;
                }
            }
        }

        internal static void AddRoot(GameObject go)
        {
            if (!s_roots.Contains(go))
            {
                s_roots.Add(go);
            }
        }

        internal static void RemoveRoot(GameObject go) { s_roots.Remove(go); }

        internal static void Register(Component c) { s_components.Add(c); }

        internal static void BeginSuspend() { s_suspend++; }

        internal static void EndSuspend()
        {
            if (--s_suspend > 0)
            {
                return;
            }
            MonoBehaviour[] pending = s_suspended.ToArray();
            s_suspended.Clear();
            foreach (MonoBehaviour b in pending)
            {
                Awaken(b);
            }
        }

        // Awake and OnEnable for a new component, if its object is active (deferred while a scene or a
        // copy is being built, so that the fields are set first).
        internal static void Awaken(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b == null || b.m_bDestroyed)
            {
                return;
            }
            if (s_suspend > 0)
            {
                s_suspended.Add(b);
                return;
            }
            if (!b.gameObject.activeInHierarchy)
            {
                return;
            }
            if (!b.m_bAwoken)
            {
                b.m_bAwoken = true;
                Call(b, "Awake");
            }
            if (b.m_bEnabled && !b.m_bOnEnabled && !b.m_bDestroyed && b.gameObject.activeInHierarchy)
            {
                b.m_bOnEnabled = true;
                Call(b, "OnEnable");
            }
        }

        internal static void AwakenTree(GameObject go)
        {
            foreach (MonoBehaviour b in Behaviours(go))
            {
                Awaken(b);
            }
        }

        static List<MonoBehaviour> Behaviours(GameObject go)
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            Collect(go.transform, list);
            return list;
        }

        static void Collect(Transform t, List<MonoBehaviour> list)
        {
            foreach (Component c in t.gameObject.m_components)
            {
                if (c is MonoBehaviour b && !b.m_bDestroyed)
                {
                    list.Add(b);
                }
            }
            foreach (Transform child in t.m_children.ToArray())
            {
                Collect(child, list);
            }
        }

        internal static void Activate(GameObject go) { AwakenTree(go); }

        internal static void Deactivate(GameObject go)
        {
            foreach (MonoBehaviour b in Behaviours(go))
            {
                Disable(b);
            }
            Physics2D.ObjectDeactivated(go);
        }

        static void Disable(MonoBehaviour b)
        {
            if (b.m_bOnEnabled)
            {
                b.m_bOnEnabled = false;
                Call(b, "OnDisable");
            }
            s_coroutines.RemoveAll(s => s.Owner == b);
            s_invokes.RemoveAll(i => i.Owner == b);
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            MonoBehaviour b = behaviour as MonoBehaviour;
            if (b == null || !b.m_bAwoken || !b.gameObject.activeInHierarchy)
            {
                return;
            }
            if (b.m_bEnabled && !b.m_bOnEnabled)
            {
                b.m_bOnEnabled = true;
                Call(b, "OnEnable");
            }
            else if (!b.m_bEnabled && b.m_bOnEnabled)
            {
                b.m_bOnEnabled = false;
                Call(b, "OnDisable");
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            s_destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.s_time + Math.Max(0, delay)));
        }

        static void RunDestroys()
        {
            List<KeyValuePair<Object, float>> due = s_destroyQueue.FindAll(p => p.Value <= Time.s_time + 1e-6f);
            s_destroyQueue.RemoveAll(p => p.Value <= Time.s_time + 1e-6f);
            foreach (KeyValuePair<Object, float> p in due)
            {
                DestroyNow(p.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour b)
                {
                    Disable(b);
                    if (b.m_bAwoken)
                    {
                        Call(b, "OnDestroy");
                    }
                    s_coroutines.RemoveAll(s => s.Owner == b);
                    s_invokes.RemoveAll(i => i.Owner == b);
                }
                c.m_bDestroyed = true;
                c.gameObject.m_components.Remove(c);
                s_components.Remove(c);
                return;
            }
            // A Transform passed here destroys its whole game object, unlike Unity, which refuses
            // to destroy a Transform component and logs an error.
            GameObject go = obj as GameObject ?? ((Component)obj).gameObject;
            if (go.activeInHierarchy)
            {
                Deactivate(go);
            }
            foreach (MonoBehaviour b in Behaviours(go))
            {
                if (b.m_bAwoken && !b.m_bDestroyed)
                {
                    Call(b, "OnDestroy");
                }
            }
            Transform t = go.transform;
            if (!ReferenceEquals(t.m_parent, null))
            {
                t.m_parent.m_children.Remove(t);
            }
            s_roots.Remove(go);
            MarkDestroyed(t);
        }

        static void MarkDestroyed(Transform t)
        {
            foreach (Transform child in t.m_children)
            {
                MarkDestroyed(child);
            }
            foreach (Component c in t.gameObject.m_components)
            {
                c.m_bDestroyed = true;
                s_components.Remove(c);
                s_coroutines.RemoveAll(s => s.Owner == c);
                s_invokes.RemoveAll(i => i.Owner == c);
            }
            t.gameObject.m_bDestroyed = true;
            Physics2D.ObjectDestroyed(t.gameObject);
        }

        internal static void RequestScene(string name) { s_pendingScene = name; }

        // ---- messages -------------------------------------------------------------------------

        static MethodInfo FindMethod(Type type, string name, int args)
        {
            string key = type.FullName + ":" + name + ":" + args;
            if (s_methods.TryGetValue(key, out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // A method is matched only when its parameter count equals the number of
                    // arguments sent, so a collision or trigger message declared without its
                    // parameter is never called here, unlike Unity, which calls it.
                    if (m.Name == name && m.GetParameters().Length == args)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            s_methods[key] = found;
            return found;
        }

        // Calls the method of that name if the behaviour has one; an IEnumerator result runs as a coroutine.
        internal static bool Call(MonoBehaviour b, string method, params object[] args)
        {
            MethodInfo m = FindMethod(b.GetType(), method, args.Length);
            if (m == null)
            {
                return false;
            }
            object result;
            try
            {
                result = m.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
                return true;
            }
            if (result is IEnumerator routine)
            {
                StartCoroutine(b, routine);
            }
            return true;
        }

        /// <summary>Exceptions thrown by scripts since the last Reset (Unity logs them and goes on).</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        /// <summary>Logs a script's exception and keeps it in Errors (the host's button presses too).</summary>
        public static void LogException(Exception e)
        {
            Errors.Add(e);
            Debug.LogError(e.ToString());
        }

        /// <summary>Sends a message to the active, awoken behaviours of one object (collisions, triggers).</summary>
        internal static void SendMessage(GameObject go, string method, object arg)
        {
            if (go == null || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.m_components.ToArray())
            {
                if (c is MonoBehaviour b && !b.m_bDestroyed && b.m_bAwoken && b.gameObject.activeInHierarchy)
                {
                    Call(b, method, arg);
                }
            }
        }

        static void RunStarts()
        {
            foreach (Component c in s_components.ToArray())
            {
                if (c is MonoBehaviour b && !b.m_bStarted && b.m_bAwoken && !b.m_bDestroyed && b.isActiveAndEnabled)
                {
                    b.m_bStarted = true;
                    Call(b, "Start");
                }
            }
        }

        static void CallAll(string method)
        {
            foreach (Component c in s_components.ToArray())
            {
                if (c is MonoBehaviour b && b.m_bStarted && !b.m_bDestroyed && b.isActiveAndEnabled)
                {
                    Call(b, method);
                }
            }
        }

        // ---- coroutines and Invoke --------------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            CoroutineState state = new CoroutineState(owner, routine);
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                state.Done = true;
                return state.Handle;
            }
            s_coroutines.Add(state);
            state.Advance();
            return state.Handle;
        }

        static void RunCoroutines(CoroutineState.Phase phase)
        {
            foreach (CoroutineState s in s_coroutines.ToArray())
            {
                if (!s.Done && s.Ready(phase))
                {
                    s.Advance();
                }
            }
            s_coroutines.RemoveAll(s => s.Done);
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay)
        {
            s_invokes.Add(new InvokeTimer { Owner = owner, Method = method, Due = Time.s_time + delay });
        }

        static void RunInvokes()
        {
            foreach (InvokeTimer timer in s_invokes.ToArray())
            {
                if (timer.Due <= Time.s_time + 1e-6f && s_invokes.Remove(timer) && !timer.Owner.m_bDestroyed)
                {
                    if (!Call(timer.Owner, timer.Method))
                    {
                        Debug.LogError("Trying to Invoke method: " + timer.Owner.GetType().Name + "." + timer.Method + " couldn't be called.");
                    }
                }
            }
        }

        class InvokeTimer
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Due;
        }

        internal class CoroutineState
        {
            public enum Phase { Update, Fixed }

            public readonly MonoBehaviour Owner;
            public readonly Coroutine Handle;
            public bool Done;
            readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
            object m_wait;
            int m_readyFrame;
            float m_readyTime;

            public CoroutineState(MonoBehaviour owner, IEnumerator routine)
            {
                Owner = owner;
                Handle = new Coroutine();
                m_stack.Push(routine);
            }

            public bool Ready(Phase phase)
            {
                if (m_wait is WaitForFixedUpdate)
                {
                    return phase == Phase.Fixed;
                }
                if (phase != Phase.Update)
                {
                    return false;
                }
                if (m_wait is WaitForSeconds)
                {
                    return Time.s_time + 1e-5f >= m_readyTime;
                }
                return Time.frameCount >= m_readyFrame;
            }

            // Runs the routine up to its next yield.
            public void Advance()
            {
                while (m_stack.Count > 0)
                {
                    IEnumerator top = m_stack.Peek();
                    if (Owner.m_bDestroyed)
                    {
                        Done = true;
                        return;
                    }
                    bool more;
                    try
                    {
                        more = top.MoveNext();
                    }
                    catch (Exception e)
                    {
                        LogException(e);
                        Done = true;
                        return;
                    }
                    if (!more)
                    {
                        m_stack.Pop();
                        continue;
                    }
                    object y = top.Current;
                    // Only a yielded IEnumerator is run to its end before the outer routine goes
                    // on; a yielded Coroutine handle, like null or any other object, resumes on
                    // the next frame, unlike Unity, which waits for that coroutine to finish.
                    if (y is IEnumerator nested)
                    {
                        m_stack.Push(nested);
                        continue;
                    }
                    m_wait = y;
                    m_readyFrame = Time.frameCount + 1;
                    if (y is WaitForSeconds w)
                    {
                        m_readyTime = Time.s_time + w.m_seconds;
                    }
                    return;
                }
                Done = true;
            }
        }
    }

    public sealed class Coroutine
    {
        internal Coroutine() { }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public static class Time
    {
        internal static int s_frameCount;
        internal static float s_deltaTime;
        internal static float s_time;
        internal static float s_fixedTime;
        internal static bool s_inFixedStep;

        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;

        // Inside FixedUpdate and physics, deltaTime is the fixed step, as in Unity.
        public static float deltaTime { get { return s_inFixedStep ? fixedDeltaTime : s_deltaTime; } }
        public static float time { get { return s_inFixedStep ? s_fixedTime : s_time; } }
        public static int frameCount { get { return s_frameCount; } }

        internal static void Reset()
        {
            s_frameCount = 0;
            s_deltaTime = 0;
            s_time = 0;
            s_fixedTime = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed at 1080 by 1920 unless the host assigns these fields, unlike
        /// Unity, which reports the real screen size.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
    }

    // The mouse (a touch) as the host feeds it: button 0 only.
    public static class Input
    {
        static bool s_held;
        static bool s_down;
        static bool s_up;
        static Vector3 s_position;

        public static Vector3 mousePosition { get { return s_position; } }
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_down; }
        public static bool GetMouseButton(int button) { return button == 0 && s_held; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && s_up; }

        /// <summary>Host: the finger touches the screen at that pixel (down on the next frame).</summary>
        public static void Press(Vector3 screenPosition)
        {
            s_position = screenPosition;
            s_down = !s_held;
            s_held = true;
        }

        /// <summary>Host: the finger moves to that pixel.</summary>
        public static void Move(Vector3 screenPosition) { s_position = screenPosition; }

        /// <summary>Host: the finger lifts (up on the next frame).</summary>
        public static void Release()
        {
            s_up = s_held;
            s_held = false;
        }

        internal static void EndFrame()
        {
            s_down = false;
            s_up = false;
        }

        internal static void Reset()
        {
            s_held = s_down = s_up = false;
            s_position = Vector3.zero;
        }
    }

    public enum ThreadPriority { Low, BelowNormal, Normal, High }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static ThreadPriority backgroundLoadingPriority = ThreadPriority.Normal;

        /// <summary>Set when Quit was called (the host then stops).</summary>
        public static bool HasQuit { get; internal set; }

        public static void Quit()
        {
            Engine.Broadcast("OnApplicationQuit");
            HasQuit = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        readonly string m_name;
        public Scene(string name) { m_name = name; }
        public string name { get { return m_name ?? ""; } }
    }

    public static class SceneManager
    {
        internal static Scene s_active = new Scene("");

        // Loads at the end of this frame: all but DontDestroyOnLoad objects go, the scene's objects come.
        public static void LoadScene(string sceneName) { Engine.RequestScene(sceneName); }

        public static Scene GetActiveScene() { return s_active; }
    }
}
