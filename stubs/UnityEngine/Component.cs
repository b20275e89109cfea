// Stand-in for the Unity engine (UnityEngine): Component, Behaviour, MonoBehaviour lifecycle and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        protected Component() { }

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public Renderer renderer => go.renderer;
        public T GetComponent<T>() => go.GetComponent<T>();
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
            => go.SendMessage(methodName, value, options);
    }

    public class Behaviour : Component
    {
        internal bool enabledValue = true;
        public bool enabled
        {
            get => enabledValue;
            set
            {
                if (value == enabledValue) return;
                enabledValue = value;
                if (this is not MonoBehaviour mb) return;
                if (value && mb.awoken && !mb.live && go.activeInHierarchy) { mb.live = true; mb.Message("OnEnable"); }
                if (!value && mb.live) { mb.live = false; mb.Message("OnDisable"); }
            }
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly List<Coroutine> waiters = new List<Coroutine>();
        internal bool done, waiting;
        internal int resumeFrame;
        internal double resumeTime;

        internal bool Ready => !done && !waiting && Engine.frame >= resumeFrame && Engine.time >= resumeTime - 1e-6;

        // Runs until the next yield; a finished routine wakes the routines waiting for it at once.
        internal void Advance()
        {
            while (!done)
            {
                var top = stack.Peek();
                bool more;
                // A throwing routine is stopped and its exception logged, as in Unity, but the
                // exception is also added to Engine.Errors.
                try { more = top.MoveNext(); }
                catch (Exception e) { Engine.Report(e); Stop(); return; }
                if (done) return;
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count > 0) continue;
                    Finish();
                    return;
                }
                switch (top.Current)
                {
                    case IEnumerator nested:
                        stack.Push(nested);
                        continue;
                    case Coroutine other:
                        if (other.done) continue;
                        waiting = true;
                        other.waiters.Add(this);
                        return;
                    case WaitForSeconds w:
                        resumeFrame = Engine.frame + 1;
                        // The wait counts Engine.time, which grows by Engine.FrameTime each step
                        // whatever Time.timeScale is, unlike Unity, where WaitForSeconds runs on
                        // scaled time.
                        resumeTime = Engine.time + w.seconds;
                        return;
                    default:
                        resumeFrame = Engine.frame + 1;
                        resumeTime = 0;
                        return;
                }
            }
        }

        void Finish()
        {
            done = true;
            foreach (var w in waiters.ToArray())
                if (!w.done) { w.waiting = false; w.Advance(); }
            waiters.Clear();
        }

        internal void Stop()
        {
            done = true;
            stack.Clear();
            waiters.Clear();
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, live;

        internal void Message(string name, object arg = null)
        {
            var m = Engine.FindMethod(GetType(), name);
            if (m != null) Engine.Invoke(this, m, m.GetParameters().Length == 1 ? new[] { arg } : null);
        }

        internal void Activate()
        {
            if (!awoken)
            {
                awoken = true;
                Message("Awake");
                if (destroyed || !go.activeInHierarchy) return;
            }
            if (enabledValue && !live) { live = true; Message("OnEnable"); }
        }

        internal void Deactivate()
        {
            if (live) { live = false; Message("OnDisable"); }
            StopAllCoroutines();
        }

        internal void Kill()
        {
            Deactivate();
            if (awoken) Message("OnDestroy");
        }

        public Coroutine StartCoroutine(IEnumerator routine) => StartRoutine(routine, null);

        public Coroutine StartCoroutine(string methodName)
        {
            var m = Engine.FindMethod(GetType(), methodName);
            if (m == null) { Debug.LogError($"Coroutine '{methodName}' couldn't be started!"); return null; }
            return StartRoutine((IEnumerator)m.Invoke(this, null), methodName);
        }

        Coroutine StartRoutine(IEnumerator routine, string methodName)
        {
            if (!go.activeInHierarchy || destroyed)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = this, methodName = methodName };
            co.stack.Push(routine);
            Engine.coroutines.Add(co);
            co.Advance();
            return co;
        }

        public void StopCoroutine(string methodName)
        {
            foreach (var co in Engine.coroutines.ToArray())
                if (ReferenceEquals(co.owner, this) && co.methodName == methodName) co.Stop();
        }

        public void StopAllCoroutines()
        {
            foreach (var co in Engine.coroutines.ToArray())
                if (ReferenceEquals(co.owner, this)) co.Stop();
        }
    }
}
