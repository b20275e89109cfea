/*
 * Plays the first level from a fresh session through its endings (tutorials, the ten-moves ribbon,
 * clear, continue, fail and leaving) and checks popups, coins and the records kept after a
 * restart. Start rewrites level 1's data before tapping play and closes the tutorial, and Shoot
 * fires straight up the centre, so with sky shots the column clears and with red the shot only
 * lands. Screens are checked through the text the host printed for the last command, and saved
 * state by restarting on the same saves.
 */
using System.Linq;
using PriveLio;
using UnityEngine;
using Xunit;

/// <summary>
/// Tutorials, moves left, clear, after clear, continue, fail, leaving a level.
/// Level 1 is cut down to a column of 7 sky bubbles (the tutorial's target cell stays) so one
/// straight shot clears it when sky, or misses when red.
/// </summary>
public class LevelEndTests
{
	const int Red = 0, Green = 1, Sky = 2;
	/// <summary>
	/// Prefix of the shooter's printed line; the colour name and position follow it.
	/// </summary>
	const string Shooter = "shooter/sprite: bbl_";

	static GameSession Start(int moves, int shot, int rewardCoin = 0)
	{
		var game = new GameSession();
		Data.Level level = GameSession.Data.packages[0].levels[0];
		level.bubbles = Enumerable.Range(0, 7).Select(y => new Data.Bubble { x = 5, y = y, c = Sky }).ToArray();
		level.boardCondition.startColor = new[] { shot, shot };
		level.boardCondition.rewardCoin = rewardCoin;
		level.clearCondition.moveCount = moves;
		// The last tap closes the first level's tutorial so shots reach the board.
		game.Do("tap OnClickPlay", "wait 3", "tap Close");
		return game;
	}

	static string Shoot(GameSession game, float wait = 0.5f)
	{
		// Pressing at (0, 0) and dragging to (0, 1) aims straight up; the result is what the final
		// wait printed, and the wait length decides how far the turn has got.
		return game.Do("press 0 0", "drag 0 1", "release", "wait " + wait);
	}

	/// <summary>From the title to the map, past the first-day calendar.</summary>
	static void ToMap(GameSession game)
	{
		game.Do("tap OnClickPlay", "tap OnClickOk", "tap OnClosePopup");
	}

	static Data.LevelRecord Record(int level) => GameSession.Data.packages[0].levels[level].record;

	[Fact]
	public void FirstLevelOpensItsTutorialAndATapClosesIt()
	{
		using var game = new GameSession();
		string screen = game.Do("tap OnClickPlay", "wait 3");
		Assert.Contains("popup: TutorialPopup", screen);
		Assert.Contains("smallMessage: Tap here to pop the bubbles!", screen);
		Assert.DoesNotContain("popup:", game.Do("tap Close"));
	}

	[Fact]
	public void TenMovesLeftShowsTheRibbonAndThirtyCoinsBuyTenMoves()
	{
		// 11 moves and a red shot: after the shot 10 remain, which raises the ribbon and shows the
		// add-moves button.
		using var game = Start(11, Red);
		GameObject addMove = Object.FindObjectsOfType<PlaySceneHandler>()[0].addMove;
		Assert.False(addMove.activeSelf);
		Assert.Contains("popup: MoveLeftRibbonPopup", Shoot(game));
		Assert.True(addMove.activeSelf);
		Assert.Contains("popup: MoreBubblesPopup", game.Do("wait 2", "tap OnClickAddMove"));
		string screen = game.Do("tap OnClickItem");
		Assert.Contains("remainCount: 20", screen);
		Assert.DoesNotContain("popup:", screen);
		// 30 coins were taken (100 down to 70) and ten moves added (10 up to 20).
		Assert.Equal(70, Wallet.GetItemCount("bunnycoin"));
	}

