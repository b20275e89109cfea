using System.Collections.Generic;

// Points for popping (matchScore) and dropping (dropScore) each bubble type. Plain values; the code
// fixes none. Types that never pop (metal, spikes, shells, bumpers) are worth nothing when matched,
// the hidden wolf cell 1101 nothing at all; a dropped wolf pops in place and scores its matchScore.
public static class BubbleScore
{
	private static readonly int[,] table =
	{
		// type, match, drop
		{ (int)BubbleType.Normal, 10, 20 },
		{ (int)BubbleType.Metal, 0, 20 },
		{ (int)BubbleType.Ice, 10, 20 },
		{ (int)BubbleType.Spike, 0, 20 },
		{ (int)BubbleType.Morph, 10, 20 },
		{ (int)BubbleType.Lightning, 10, 20 },
		{ (int)BubbleType.Firecracker, 10, 20 },
		{ (int)BubbleType.Fire, 10, 20 },
		{ (int)BubbleType.Rainbow, 10, 20 },
		{ (int)BubbleType.Cloud, 10, 20 },
		{ (int)BubbleType.GhostLink, 10, 20 },
		{ (int)BubbleType.GhostAlways, 10, 20 },
		{ (int)BubbleType.SpikeEnable, 0, 20 },
		{ (int)BubbleType.SpikeDisable, 0, 20 },
		{ (int)BubbleType.Bumper60, 0, 20 },
		{ (int)BubbleType.Bumper120, 0, 20 },
		{ (int)BubbleType.Bumper0, 0, 20 },
		{ (int)BubbleType.baby, 10, 20 },
		{ (int)BubbleType.Wolf, 100, 100 },
		{ 1101, 0, 0 },
		{ (int)BubbleType.Carrot, 10, 20 }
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
