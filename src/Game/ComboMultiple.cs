namespace bubbleData
{
	// Combo bonus multipliers: a turn's pop bonus is popScore * pop[popCombo] (popCombo 0..6) and its
	// drop bonus dropScore * drop[dropCombo] (dropCombo 0..2). Plain values; the code fixes none.
	public static class ComboMultiple
	{
		public static readonly int[] pop = { 0, 1, 2, 3, 4, 5, 6 };
		public static readonly int[] drop = { 1, 2, 3 };
	}
}
