using System.Collections.Generic;
using UnityEngine;

// Board geometry in the grid's local space. Row 0 sits at the grid origin and rows go down by sizeY;
// even rows hold 11 cells centred on x = 0, odd rows hold 10 shifted half a cell right.
public static class Coordinate
{
	public const int width = 11;
	public const int height = 16;

	public static float sizeX = 1f;
	public static float sizeY = 0.866f;

	private static float RowShift(int y)
	{
		return (y & 1) == 1 ? 0.5f : 0f;
	}

	public static Vector3 PuzzleToWorld(int x, int y)
	{
		return new Vector3((x - (width - 1) / 2f + RowShift(y)) * sizeX, -y * sizeY, 0f);
	}

	public static Vector3 PuzzleToWorld(Point point)
	{
		return PuzzleToWorld(point.x, point.y);
	}

	// Nearest cell centre; x may fall outside the board (callers clamp it).
	public static Point WorldToPuzzle(Vector3 position)
	{
		int row = Mathf.FloorToInt(-position.y / sizeY);
		Point best = null;
		float bestDistance = float.MaxValue;
		for (int y = row; y <= row + 1; y++)
		{
			int x = Mathf.RoundToInt(position.x / sizeX + (width - 1) / 2f - RowShift(y));
			Vector3 center = PuzzleToWorld(x, y);
			float dx = center.x - position.x;
			float dy = center.y - position.y;
			float distance = dx * dx + dy * dy;
			if (distance < bestDistance)
			{
				bestDistance = distance;
				best = new Point(x, y);
			}
		}
		return best;
	}

	// The six touching cells, not limited to the board.
	public static List<Point> GetNeighborPoints(Point point)
	{
		int s = (point.y & 1);
		return new List<Point>
		{
			new Point(point.x - 1, point.y),
			new Point(point.x + 1, point.y),
			new Point(point.x - 1 + s, point.y - 1),
			new Point(point.x + s, point.y - 1),
			new Point(point.x - 1 + s, point.y + 1),
			new Point(point.x + s, point.y + 1)
		};
	}

	// Every cell within n steps, the centre excluded.
	public static List<Point> GetNeighbor2Points(Point point, int n)
	{
		List<Point> points = new List<Point>();
		for (int y = point.y - n; y <= point.y + n; y++)
		{
			for (int x = point.x - n; x <= point.x + n; x++)
			{
				if ((x != point.x || y != point.y) && Distance(point.x, point.y, x, y) <= n)
					points.Add(new Point(x, y));
			}
		}
		return points;
	}

	private static int Distance(int x1, int y1, int x2, int y2)
	{
		// Offset rows to axial coordinates (odd rows shifted right).
		int dq = (x2 - (y2 - (y2 & 1)) / 2) - (x1 - (y1 - (y1 & 1)) / 2);
		int dr = y2 - y1;
		return (Mathf.Abs(dq) + Mathf.Abs(dr) + Mathf.Abs(dq + dr)) / 2;
	}

	// Where segment a1-a2 crosses segment b1-b2 in the XY plane, or Vector3.zero if they do not.
	// A crossing at a1 returns a1 itself; otherwise the point lies exactly on b (walls are vertical),
	// so a path restarting from it meets the same wall again only at its start.
	public static Vector3 GetIntersectPoint(Vector3 a1, Vector3 a2, Vector3 b1, Vector3 b2)
	{
		float rx = a2.x - a1.x, ry = a2.y - a1.y;
		float sx = b2.x - b1.x, sy = b2.y - b1.y;
		float den = rx * sy - ry * sx;
		if (den == 0f)
			return Vector3.zero;
		float qx = b1.x - a1.x, qy = b1.y - a1.y;
		float t = (qx * sy - qy * sx) / den;
		float u = (qx * ry - qy * rx) / den;
		if (t < 0f || t > 1f || u < 0f || u > 1f)
			return Vector3.zero;
		if (t == 0f)
			return a1;
		return new Vector3(b1.x + sx * u, b1.y + sy * u, a1.z + (a2.z - a1.z) * t);
	}

	// Distance in the XY plane from p to the segment a-b.
	public static float GetDistancePointToLine(Vector3 p, Vector3 a, Vector3 b)
	{
		float dx = b.x - a.x, dy = b.y - a.y;
		float length2 = dx * dx + dy * dy;
		float t = length2 > 0f ? Mathf.Clamp01(((p.x - a.x) * dx + (p.y - a.y) * dy) / length2) : 0f;
		float ex = a.x + dx * t - p.x, ey = a.y + dy * t - p.y;
		return Mathf.Sqrt(ex * ex + ey * ey);
	}
}