	[Fact]
	public void ClearingALevelShowsRibbonAndScoreAndSavesTheRecord()
	{
		using var game = Start(3, Sky);
		// With three moves, one shot clears: the clear ribbon comes with the turn, and the score
		// popup follows 3 seconds later.
		Assert.Contains("popup: ClearRibbonPopup", Shoot(game, 4));
		string screen = game.Do("wait 3");
		Assert.Contains("popup: ClearPopup", screen);
		Assert.Contains("score: 1,080", screen);   // 8 pops of 10 + 2 bonus bubbles of 500
		Assert.Contains("levelNumber: Level 1", screen);
		ClearPopupHandler popup = Object.FindObjectsOfType<ClearPopupHandler>()[0];
		Assert.Equal(1, popup.stars.Count(s => s.gameObject.activeSelf));
		Assert.True(popup.best.gameObject.activeSelf);

		// After a restart on the same saves, the record, the unlocked second level and the still
		// uncleared package are read back from disk.
		game.Restart();
		Assert.True(Record(0).isClear);
		Assert.Equal(1, Record(0).starCount);
		Assert.Equal(1080, Record(0).bestScore);
		Assert.False(Record(1).locked);
		Assert.False(GameSession.Data.packages[0].record.isClear);
	}

	[Fact]
	public void NextAfterAClearWalksTheMapToTheNextLevelsBriefing()
	{
		using var game = Start(3, Sky);
		Shoot(game, 7);
		// Next leaves for the map; OK and OnClosePopup then pass the first-day calendar before
		// level 2's ready popup.
		Assert.Contains("scene: LevelScene", game.Do("tap OnClickNext"));
		string screen = game.Do("tap OnClickOk", "tap OnClosePopup", "wait 3");
		Assert.Contains("popup: ReadyPopup", screen);
		Assert.Contains("levelNumber: Level 2", screen);
	}

	[Fact]
	public void InEditModeAClearPlaysTheNextLevelAndAFailReturnsToTheEditor()
	{
		using var game = new GameSession();
		string file = System.IO.Path.Combine(game.Folder, "Assets/Data/text/episode1_package.txt");
		var levels = Newtonsoft.Json.Linq.JArray.Parse(System.IO.File.ReadAllText(file));
		// Level 0's board becomes three sky bubbles at x 3 to 5 of row 0 with one sky shooter,
		// written to the package file so the editor loads it.
		levels[0]["bubbles"] = Newtonsoft.Json.Linq.JArray.FromObject(Enumerable.Range(3, 3).Select(x => new { x, y = 0, c = Sky, t = 0 }));
		levels[0]["boardCondition"]["startColor"] = new Newtonsoft.Json.Linq.JArray(Sky);
		System.IO.File.WriteAllText(file, levels.ToString());
		game.Restart("EditScene");

		Assert.DoesNotContain("popup:", game.Do("tap OnClickPlay", "wait 3"));   // no tutorial
		Shoot(game, 10);
		string screen = game.Do("tap OnClickNext");
		Assert.Contains("scene: PlayScene", screen);
		Assert.Contains("missionText: 0/3", screen);   // level 2 saves baby bunnies
		// A clear played from the editor does not mark the level cleared.
		Assert.False(Record(0).isClear);

		// One move left makes the next shot the last, so the continue offer follows.
		game.Do("wait 3", "set PuzzleCtrl.remainCount 1");
		Assert.Contains("popup: ContinuePopup", Shoot(game, 2));
		// Declining and then closing the fail popup goes back to the editor instead of the map.
		Assert.Contains("scene: EditScene", game.Do("tap OnClickNo", "tap OnClickClose"));
	}

