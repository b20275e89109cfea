// Stand-in for the Unity engine (UnityEngine): the frame loop (Engine hooks for host and tests), Time, Input, Screen.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static float FrameTime = 1f / 30f;
        public static readonly List<Exception> Errors = new List<Exception>();

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static double time;
        internal static int frame;

        public static void Step()
        {
            frame++;
            // deltaTime is always the fixed FrameTime, not measured frame time, and timeScale does
            // not scale it as it does in Unity.
            Time.deltaTime = FrameTime;
            time += FrameTime;
            Input.BeginFrame();

            for (int i = 0; i < behaviours.Count; i++)
            {
                var mb = behaviours[i];
                if (!mb.started && Runs(mb)) { mb.started = true; mb.Message("Start"); }
            }
            for (int i = 0, n = behaviours.Count; i < n; i++)
            {
                var mb = behaviours[i];
                if (mb.started && Runs(mb)) mb.Message("Update");
            }
            for (int i = 0, n = coroutines.Count; i < n; i++)
                if (coroutines[i].Ready) coroutines[i].Advance();
            coroutines.RemoveAll(c => c.done);

            Holoville.HOTween.HOTween.Step(FrameTime);

            while (pendingDestroy.Count > 0)
            {
                var list = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (var o in list) Object.DestroyImmediate(o);
            }
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            Input.EndFrame();
        }

        static bool Runs(MonoBehaviour mb) => !mb.destroyed && mb.enabledValue && mb.go.activeInHierarchy;

        public static void Run(float seconds)
        {
            double end = time + seconds;
            while (time < end - 1e-6) Step();
        }

        public static void Reset()
        {
            foreach (var go in objects)
            {
                go.destroyed = true;
                foreach (var c in go.components) c.destroyed = true;
            }
            objects.Clear();
            behaviours.Clear();
            foreach (var co in coroutines) co.Stop();
            coroutines.Clear();
            pendingDestroy.Clear();
            Holoville.HOTween.HOTween.Kill();
            time = 0;
            frame = 0;
            Time.deltaTime = 0;
            Input.Clear();
            Errors.Clear();
            Application.quitRequested = false;
        }

        public static void SendApplicationPause(bool paused)
        {
            foreach (var mb in behaviours.ToArray())
                if (!mb.destroyed && mb.go.activeInHierarchy) mb.Message("OnApplicationPause", paused);
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        // Finds a method by name (any visibility) on the script class or its script base classes, as
        // SendMessage does (the host asks it too, to find which screen takes a button press).
        public static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var found)) return found;
            for (var t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1) { found = m; break; }
            return methods[(type, name)] = found;
        }

        internal static object Invoke(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Report(e.InnerException); return null; }
        }

        internal static void Report(Exception e)
        {
            Errors.Add(e);
            Debug.LogException(e);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// Nothing here reads timeScale, so setting it changes no timing, unlike Unity.
        /// </summary>
        public static float timeScale { get; set; } = 1f;
    }

    public enum KeyCode
    {
        Escape = 27,
    }

    public static class Input
    {
        static bool held, pendingDown, pendingUp, down, up;
        static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>(), keys = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; private set; }

        public static void SetMouse(bool held, Vector3 screenPos)
        {
            mousePosition = screenPos;
            if (held && !Input.held) pendingDown = true;
            if (!held && Input.held) pendingUp = true;
            Input.held = held;
        }

        public static void PressKey(KeyCode k) => pendingKeys.Add(k);

        /// <summary>
        /// Only button 0 is tracked; every other button reads false here, where Unity also reports
        /// the right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);

        internal static void BeginFrame()
        {
            down = pendingDown;
            up = pendingUp;
            pendingDown = pendingUp = false;
            keys.UnionWith(pendingKeys);
            pendingKeys.Clear();
        }

        internal static void EndFrame()
        {
            down = up = false;
            keys.Clear();
        }

        internal static void Clear()
        {
            EndFrame();
            held = pendingDown = pendingUp = false;
            pendingKeys.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed sizes, where Unity reports the real screen or window size.
        /// </summary>
        public static int width => 640;
        public static int height => 1136;
    }
}
