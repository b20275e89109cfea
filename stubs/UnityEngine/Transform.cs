// Stand-in for the Unity engine (UnityEngine): Transform hierarchy with local/world TRS maths.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;

        internal Transform() { }

        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Quaternion localRotation { get => localRot; set => localRot = value.Normalized(); }
        public Vector3 localScale { get => localScl; set => localScl = value; }
        public Vector3 localEulerAngles { get => localRot.eulerAngles; set => localRot = Quaternion.Euler(value); }

        public Vector3 position
        {
            get => parentValue is null ? localPos : parentValue.TransformPoint(localPos);
            set => localPos = parentValue is null ? value : parentValue.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentValue is null ? localRot : parentValue.rotation * localRot;
            set => localRotation = parentValue is null ? value : Quaternion.Inverse(parentValue.rotation) * value;
        }

        /// <summary>
        /// Only a setter exists in this stub; Unity's eulerAngles can also be read.
        /// </summary>
        public Vector3 eulerAngles { set => rotation = Quaternion.Euler(value); }

        public Vector3 lossyScale => parentValue is null ? localScl : Vector3.Scale(parentValue.lossyScale, localScl);

        public Vector3 TransformPoint(Vector3 p)
        {
            var local = localPos + localRot * Vector3.Scale(localScl, p);
            return parentValue is null ? local : parentValue.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parentValue is not null) p = parentValue.InverseTransformPoint(p);
            return Div(Quaternion.Inverse(localRot) * (p - localPos), localScl);
        }

        static float Div(float a, float b) => b == 0 ? 0 : a / b;
        static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(Div(a.x, b.x), Div(a.y, b.y), Div(a.z, b.z));

        public Transform parent { get => parentValue; set => SetParent(value, true); }

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            if (ReferenceEquals(p, parentValue)) return;
            bool wasActive = gameObject.activeInHierarchy;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            parentValue?.children.Remove(this);
            parentValue = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                localScl = p is null ? ws : Div(ws, p.lossyScale);
            }
            if (gameObject.activeInHierarchy != wasActive) GameObject.Propagate(gameObject, !wasActive);
        }
    }
}
