/*
 * Drives level 1 of the first package with a board drawn as text and checks what each booster
 * removes. TestBoard.Play edits the freshly booted session's level data (board, shooter colours,
 * item slots, level number and an optional mission), then taps play and waits. The other helpers
 * read the live PuzzleCtrl found among active objects, so they only work once Play has started the
 * level. Shoot turns a grid cell into a world point and presses, drags and releases there, and Row
 * maps the grid back into the same notation so tests can compare rows as strings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Plays level 1 with a board drawn in rows (one token a cell: "." empty, a digit = plain bubble of
/// that colour, a letter = a piece, optionally followed by its colour), under the number of a level
/// with no tutorial (23, combos on) unless told otherwise.
/// </summary>
static class TestBoard
{
	/// <summary>
	/// Letters and Types are parallel: the letter at index i stands for the bubble type Types[i],
	/// e.g. 'M' is 1 and 'L' is 5; the lookup is case-sensitive, so 'G' (20) and 'g' (21) differ.
	/// </summary>
	const string Letters = "MISRLKFCGgXxBWT";
	static readonly int[] Types = { 1, 2, 3, 4, 5, 6, 7, 9, 20, 21, 30, 31, 1000, 1100, 1200 };

	/// <summary>
	/// The short form puts items 1, 2 and 3 in the slots, keeps the level's own clear condition and
	/// uses level number 22.
	/// </summary>
	public static GameSession Play(int[] shots, params string[] rows) => Play(shots, new[] { 1, 2, 3 }, null, 22, rows);

	public static GameSession Play(int[] shots, int[] items, Action<Data.ClearCondition> mission, int levelNumber, params string[] rows)
	{
		var game = new GameSession();
		Data.Level level = GameSession.Data.packages[0].levels[0];
		level.levelNumber = levelNumber;
		level.bubbles = Bubbles(rows);
		level.boardCondition.color = new[] { 0, 1, 2, 3, 4 };
		level.boardCondition.startColor = shots;
		level.boardCondition.item = items;
		// With a callback, the clear condition is replaced by a fresh one of 20 moves before the
		// callback edits it; without one, the stored condition stays.
		if (mission != null)
		{
			level.clearCondition = new Data.ClearCondition { moveCount = 20 };
			mission(level.clearCondition);
		}
		game.Do("tap OnClickPlay", "wait 3");
		return game;
	}

	/// <summary>The board drawn in rows.</summary>
	public static Data.Bubble[] Bubbles(string[] rows)
	{
		var bubbles = new List<Data.Bubble>();
		for (int y = 0; y < rows.Length; y++)
		{
			string[] cells = rows[y].Split(' ', StringSplitOptions.RemoveEmptyEntries);
			for (int x = 0; x < cells.Length; x++)
			{
				if (cells[x] == ".")
					continue;
				// A token whose first character is not in Letters, such as a digit, is a plain
				// bubble (type 0); the colour is the last character when it is a digit, else 0, so
				// "2" gives type 0 colour 2 and "M" gives type 1 colour 0.
				int i = Letters.IndexOf(cells[x][0]);
				bubbles.Add(new Data.Bubble { x = x, y = y, t = i < 0 ? 0 : Types[i], c = char.IsDigit(cells[x][^1]) ? cells[x][^1] - '0' : 0 });
			}
		}
		return bubbles.ToArray();
	}

	public static PuzzleCtrl Puzzle => UnityEngine.Object.FindObjectsOfType<PuzzleCtrl>()[0];

	/// <summary>The running level's score.</summary>
	public static ScoreInfo Score => (ScoreInfo)typeof(PuzzleCtrl).GetField("scoreInfo", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Puzzle);

	/// <summary>Row y in the same notation (pieces without colour).</summary>
	public static string Row(int y)
	{
		var cells = new List<string>();
		// Even rows hold 11 cells and odd rows 10, since y & 1 is 1 only for odd y.
		for (int x = 0; x < 11 - (y & 1); x++)
		{
			BubbleHandler b = Puzzle.grid.Get(new Point(x, y));
			// A piece prints as its letter alone; a type missing from Types makes IndexOf give -1,
			// and the indexing then throws.
			cells.Add(b == null ? "." : b.bubbleInfo.t == 0 ? b.bubbleInfo.c.ToString() : Letters[Array.IndexOf(Types, b.bubbleInfo.t)].ToString());
		}
		return string.Join(" ", cells);
	}

	/// <summary>Aims at the centre of cell (x, y), shoots, and waits (by default for the turn to end).</summary>
	public static string Shoot(GameSession game, int x, int y, float wait = 3)
	{
		// The cell centre is the grid object's world position plus the offset from
		// Coordinate.PuzzleToWorld; invariant formatting keeps the decimal separator a dot
		// whatever the machine's culture.
		Vector3 p = Puzzle.grid.transform.position + Coordinate.PuzzleToWorld(x, y);
		string at = string.Format(CultureInfo.InvariantCulture, "{0} {1}", p.x, p.y);
		return game.Do("press " + at, "drag " + at, "release", "wait " + wait.ToString(CultureInfo.InvariantCulture));
	}
}

public class BoosterTests
{
	const string Top = "1 1 1 1 1 1 1 1 1 1 1";

	[Fact]
	public void LightningBoosterClearsTheRowItLandsInButNotMetal()
	{
		using var game = TestBoard.Play(new[] { 0, 0, 0 }, Top, "2 2 M 2 . 2 2 2 2 2");
		// The printout after the tap already shows the count with one booster spent.
		Assert.Contains("lightningCount: 1", game.Do("tap OnClickLightning"));
		Assert.Equal(5, TestBoard.Puzzle.currentBubbleType());
		// The shot fills the gap at (4, 1); remainCount then reads 29 and every row-1 bubble goes
		// except the metal piece.
		Assert.Contains("remainCount: 29", TestBoard.Shoot(game, 4, 1));
		Assert.Equal(". . M . . . . . . .", TestBoard.Row(1));
		Assert.Equal(Top, TestBoard.Row(0));
	}

	[Fact]
	public void LoadingABoosterSpendsOneUnloadingRefundsItAndNoneLeftOpensTheStore()
	{
		using var game = TestBoard.Play(new[] { 0, 0 }, Top);
		Assert.Contains("fireCount: 1", game.Do("tap OnClickFire"));
		// With fire loaded, this tap leaves fire in the shooter (type 7); tapping fire again
		// unloads it and refunds it to 2, while lightning still reads 2.
		game.Do("tap OnClickLightning");
		Assert.Equal(7, TestBoard.Puzzle.currentBubbleType());
		Assert.Contains("lightningCount: 2", game.Do("tap OnClickFire"));
		Assert.Contains("fireCount: 2", game.Do("look"));
		Assert.Equal(0, TestBoard.Puzzle.currentBubbleType());
		// With the firecrackers spent, the tap opens the store and loads nothing.
		PriveLio.Wallet.Use("firecracker", 2);
		Assert.Contains("popup: ItemStorePopup", game.Do("tap OnClickFirecracker"));
		Assert.Equal(0, TestBoard.Puzzle.currentBubbleType());
	}

	[Fact]
	public void FireBoosterClearsEveryCellWithinTwo()
	{
		using var game = TestBoard.Play(new[] { 0, 0 }, Top, "2 2 2 2 2 2 2 2 2 2", Top, "2 2 2 2 2 2 2 2 2 2");
		game.Do("tap OnClickFire");
		// Row 4 starts empty, so the shot settles at (5, 4); the cells within two steps go (x 3 to
		// 6 in row 3, x 4 to 6 in row 2) and row 1 stays whole.
		TestBoard.Shoot(game, 5, 4);
		Assert.Equal("2 2 2 2 2 2 2 2 2 2", TestBoard.Row(1));
		Assert.Equal("1 1 1 1 . . . 1 1 1 1", TestBoard.Row(2));
		Assert.Equal("2 2 2 . . . . 2 2 2", TestBoard.Row(3));
		Assert.Equal(". . . . . . . . . . .", TestBoard.Row(4));
	}

	[Fact]
	public void FirecrackerBoosterClearsTheZigZagColumnAboveIt()
	{
		using var game = TestBoard.Play(new[] { 0, 0 }, Top, "2 2 2 2 2 2 2 2 2 2", Top, "2 2 2 2 2 2 2 2 2 2", Top);
		game.Do("tap OnClickFirecracker");
		// The shot settles in empty row 5; the column cleared above it alternates between x 6 on
		// even rows and x 5 on odd rows.
		TestBoard.Shoot(game, 5, 5);
		Assert.Equal("1 1 1 1 1 1 . 1 1 1 1", TestBoard.Row(0));
		Assert.Equal("2 2 2 2 2 . 2 2 2 2", TestBoard.Row(1));
		Assert.Equal("1 1 1 1 1 1 . 1 1 1 1", TestBoard.Row(2));
		Assert.Equal("2 2 2 2 2 . 2 2 2 2", TestBoard.Row(3));
		Assert.Equal("1 1 1 1 1 1 . 1 1 1 1", TestBoard.Row(4));
	}

	[Fact]
	public void RainbowBoosterTakesAnyNeighbouringColourAndIce()
	{
		// Item slot value 5 supplies the rainbow; the shot at (5, 2) sits under the 2 and the ice
		// piece, which both go, while the 3 at x 6 stays.
		using var game = TestBoard.Play(new[] { 0, 0 }, new[] { 5, 0, 0 }, null, 22, Top, ". . . . 2 I 3 . . .");
		game.Do("tap OnClickRainbow");
		TestBoard.Shoot(game, 5, 2);
		Assert.Equal(". . . . . . 3 . . .", TestBoard.Row(1));
		Assert.Equal(Top, TestBoard.Row(0));
	}

	[Fact]
	public void SuperGuideLastsTheLevelAndIsRefundableOnlyUntilAimed()
	{
		using var game = TestBoard.Play(new[] { 0, 0, 0 }, new[] { 4, 0, 0 }, null, 22, Top);
		game.Do("tap OnClickSuperguide");
		// The second tap unloads it and the count is back to 2; the third loads it again, and once
		// the aim is pressed, a further tap no longer refunds, so the count stays 1.
		Assert.Contains("superguideCount: 2", game.Do("tap OnClickSuperguide"));
		game.Do("tap OnClickSuperguide");
		Assert.Contains("dots_guide_superguide-red", game.Do("press -3 3", "look"));
		Assert.Contains("superguideCount: 1", game.Do("tap OnClickSuperguide"));
		game.Do("release", "wait 3");
		Assert.Contains("dots_guide_superguide-red", game.Do("press -3 3", "look"));
		// The guide still shows after the turn ends, and only one super guide is recorded as used.
		Assert.Equal(1, GameSession.Data.userdata.record.useItemSuperguideCount);
	}

	[Fact]
	public void BoardBoosterFiresWhenAShotLandsBesideIt()
	{
		// The shot settles at (5, 2), touching the lightning piece at (4, 1); all of row 1 and the
		// shot itself go.
		using var game = TestBoard.Play(new[] { 0, 0 }, Top, "2 2 2 2 L 2 2 2 2 2");
		TestBoard.Shoot(game, 5, 2);
		Assert.Equal(". . . . . . . . . .", TestBoard.Row(1));
		Assert.Equal(". . . . . . . . . . .", TestBoard.Row(2));
		Assert.Equal(Top, TestBoard.Row(0));
	}
}
