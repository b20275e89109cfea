namespace Data
{
	/// <summary>One board cell: column x, row y from the top, colour c (99 = random), type t.</summary>
	public class Bubble
	{
		public int x;
		public int y;
		public int c;
		public int t;
	}
}
