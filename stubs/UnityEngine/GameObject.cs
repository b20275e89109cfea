// Stand-in for the Unity engine (UnityEngine): GameObject (components, activation, SendMessage).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            Engine.objects.Add(this);
            var t = new Transform();
            t.go = this;
            components.Add(t);
            transform = t;
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy => activeSelfValue && !destroyed && (transform.parentValue is null || transform.parentValue.gameObject.activeInHierarchy);

        public bool CompareTag(string tag) => this.tag == tag;

        public void SetActive(bool value)
        {
            if (value == activeSelfValue) return;
            bool was = activeInHierarchy;
            activeSelfValue = value;
            if (activeInHierarchy != was) Propagate(this, !was);
        }

        internal static void Propagate(GameObject go, bool active)
        {
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    if (active) mb.Activate();
                    else mb.Deactivate();
                }
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeSelfValue) Propagate(child.gameObject, active);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour mb)
            {
                Engine.behaviours.Add(mb);
                if (activeInHierarchy) mb.Activate();
            }
            return c;
        }

        internal void RemoveComponent(Component c)
        {
            if (c is MonoBehaviour mb) mb.Kill();
            c.destroyed = true;
            components.Remove(c);
        }

        internal void DestroyNow()
        {
            foreach (var child in transform.children.ToArray()) child.gameObject.DestroyNow();
            foreach (var c in components.ToArray())
            {
                if (c is MonoBehaviour mb) mb.Kill();
                c.destroyed = true;
            }
            destroyed = true;
            transform.parentValue?.children.Remove(transform);
            transform.parentValue = null;
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
                if (!c.destroyed && c is T t) return t;
            return default;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in components)
                if (!c.destroyed && c is T t) list.Add(t);
            return list.ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, list, includeInactive);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> list, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (var c in go.components)
                if (!c.destroyed && c is T t) list.Add(t);
            foreach (var child in go.transform.children)
                Collect(child.gameObject, list, includeInactive);
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool found = false;
            if (activeInHierarchy)
                foreach (var c in components.ToArray())
                {
                    if (c is not MonoBehaviour mb || mb.destroyed) continue;
                    var m = Engine.FindMethod(mb.GetType(), methodName);
                    if (m == null) continue;
                    found = true;
                    Engine.Invoke(mb, m, m.GetParameters().Length == 1 ? new[] { value } : null);
                }
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError($"SendMessage {methodName} has no receiver! ({name})");
        }

        /// <summary>
        /// Adds a Renderer when the object has none, where Unity's renderer property gives null;
        /// particleEmitter below does the same with a ParticleEmitter.
        /// </summary>
        public Renderer renderer => GetComponent<Renderer>() ?? AddComponent<Renderer>();
        public ParticleEmitter particleEmitter => GetComponent<ParticleEmitter>() ?? AddComponent<ParticleEmitter>();
    }
}
