// A board cell: x is the column, y the row counted down from the top. Compared by value.
public class Point
{
	public int x;
	public int y;

	public Point(int x, int y)
	{
		this.x = x;
		this.y = y;
	}

	public static bool operator ==(Point a, Point b)
	{
		if (ReferenceEquals(a, b))
			return true;
		if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
			return false;
		return a.x == b.x && a.y == b.y;
	}

	public static bool operator !=(Point a, Point b)
	{
		return !(a == b);
	}

	public override bool Equals(object obj)
	{
		return this == (obj as Point);
	}

	public override int GetHashCode()
	{
		return x * 397 ^ y;
	}
}
