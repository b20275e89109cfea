using Xunit;

public class MissionTests
{
	/// <summary>
	/// A full first row of colour 1 holds the board. Rows alternate 11 and 10 cells.
	/// </summary>
	const string Top = "1 1 1 1 1 1 1 1 1 1 1";
	static readonly int[] Items = { 1, 2, 3 };

	[Fact]
	public void CarrotPopsWithAnAdjacentShotAndCountsTowardTheMission()
	{
		using var game = TestBoard.Play(new[] { 0, 0 }, Items, c => { c.isGetCarrot = true; c.getCarrotCount = 1; c.carrotTotalCount = 2; }, 22,
			Top, ". . . . 1 T . . . T");
		Assert.Contains("missionText: 0/1", game.Do("look"));
		Assert.Contains("missionText: 1/1", TestBoard.Shoot(game, 5, 2));
		Assert.Contains("ClearRibbonPopup", game.Do("wait 3"));
	}

	[Fact]
	public void BabyMissionClearsWhenTheLastBabyIsSaved()
	{
		using var game = TestBoard.Play(new[] { 0, 0 }, Items, c => { c.isGetBaby = true; c.getBabyCount = 1; }, 22, Top, ". . . . B0 0 . . . .");
		TestBoard.Score.popCombo = 2;   // this pop is the third in a row: the combo text shows
		TestBoard.Shoot(game, 5, 2, 0.8f);
		Assert.Equal(UnityEngine.Vector3.zero, TestBoard.Puzzle.comboProgress.comboRoot.transform.localScale);   // the clear puts it away at once
		Assert.Contains("missionText: 1/1", game.Do("wait 2.2"));
		Assert.Contains("ClearRibbonPopup", game.Do("wait 3"));
		Assert.Equal(1, GameSession.Data.userdata.record.BubblePopBabyCount);
	}

	[Fact]
	public void WolfMissionClearsWhenTheWolfDrops()
	{
		using var game = TestBoard.Play(new[] { 0, 0 }, Items, c => { c.isKillWolf = true; c.wolfTurn = 3; c.wolfBubbleCount = 2; }, 22,
			"1 1 1 1 0 0 1 1 1 1 1", ". . . . W . . . . .");
		Assert.Contains("missionText: 1/1", TestBoard.Shoot(game, 3, 1));
		Assert.Contains("ClearRibbonPopup", game.Do("wait 3"));
	}

	[Fact]
	public void WolfAddsBubblesEveryWolfTurnAndIgnoresBoosters()
	{
		using var game = TestBoard.Play(new[] { 0, 0 }, Items, c => { c.isKillWolf = true; c.wolfTurn = 1; c.wolfBubbleCount = 2; }, 22,
			Top, ". . . . W 2 2 2 2 2");
		game.Do("tap OnClickLightning");
		TestBoard.Shoot(game, 3, 1);
		// The top row, the wolf (untouched by the lightning) and two new bubbles.
		Assert.Equal(11 + 1 + 2, TestBoard.Puzzle.grid.GetRemainCount());
		// Cells are separated by spaces, so column = character index / 2. The wolf stays in column
		// 4.
		Assert.Equal(4, TestBoard.Row(1).IndexOf('W') / 2);
	}

	[Fact]
	public void SpikeDestroysAnUnmatchedShot()
	{
		using var game = TestBoard.Play(new[] { 0, 0 }, Top, ". . . . 1 S . . . .");
		// One move is used, and the shot is destroyed instead of staying on row 2.
		Assert.Contains("remainCount: 29", TestBoard.Shoot(game, 5, 2));
		Assert.Equal(". . . . 1 S . . . .", TestBoard.Row(1));
		Assert.Equal(". . . . . . . . . . .", TestBoard.Row(2));
	}

	[Fact]
	public void EachMoveTogglesSpikeMetalAndGhosts()
	{
		using var game = TestBoard.Play(new[] { 0, 0 }, "X x G g 1 1 1 1 1 1 1");
		TestBoard.Shoot(game, 8, 1);
		Assert.Equal("x X g G 1 1 1 1 1 1 1", TestBoard.Row(0));
		Assert.Equal(". . . . . . . . 0 .", TestBoard.Row(1));
	}

