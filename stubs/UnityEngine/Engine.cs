// Stand-in for the Unity engine: the host API (frame loop, reset, data folder) and the message dispatch.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal enum WaitKind { Frame, Seconds, Realtime, EndOfFrame, Coroutine }

        internal class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float time;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<(float time, Object obj)> pendingDestroy = new List<(float, Object)>();
        internal static bool inStep;
        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
        static string dataFolder;

        /// <summary>Folder of the PlayerPrefs file and other saved data.</summary>
        public static string DataFolder
        {
            get => dataFolder ??= Environment.GetEnvironmentVariable("GAME_DATA_DIR") is string env && env != ""
                ? env : Path.Combine(AppContext.BaseDirectory, "data");
            set { dataFolder = value; PlayerPrefs.Reload(); }
        }

        public static bool IsRunning { get; internal set; } = true;

        public static event Action Resetting;

        /// <summary>One frame: Start, FixedUpdate steps, Update, coroutines and Invoke, LateUpdate, OnGUI, end-of-frame coroutines, deferred Destroy, scene load.</summary>
        public static void Step(float deltaTime = 1f / 60f)
        {
            inStep = true;
            try
            {
                Input.BeginFrame();
                Time.BeginFrame(deltaTime);
                RunStarts();
                Time.fixedAccumulator += Time.deltaTime;
                while (Time.fixedAccumulator >= Time.fixedDeltaTime)
                {
                    Time.fixedAccumulator -= Time.fixedDeltaTime;
                    Time.inFixedStep = true;
                    Broadcast("FixedUpdate", true);
                    Physics.Simulate(Time.fixedDeltaTime);
                    Time.inFixedStep = false;
                }
                RunStarts();
                Broadcast("Update", true);
                Resume(WaitKind.Frame);
                RunInvokes();
                Broadcast("LateUpdate", true);
                Broadcast("OnGUI", true);
                Resume(WaitKind.EndOfFrame);
                var due = pendingDestroy.FindAll(p => p.time <= Time.time);
                pendingDestroy.RemoveAll(p => p.time <= Time.time);
                foreach (var (_, obj) in due) Object.DestroyImmediate(obj);
                SceneManager.LoadPending();
            }
            finally
            {
                Time.inFixedStep = false;
                inStep = false;
            }
        }

        public static void Run(int frames, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < frames; i++) Step(deltaTime);
        }

        public static void RunFor(float seconds, float deltaTime = 1f / 60f) => Run(Mathf.CeilToInt(seconds / deltaTime - 0.0001f), deltaTime);

        /// <summary>Destroys every object, sets time to 0, reloads PlayerPrefs from DataFolder and raises Resetting.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent == null) DestroyGameObject(go);
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroy.Clear();
            IsRunning = true;
            Time.Reset();
            Input.Reset();
            Screen.width = 1920;
            Screen.height = 1080;
            Application.OpenedUrls.Clear();
            Physics.Reset();
            SceneManager.Reset();
            PlayerPrefs.Reload();
            Resetting?.Invoke();
        }

        internal static void Broadcast(string message, bool startedOnly, object arg = null)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if ((mb.started || !startedOnly) && mb.isActiveAndEnabled)
                    Call(mb, message, arg, arg != null);
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.started && mb.awoken && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
        }

        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && go.activeInHierarchy)
                {
                    if (!mb.awoken)
                    {
                        mb.awoken = true;
                        Call(mb, "Awake");
                    }
                    if (mb.enabledFlag && !mb.destroyed && go.activeInHierarchy) Call(mb, "OnEnable");
                }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf && go.activeInHierarchy) Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    mb.StopAllCoroutines();
                    if (mb.awoken && mb.enabledFlag) Call(mb, "OnDisable");
                }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
        }

        internal static void DestroyGameObject(GameObject go)
        {
            if (go.destroyed || go.dying) return;
            go.dying = true;
            if (go.activeInHierarchy) Deactivate(go);
            go.transform.parentTransform?.children.Remove(go.transform);
            go.transform.parentTransform = null;
            DestroyTree(go);
        }

        static void DestroyTree(GameObject go)
        {
            go.dying = true;
            foreach (Component c in go.components.ToArray()) Release(c);
            foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
            foreach (Component c in go.components) c.destroyed = true;
            go.destroyed = true;
            objects.Remove(go);
        }

        internal static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb && mb.isActiveAndEnabled && mb.awoken) Call(mb, "OnDisable");
            Release(c);
            c.destroyed = true;
            c.gameObject.components.Remove(c);
        }

        /// <summary>Stops the component's coroutines and invokes and calls OnDestroy.</summary>
        static void Release(Component c)
        {
            if (!(c is MonoBehaviour mb) || !behaviours.Remove(mb)) return;
            mb.StopAllCoroutines();
            invokes.RemoveAll(i => i.owner == (object)mb);
            if (mb.awoken) Call(mb, "OnDestroy");
        }

        /// <summary>A method of that name, public or not, declared in the type or a base type (the most derived one wins).</summary>
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition);
            return methodCache[(type, name)] = m;
        }

        /// <summary>Calls a message by reflection; exceptions are logged. True when the method exists.</summary>
        internal static bool Call(MonoBehaviour mb, string name, object arg = null, bool hasArg = false)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null) return false;
            try
            {
                object result = m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { arg }, null);
                // Any message that returns IEnumerator is started as a coroutine here, Awake and
                // Update included. Unity runs only some messages, such as Start, that way.
                if (result is IEnumerator routine && !mb.destroyed && mb.gameObject.activeInHierarchy) mb.StartCoroutine(routine);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return true;
        }

        /// <summary>Runs a coroutine to its next yield and records what it waits for.</summary>
        internal static void Advance(Coroutine c)
        {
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
                    more = false;
                    c.stack.Clear();
                }
                if (c.done) return;
                if (!more)
                {
                    if (c.stack.Count > 0) c.stack.Pop();
                    if (c.stack.Count == 0)
                    {
                        c.Stop();
                        coroutines.Remove(c);
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    c.stack.Push(nested);
                    continue;
                }
                c.frame = Time.frameCount;
                c.waitFor = null;
                switch (y)
                {
                    case WaitForSeconds w: c.wait = WaitKind.Seconds; c.until = Time.time + w.seconds; break;
                    case WaitForSecondsRealtime w: c.wait = WaitKind.Realtime; c.until = Time.realtimeSinceStartup + w.waitTime; break;
                    case WaitForEndOfFrame: c.wait = WaitKind.EndOfFrame; break;
                    case Coroutine other when !other.done: c.wait = WaitKind.Coroutine; c.waitFor = other; break;
                    default: c.wait = WaitKind.Frame; break;
                }
                return;
            }
        }

        /// <summary>Resumes the coroutines whose wait is over at this point of the frame.</summary>
        static void Resume(WaitKind phase)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done) continue;
                bool ready = phase switch
                {
                    WaitKind.Frame => c.frame < Time.frameCount && (c.wait == WaitKind.Frame
                        || (c.wait == WaitKind.Seconds && Time.time >= c.until)
                        || (c.wait == WaitKind.Realtime && Time.realtimeSinceStartup >= c.until)
                        || (c.wait == WaitKind.Coroutine && c.waitFor.done)),
                    _ => c.wait == phase,
                };
                if (ready) Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (i.time > Time.time || !invokes.Contains(i)) continue;
                invokes.Remove(i);
                // FindMethod also accepts a method with one parameter, which Call then runs with
                // null. Unity's Invoke only calls methods without parameters.
                MethodInfo m = FindMethod(i.owner.GetType(), i.method);
                if (m == null) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
                else Call(i.owner, i.method);
            }
        }
    }
}
