// Stand-in for HOTween plugins (tween library): path and relative-rotation tweens.
using UnityEngine;

namespace Holoville.HOTween.Plugins
{
	public abstract class ABSTweenPlugin
	{
		// Value at eased progress k (1 = the exact end) from the value the tween started at.
		internal abstract object Value(object start, float k);
	}

	// Straight segments from the start value through every point; ends on the last point.
	public class PlugVector3Path : ABSTweenPlugin
	{
		readonly Vector3[] path;

		public PlugVector3Path(Vector3[] p_path, PathType p_pathType) { path = p_path; }

		internal override object Value(object start, float k)
		{
			Vector3 a = (Vector3)start;
			float total = Vector3.Distance(a, path[0]);
			for (int i = 1; i < path.Length; i++)
				total += Vector3.Distance(path[i - 1], path[i]);
			if (k >= 1f || total <= 0f)
				return path[path.Length - 1];
			float d = k * total;
			foreach (var b in path) {
				float len = Vector3.Distance(a, b);
				if (d < len)
					return Vector3.LerpUnclamped(a, b, d / len);
				d -= len;
				a = b;
			}
			return path[path.Length - 1];
		}
	}

	// Rotation by the given Euler angles, added to the start rotation.
	public class PlugQuaternion : ABSTweenPlugin
	{
		readonly Vector3 angles;

		public PlugQuaternion(Vector3 p_endVal, EaseType p_easeType, bool p_isRelative) { angles = p_endVal; }

		public PlugQuaternion Beyond360() { return this; }

		internal override object Value(object start, float k) { return (Quaternion)start * Quaternion.Euler(angles * k); }
	}
}
