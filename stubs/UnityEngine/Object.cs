// Stand-in for the Unity engine (UnityEngine): Object with fake-null, deferred Destroy and Instantiate.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        readonly int id = ++nextId;
        string objName = "";
        internal bool destroyed;

        public string name
        {
            get => this is Component c ? c.gameObject.name : objName;
            set { if (this is Component c) c.gameObject.name = value; else objName = value; }
        }

        public int GetInstanceID() => id;

        internal static bool Alive(Object o) => o is not null && !o.destroyed;

        public static bool operator ==(Object x, Object y)
        {
            bool ax = Alive(x), ay = Alive(y);
            return ax && ay ? ReferenceEquals(x, y) : ax == ay;
        }
        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object o) => Alive(o);
        public override bool Equals(object o) => o is null ? destroyed : ReferenceEquals(this, o);
        public override int GetHashCode() => id;
        public override string ToString() => $"{name} ({GetType().FullName})";

        public static void Destroy(Object obj)
        {
            if (Alive(obj)) Engine.pendingDestroy.Add(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!Alive(obj)) return;
            if (obj is GameObject go) go.DestroyNow();
            else if (obj is Component c) { if (c is not Transform) c.gameObject.RemoveComponent(c); }
            else obj.destroyed = true;
        }

        public static Object Instantiate(Object original)
        {
            if (original is GameObject go) return Clone(go, null);
            if (original is Component c)
            {
                var copy = Clone(c.gameObject, null);
                return copy.components[c.gameObject.components.IndexOf(c)];
            }
            // Only GameObjects and components can be copied in this stub; Unity's Instantiate also
            // accepts other Object types, such as ScriptableObject.
            throw new ArgumentException("Instantiate: unsupported object " + original);
        }

        // Clone built inactive, fields copied shallowly, then activated so Awake sees the copied values.
        static GameObject Clone(GameObject src, Transform parent)
        {
            var go = new GameObject(parent is null ? src.name + "(Clone)" : src.name);
            go.activeSelfValue = false;
            go.tag = src.tag;
            var t = go.transform;
            if (parent is not null) t.SetParent(parent, false);
            t.localPosition = src.transform.localPosition;
            t.localRotation = src.transform.localRotation;
            t.localScale = src.transform.localScale;
            foreach (var sc in src.components)
            {
                if (sc is Transform) continue;
                var cc = go.AddComponent(sc.GetType());
                // Every instance field of a script class is copied by reference, serialized or
                // not, while Unity copies only serialized fields and points references into the
                // copied hierarchy at the clone; here such references still point at the original.
                for (var ty = sc.GetType(); ty != typeof(MonoBehaviour) && ty != typeof(Behaviour) && ty != typeof(Component); ty = ty.BaseType)
                    foreach (var f in ty.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(cc, f.GetValue(sc));
                if (sc is Behaviour sb) ((Behaviour)cc).enabledValue = sb.enabledValue;
            }
            foreach (var child in src.transform.children.ToArray())
                Clone(child.gameObject, t);
            if (parent is null) go.SetActive(src.activeSelf);
            else go.activeSelfValue = src.activeSelf;
            return go;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var go in Engine.objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                if (go is T g) list.Add(g);
                foreach (var c in go.components)
                    if (c is T tc && !c.destroyed) list.Add(tc);
            }
            return list.ToArray();
        }
    }
}