	[Fact]
	public void OutOfMovesContinueCostsThirtyThenFortyFiveWithARainbow()
	{
		using var game = Start(1, Red);
		string screen = Shoot(game);
		Assert.Contains("popup: ContinuePopup", screen);
		// The first continue costs 30 coins and gives 10 moves: 100 − 30 = 70.
		Assert.Contains("buyCoinCount: 30", screen);
		Assert.Contains("remainCount: 10", game.Do("tap OnClickOK"));
		Assert.Equal(70, Wallet.GetItemCount("bunnycoin"));

		game.Do("wait 1", "set PuzzleCtrl.remainCount 1");
		screen = Shoot(game, 2);
		// The second continue in the same level costs 45 and adds a rainbow: 70 − 45 = 25, and the
		// rainbow count reads 3.
		Assert.Contains("buyCoinCount: 45", screen);
		Assert.Contains("message: Add 10 moves and\\nrainbow to continue!", screen);
		Assert.Contains("remainCount: 10", game.Do("tap OnClickOK"));
		Assert.Equal(25, Wallet.GetItemCount("bunnycoin"));
		Assert.Equal(3, Wallet.GetItemCount("rainbow"));
	}

	[Fact]
	public void DecliningToContinueFailsThenRetryRestartsAndCloseGoesToTheMap()
	{
		using var game = Start(1, Red);
		Shoot(game);
		string screen = game.Do("tap OnClickNo");
		Assert.Contains("popup: FailPopup", screen);
		Assert.Contains("popup: ReadyPopup", game.Do("tap OnClickRetry"));
		screen = game.Do("tap OnClickPlay");
		// Retry restarts the level with its single move restored.
		Assert.Contains("remainCount: 1", screen);
		Assert.DoesNotContain("popup:", screen);

		game.Do("wait 3", "tap Close");
		Assert.Contains("buyCoinCount: 30", Shoot(game));   // a fresh level starts the price again
		game.Do("tap OnClickNo");
		Assert.Contains("scene: LevelScene", game.Do("tap OnClickClose"));
	}

	[Fact]
	public void MenuExitAndBackKeyLeaveTheLevelForTheMap()
	{
		using var game = Start(5, Red);
		Assert.Contains("popup: MenuPopup", game.Do("tap OnClickMenu"));
		// Exit from the menu leaves straight for the map.
		Assert.Contains("scene: LevelScene", game.Do("tap OnClickExit"));

		game.Restart();
		game.Do("tap OnClickPlay", "wait 3", "tap Close");
		Assert.Contains("popup: ExitPopup", game.Do("back"));
		string screen = game.Do("tap OnClickClose");
		Assert.Contains("scene: PlayScene", screen);
		Assert.DoesNotContain("popup:", screen);
		game.Do("set PuzzleCtrl.remainCount 1", "press 0 4", "drag 0 4", "release", "back");   // the last turn plays on
		screen = game.Do("tap OnClickOk", "wait 3");
		Assert.Contains("scene: LevelScene", screen);
		Assert.DoesNotContain("ContinuePopup", screen);   // queued by the level as it was left
	}

	[Fact]
	public void ReturningToTheAppOffersExitOnlyWhenNoPopupIsOpen()
	{
		using var game = new GameSession();
		string screen = game.Do("tap OnClickPlay", "wait 3", "pause");
		Assert.Contains("popup: TutorialPopup", screen);
		Assert.DoesNotContain("popup:", game.Do("tap Close"));   // none was queued behind it
		Assert.Contains("popup: ExitPopup", game.Do("pause"));
	}

	[Fact]
	public void BestScoreAndStarsOnlyGoUpAndTheRewardIsPaidOnce()
	{
		using var game = Start(5, Sky, rewardCoin: 20);
		// Five moves with one used: 4 left over at 500 each plus 80 from pops gives 2,080, and the
		// reward raises the wallet from 100 to 120.
		Assert.Contains("score: 2,080", Shoot(game, 7));
		Assert.Equal(3, Record(0).starCount);
		Assert.Equal(120, Wallet.GetItemCount("bunnycoin"));

		// With the stored move count set to 1 nothing is left over, so the replay scores only 80.
		GameSession.Data.packages[0].levels[0].clearCondition.moveCount = 1;
		game.Do("tap OnClickReplay", "tap OnClickPlay", "wait 3", "tap Close");
		Assert.Contains("score: 80", Shoot(game, 7));
		Assert.False(Object.FindObjectsOfType<ClearPopupHandler>()[0].best.gameObject.activeSelf);
		// The lower score keeps 3 stars and the 2080 best, and the reward is not paid again.
		Assert.Equal(3, Record(0).starCount);
		Assert.Equal(2080, Record(0).bestScore);
		Assert.Equal(120, Wallet.GetItemCount("bunnycoin"));
		Assert.Contains("scene: LevelScene", game.Do("tap OnClickClose"));
		// Walking back to the map leaves no popup behind.
		Assert.DoesNotContain("popup:", game.Do("wait 2", "tap OnClickOk", "tap OnClosePopup", "wait 3"));
	}