	[Fact]
	public void CloudHoldsBubblesUntilAShotLandsBesideIt()
	{
		// Three shooters of colour 3, so no shot matches anything.
		using var game = TestBoard.Play(new[] { 3, 3, 3 }, Top, ". . . . . . . . . .", ". . . . 2 C . . . . .");
		TestBoard.Shoot(game, 0, 1);
		Assert.Equal(". . . . 2 C . . . . .", TestBoard.Row(2));
		TestBoard.Shoot(game, 5, 3);
		Assert.Equal(". . . . . . . . . . .", TestBoard.Row(2));
		Assert.Equal(". . . . . . . . . .", TestBoard.Row(3));
	}

	[Fact]
	public void IceThawsIntoTheColourOfAMatchBesideIt()
	{
		using var game = TestBoard.Play(new[] { 0, 0 }, Top, ". . . . 0 0 I . . .");
		TestBoard.Shoot(game, 5, 2);
		Assert.Equal(". . . . . . 0 . . .", TestBoard.Row(1));
	}

	[Fact]
	public void MetalFallsWhenItsSupportPops()
	{
		using var game = TestBoard.Play(new[] { 0, 0 }, Top, ". . . . 0 0 . . . .", ". . . . . M . . . . .");
		TestBoard.Shoot(game, 4, 2);
		Assert.Equal(". . . . . . . . . .", TestBoard.Row(1));
		Assert.Equal(". . . . . . . . . . .", TestBoard.Row(2));
	}

	[Theory]
	[InlineData(22, true)]
	[InlineData(9, false)]
	public void FiveCombosInARowGiveABonusBubbleFromLevel21(int levelNumber, bool bonus)
	{
		using var game = TestBoard.Play(new[] { 0, 0, 0 }, Items, null, levelNumber, Top, ". . . . 0 0 . . . .");
		PuzzleCtrl puzzle = TestBoard.Puzzle;
		// Four combos already counted, so this pop is the fifth.
		TestBoard.Score.popCombo = 4;
		TestBoard.Shoot(game, 5, 2);
		Assert.Equal(bonus, puzzle.currentBubbleType() >= 5 && puzzle.IsCurrentComboBubble());
		Assert.Equal(bonus, puzzle.comboProgress.gaugeRoot.activeSelf);
		// With the bonus, the lightning count shows 2 instead of 1.
		Assert.Contains(bonus ? "lightningCount: 2" : "lightningCount: 1", game.Do("tap OnClickLightning"));
		if (!bonus)
			return;
		TestBoard.Shoot(game, 5, 2);
		var record = GameSession.Data.userdata.record;
		// Only the combo counters move; firing a bonus bubble does not count as using an item.
		Assert.Equal(1, record.useComboFireCount + record.useComboFirecrackerCount + record.useComboLightningCount);
		Assert.Equal(0, record.useItemFireCount + record.useItemFirecrackerCount + record.useItemLightningCount);
		TestBoard.Shoot(game, 5, 2);   // pops nothing: the gauge drains and hides with its combo text
		Assert.DoesNotContain("comboSprite", game.Do("wait 1", "look"));
	}

	[Fact]
	public void LifetimeStatsAreSavedEveryTurn()
	{
		using var game = TestBoard.Play(new[] { 0, 0 }, Items, c => { c.isGetCarrot = true; c.getCarrotCount = 2; c.carrotTotalCount = 2; }, 22,
			"1 1 1 1 1 1 1 1 1 1 T", "2 2 T 2 . 2 2 2 2 2");
		game.Do("tap OnClickLightning");
		TestBoard.Shoot(game, 4, 1);
		// Restart shows the counters were saved at the end of the turn.
		game.Restart();
		Assert.Equal(1, GameSession.Data.userdata.record.useItemLightningCount);
		Assert.Equal(1, GameSession.Data.userdata.record.BubblePopCarrotCount);
	}
}
