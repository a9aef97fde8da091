// Stand-in for the Unity engine: MonoBehaviour, message calls, coroutines, Time and the host's frame driver.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    // A script: the engine calls its message methods (Awake, OnEnable, Start, Update, ...) by name.
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        // Runs the routine to its first yield now; the frame driver resumes it.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine(this, routine);
            c.Step();
            if (!c.done) EngineHost.routines.Add(c);
            return c;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in EngineHost.routines) if (ReferenceEquals(c.owner, this)) c.done = true;
        }

        internal void Register()
        {
            awoken = started = false;
            EngineHost.behaviours.Add(this);
        }

        internal void Wake()
        {
            if (!awoken) { awoken = true; Messages.Send(this, "Awake"); }
            if (enabled && !destroyed) Messages.Send(this, "OnEnable");
        }

        internal override void Toggled(bool value)
        {
            if (awoken && go.activeInHierarchy && go.InScene) Messages.Send(this, value ? "OnEnable" : "OnDisable");
        }

        internal override void Kill(bool notify)
        {
            if (notify && awoken)
            {
                if (enabled && go.activeInHierarchy) Messages.Send(this, "OnDisable");
                Messages.Send(this, "OnDestroy");
            }
            StopAllCoroutines();
            base.Kill(notify);
        }

        internal bool Runs => awoken && !destroyed && enabled && go.activeInHierarchy;
    }

    // Finds and calls message methods by name at any visibility (cached per type).
    internal static class Messages
    {
        private static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1) { found = m; break; }
            return cache[(type, name)] = found;
        }

        internal static object Send(MonoBehaviour target, string name, object value = null)
        {
            MethodInfo m = Find(target.GetType(), name);
            return m == null ? null : Call(target, m, m.GetParameters().Length == 0 ? null : new[] { value });
        }

        // As in Unity, an exception in a script is logged and the engine goes on.
        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }
    }

    public class YieldInstruction { }

    // Waits the given game time (scaled by Time.timeScale).
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    // A finished operation (assets unload at once here).
    public class AsyncOperation : YieldInstruction { }

    // A running coroutine; yielding it waits until it ends.
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        private readonly IEnumerator routine;
        internal bool done;
        private object wait;
        private int frame;
        private double wakeTime;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

        internal bool Ready
        {
            get
            {
                if (wait is WaitForSeconds) return Time.now >= wakeTime;
                if (wait is WWW w) return w.isDone;
                if (wait is Coroutine c) return c.done;
                return wait is AsyncOperation || Time.frameCount > frame;
            }
        }

        internal void Step()
        {
            bool more = false;
            try { more = routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); }
            if (!more || done) { done = true; return; }
            wait = routine.Current;
            frame = Time.frameCount;
            if (wait is WaitForSeconds s) wakeTime = Time.now + s.seconds;
        }
    }

    // Frame time, set by the host's frame driver.
    public static class Time
    {
        internal static double now;
        private static float dt, udt;

        public static float deltaTime => dt;
        public static float unscaledDeltaTime => udt;
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; private set; }

        internal static void Advance(float delta)
        {
            frameCount++;
            udt = delta;
            dt = delta * timeScale;
            now += dt;
        }

        internal static void Reset() { now = 0; dt = udt = 0; timeScale = 1; frameCount = 0; }
    }

    // The host's side of the engine (example and tests only): frames, reset, prefabs, resources.
    public static class EngineHost
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();

        // One frame: Start for scripts not started, coroutines resume, Update, LateUpdate.
        public static void RunFrame(float deltaTime)
        {
            Time.Advance(deltaTime);
            MonoBehaviour[] list = behaviours.ToArray();
            foreach (MonoBehaviour b in list)
            {
                if (b.started || !b.Runs) continue;
                b.started = true;
                if (Messages.Send(b, "Start") is IEnumerator e) b.StartCoroutine(e);
            }
            foreach (Coroutine c in routines.ToArray()) if (!c.done && c.Ready) c.Step();
            routines.RemoveAll(c => c.done);
            foreach (MonoBehaviour b in list) if (b.started && b.Runs) Messages.Send(b, "Update");
            foreach (MonoBehaviour b in list) if (b.started && b.Runs) Messages.Send(b, "LateUpdate");
            behaviours.RemoveAll(b => b.destroyed);
            objects.RemoveAll(o => o.destroyed);
        }

        // Destroys every object silently and clears prefs, resources, time and Application's host state.
        public static void Reset()
        {
            foreach (GameObject o in objects.ToArray()) o.Kill(false);
            objects.Clear();
            behaviours.Clear();
            routines.Clear();
            PlayerPrefs.DeleteAll();
            Resources.assets.Clear();
            Time.Reset();
            Application.ResetHost();
        }

        // A GameObject that is an asset: no life cycle for it or its children until instantiated.
        public static GameObject NewPrefab(string name) { return new GameObject(name) { isAsset = true }; }

        // What Resources.Load returns for path (for a GameObject and a component type, its component).
        public static void RegisterResource(string path, Object asset) => Resources.assets[path] = asset;
    }
}