	[Fact]
	public void ShortOfCoinsContinueAndMoreMovesOpenTheStoreOnTop()
	{
		using var game = Start(2, Red);
		// This leaves 20 coins, below the 30 that either offer costs.
		Wallet.Use("bunnycoin", 80);
		Shoot(game, 2);
		// The first shot uses one of the two moves; buying moves without the coins stacks the
		// store on the more-bubbles popup, and both are then closed.
		game.Do("tap OnClickAddMove", "tap OnClickItem");
		Assert.Equal(new[] { "MoreBubblesPopup", "StorePopup" }, Scene.OpenPopups());
		game.Do("tap OnClickClose", "tap OnClickClose");

		// The last move runs out; accepting the continue without coins opens the store above it,
		// and closing the store leaves the offer open with no coins taken.
		Shoot(game);
		game.Do("tap OnClickOK");
		Assert.Equal(new[] { "ContinuePopup", "StorePopup" }, Scene.OpenPopups());
		game.Do("tap OnClickClose");
		Assert.Equal(new[] { "ContinuePopup" }, Scene.OpenPopups());
		Assert.Equal(20, Wallet.GetItemCount("bunnycoin"));
	}

	[Fact]
	public void ClearingTheLastLevelOfAPackageMarksThePackageClear()
	{
		using var game = new GameSession();
		// Levels before num 7 are marked cleared and all are unlocked so the map can open level 8,
		// whose board becomes three sky bubbles in row 0 with a sky shooter, cleared by one shot.
		Data.Package package = GameSession.Data.packages[0];
		foreach (Data.Level l in package.levels)
			l.record = new Data.LevelRecord { isClear = l.num < 7, locked = false };
		package.levels[7].bubbles = Enumerable.Range(3, 3).Select(x => new Data.Bubble { x = x, c = Sky }).ToArray();
		package.levels[7].boardCondition.startColor = new[] { Sky };
		ToMap(game);
		game.Do("tap OnClick Level8", "tap OnClickPlay", "wait 3", "tap Close");
		Assert.Contains("popup: ClearPopup", Shoot(game, 8));
		Assert.True(package.record.isClear);
	}

	[Fact]
	public void TheBubbleBoxTutorialSwapsTheBubblesWhenClosed()
	{
		using var game = new GameSession();
		Data.Package package = GameSession.Data.packages[0];
		foreach (Data.Level l in package.levels.Take(3))
			l.record = new Data.LevelRecord { isClear = l.num < 2, locked = false };
		package.levels[2].boardCondition.startColor = new[] { Red, Green };
		// Clearing levels 1 and 2 unlocks level 3, whose shooter starts red with green next.
		ToMap(game);
		string screen = game.Do("tap OnClick Level3", "tap OnClickPlay", "wait 3", "look");
		Assert.Contains("smallMessage: Tap bubble box to\\nswitch bubbles!", screen);
		Assert.Contains(Shooter + "red (0.00, -3.94)", screen);
		screen = game.Do("tap Close", "wait 1", "look");
		// Closing the tutorial swaps the two: green now sits in the shooter at the same place.
		Assert.Contains(Shooter + "green (0.00, -3.94)", screen);
	}
}
