// Stand-in for the Unity engine (UnityEngine): orthographic Camera, Physics.RaycastAll against BoxColliders.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 8f;
        public float aspect => (float)Screen.width / Screen.height;

        /// <summary>
        /// Unity returns the first enabled camera tagged MainCamera; this stub returns the first
        /// enabled camera on any active object and ignores tags.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (var go in Engine.objects)
                    if (go.activeInHierarchy)
                        foreach (var c in go.components)
                            if (c is Camera cam && !cam.destroyed && cam.enabledValue) return cam;
                return null;
            }
        }

        // Offset of a screen point from the camera centre, in world units.
        Vector3 Offset(Vector3 s) => new Vector3((s.x / Screen.width - 0.5f) * 2f * orthographicSize * aspect, (s.y / Screen.height - 0.5f) * 2f * orthographicSize, s.z);

        public Vector3 ScreenToWorldPoint(Vector3 position) => transform.position + transform.rotation * Offset(position);

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var d = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3((d.x / (2f * orthographicSize * aspect) + 0.5f) * Screen.width, (d.y / (2f * orthographicSize) + 0.5f) * Screen.height, d.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            var w = ScreenToWorldPoint(new Vector3(position.x, position.y, 0));
            return new Ray(new Vector3(w.x, w.y, transform.position.z));
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Ray(Vector3 origin) { this.origin = origin; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public class Collider : Component
    {
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
    }

    public static class Physics
    {
        // Rays run along +z (as ScreenPointToRay makes them); a box is hit when its world XY rectangle holds the ray.
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity)
        {
            var hits = new List<RaycastHit>();
            foreach (var go in Engine.objects)
            {
                if (!go.activeInHierarchy) continue;
                foreach (var c in go.components)
                {
                    if (c is not BoxCollider box || box.destroyed) continue;
                    var centre = box.transform.position;
                    var s = Vector3.Scale(box.size, box.transform.lossyScale);
                    if (Mathf.Abs(ray.origin.x - centre.x) > Mathf.Abs(s.x) / 2f || Mathf.Abs(ray.origin.y - centre.y) > Mathf.Abs(s.y) / 2f) continue;
                    float d = centre.z - Mathf.Abs(s.z) / 2f - ray.origin.z;
                    if (d < 0 || d > maxDistance) continue;
                    hits.Add(new RaycastHit { collider = box, distance = d });
                }
            }
            // Unity's RaycastAll returns hits in no set order; this stub sorts them nearest first
            // and ignores box rotation.
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }
    }
}
