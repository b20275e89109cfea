using System.Collections.Generic;

// Points for popping (matchScore) and dropping (dropScore) each bubble type. Plain values; the code
// fixes none. Types that never pop (metal, spikes, shells, bumpers) are worth nothing when matched,
// the hidden wolf cell 1101 nothing at all; a dropped wolf pops in place and scores its matchScore.
public static class BubbleScore
{
	private static readonly int[,] table =
	{
		// type, match, drop
		{ 0, 10, 20 },
		{ 1, 0, 20 },
		{ 2, 10, 20 },
		{ 3, 0, 20 },
		{ 4, 10, 20 },
		{ 5, 10, 20 },
		{ 6, 10, 20 },
		{ 7, 10, 20 },
		{ 8, 10, 20 },
		{ 9, 10, 20 },
		{ 20, 10, 20 },
		{ 21, 10, 20 },
		{ 30, 0, 20 },
		{ 31, 0, 20 },
		{ 41, 0, 20 },
		{ 42, 0, 20 },
		{ 43, 0, 20 },
		{ 1000, 10, 20 },
		{ 1100, 100, 100 },
		{ 1101, 0, 0 },
		{ 1200, 10, 20 }
	};

	public static readonly Dictionary<BubbleType, int> matchScore = Column(1);
	public static readonly Dictionary<BubbleType, int> dropScore = Column(2);

	private static Dictionary<BubbleType, int> Column(int column)
	{
		Dictionary<BubbleType, int> scores = new Dictionary<BubbleType, int>();
		for (int i = 0; i < table.GetLength(0); i++)
			scores.Add((BubbleType)table[i, 0], table[i, column]);
		return scores;
	}
}
