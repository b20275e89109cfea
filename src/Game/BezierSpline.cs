using UnityEngine;

// A Bezier curve through the control points (local to this object); positions along it are taken by
// arc length.
public class BezierSpline : MonoBehaviour
{
	public Vector3[] points;

	// Without control points the path runs straight up from the object.
	private static readonly Vector3[] defaultPoints = { Vector3.zero, new Vector3(0f, 14f, 0f) };

	private const int steps = 100;

	// t from 0 (start) to 1 (end), spaced by length along the curve. A one-level package passes NaN
	// (0 * 1/0); it gets the start.
	public Vector3 GetPointByDistance(float t)
	{
		Vector3[] p = points != null && points.Length > 0 ? points : defaultPoints;
		t = float.IsNaN(t) ? 0f : Mathf.Clamp01(t);

		float[] lengths = new float[steps + 1];
		Vector3 previous = Evaluate(p, 0f);
		for (int i = 1; i <= steps; i++)
		{
			Vector3 current = Evaluate(p, (float)i / steps);
			lengths[i] = lengths[i - 1] + Vector3.Distance(previous, current);
			previous = current;
		}

		float target = t * lengths[steps];
		int k = 1;
		while (k < steps && lengths[k] < target)
			k++;
		float segment = lengths[k] - lengths[k - 1];
		float u = (k - 1 + (segment > 0f ? (target - lengths[k - 1]) / segment : 0f)) / steps;
		return base.transform.TransformPoint(Evaluate(p, u));
	}

	private static Vector3 Evaluate(Vector3[] p, float u)
	{
		Vector3[] q = (Vector3[])p.Clone();
		for (int n = q.Length - 1; n > 0; n--)
		{
			for (int i = 0; i < n; i++)
				q[i] = Vector3.Lerp(q[i], q[i + 1], u);
		}
		return q[0];
	}
}
