using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class MapTests
{
	/// <summary>Saves as after clearing the first <paramref name="cleared"/> levels of the map with
	/// <paramref name="stars"/> stars each; the next level is open.</summary>
	internal static void Progress(int cleared, int stars)
	{
		int n = 0;
		foreach (Data.Package package in GameSession.Data.packages)
		{
			foreach (Data.Level level in package.levels)
			{
				// Stops after level `cleared`. It also stops when that level opens a new package,
				// so the new episode stays locked. For example, cleared 8 leaves Level9 locked.
				if (n > cleared || n == cleared && n > 0 && level.num == 0)
					return;
				package.record.locked = false;
				package.record.isClear = n - level.num + package.levels.Length <= cleared;
				package.SaveContext();
				level.record.locked = false;
				level.record.isClear = n < cleared;
				level.record.starCount = n < cleared ? stars : 0;
				// n is bumped here, after every check on this level has used it. Cleared reward
				// levels count as paid, so they don't pay again.
				level.record.isGainReward = n++ < cleared && level.boardCondition.rewardCoin > 0;
				level.SaveContext();
			}
		}
	}

	/// <summary>The 7-day calendar started <paramref name="days"/> days ago; the bubble board is due
	/// again at <paramref name="board"/> (null: never played).</summary>
	internal static void Daily(int days, DateTime? board)
	{
		// The extra minute makes sure `days` full days have passed.
		PlayerPrefs.SetString("REWARD_START", DateTime.Now.AddDays(-days).AddMinutes(-1).ToString());
		if (board != null)
			PlayerPrefs.SetString("dailyRewardDate", board.Value.ToString("yyyy/MM/dd HH:mm:ss"));
	}

	/// <summary>A map with no daily popup due.</summary>
	internal static GameSession Map(int cleared, int stars = 1)
	{
		var game = new GameSession();
		Progress(cleared, stars);
		// Calendar finished 8 days ago and the board not due for an hour, so no daily popup.
		Daily(8, DateTime.Now.AddHours(1));
		game.Do("tap OnClickPlay");
		return game;
	}

	internal static T Handler<T>(string screen) where T : Component => Scene.Root(screen).GetComponent<T>();

	static GameObject Bunny => Handler<LevelSceneHandler>("LevelScene").bunny;

	static Vector3 Node(int n) => Scene.Root("LevelScene").GetComponentsInChildren<Transform>().First(t => t.name == "Level" + n).position;

	[Fact]
	public void BackOnTitleAsksAndOkQuits()
	{
		using var game = new GameSession();
		game.Do("back", "tap OnClickClose");
		Assert.False(Application.quitRequested);
		Assert.Contains("popup: ExitPopup", game.Do("back"));
		game.Do("tap OnClickOk");
		Assert.True(Application.quitRequested);
	}

	[Fact]
	public void MapShowsProgressAndBackReturnsToTitle()
	{
		using var game = Map(cleared: 2, stars: 2);
		string screen = game.Do("tap OnScroll", "look");
		// Two cleared levels with 2 stars give 4 stars. Level 3 is open, level 4 locked, and the
		// bunny stands on Level3.
		Assert.Contains("sprite: Level1/starSprite: level_star2", screen);
		Assert.Contains("sprite: Level3/sprite: level_open", screen);
		Assert.Contains("sprite: Level4/sprite: level_lock", screen);
		Assert.Contains("text: starcount: 4", screen);
		Assert.Contains("text: coincount: 100", screen);
		Assert.Equal(Node(3).x, Bunny.transform.position.x, 3);
		Assert.Contains("scene: MainScene", game.Do("back"));
		game.Do("tap OnClickPlay", "tap OpenAnimation");
		Assert.Contains("scene: MainScene", game.Do("tap OnClickExit"));
	}

	[Fact]
	public void TappingALevelOpensItsBriefingAndPlayStartsIt()
	{
		using var game = Map(cleared: 1, stars: 2);
		Assert.DoesNotContain("popup:", game.Do("tap OnClick Level3"));
		string screen = game.Do("tap OnClick Level1");
		Assert.Contains("text: levelNumber: Level 1", screen);
		Assert.Contains("text: missionText: All Burst Bubble!", screen);
		Assert.Equal(2, Handler<ReadyPopupHandler>("ReadyPopup").stars.Count(s => s.activeSelf));
		Assert.DoesNotContain("popup:", game.Do("tap OnClickClose"));
		Assert.Contains("text: missionText: Save all the\\nbaby bunnies!", game.Do("tap OnClick Level2"));
		screen = game.Do("tap OnClickPlay");
		Assert.Contains("scene: PlayScene", screen);
		Assert.Contains("text: missionText: 0/3", screen);
	}

	/// <summary>The puzzle reports a clear (as PuzzleCtrl does at the end of a level) and the player
	/// taps through the clear popups.</summary>
	static string Clear(GameSession game, string button, float wait = 3)
	{
		// Sends the clear straight to the scene without playing the board: 1500 points, 2 stars.
		Scene.Root("PlayScene").SendMessage("OnClear", new ScoreInfo { score = 1500, star = 2 });
		game.Do("wait 3");
		// Invariant culture writes 0.5 as "0.5" whatever the machine's culture.
		return game.Do(button, "wait " + wait.ToString(System.Globalization.CultureInfo.InvariantCulture));
	}

	[Fact]
	public void FirstClearWalksTheBunnyToTheNextLevelAndOffersIt()
	{
		using var game = Map(cleared: 5);
		game.Do("tap OnClick Level6", "tap OnClickPlay", "wait 3");
		Clear(game, "tap OnClickNext", 0.5f);
		Assert.True(Handler<LevelSceneHandler>("LevelScene").levelCurtain.activeSelf);
		Assert.Contains("scene: LevelScene", game.Do("back"));
		string screen = game.Do("wait 3");
		Assert.Contains("text: levelNumber: Level 7", screen);
		Assert.Equal(Node(7).x, Bunny.transform.position.x, 3);
		Assert.False(Handler<LevelSceneHandler>("LevelScene").levelCurtain.activeSelf);
	}

	[Fact]
	public void EpisodeUnlocksByStarsWithoutPaying()
	{
		using var game = Map(cleared: 8, stars: 2);
		// 8 levels at 2 stars each unlock the next episode for free; at 1 star it costs coins.
		string screen = game.Do("tap OnClick Level9", "wait 3");
		Assert.Contains("text: levelNumber: Level 9", screen);
		Assert.False(GameSession.Data.packages[1].record.locked);
		Assert.Equal(100, PriveLio.Wallet.GetItemCount("bunnycoin"));
	}

	[Fact]
	public void EpisodeUnlockWithCoinsPaysAndWalksOn()
	{
		using var game = Map(cleared: 8, stars: 1);
		string screen = game.Do("tap OnClick Level9");
		Assert.Contains("popup: EpisodeUnlockPopup", screen);
		Assert.Contains("text: text: 4", screen);
		Assert.Contains("text: price: 100", screen);
		screen = game.Do("tap OnClickBuy", "wait 3");
		Assert.Equal(0, PriveLio.Wallet.GetItemCount("bunnycoin"));
		Assert.Contains("text: levelNumber: Level 9", screen);
		Assert.False(GameSession.Data.packages[1].levels[0].record.locked);
	}

	[Fact]
	public void EpisodeUnlockShortOfCoinsOpensTheStoreOnTopAndKeepsItLocked()
	{
		using var game = Map(cleared: 8, stars: 1);
		// 99 coins, one short of the 100 price.
		PriveLio.Wallet.Use("bunnycoin", 1);
		game.Do("tap OnClick Level9", "tap OnClickBuy");
		Assert.Equal(new[] { "EpisodeUnlockPopup", "StorePopup" }, Scene.OpenPopups());
		Assert.Contains("popup: EpisodeUnlockPopup", game.Do("tap OnClickClose"));
		game.Do("tap OnClickClose");
		Assert.Equal(99, PriveLio.Wallet.GetItemCount("bunnycoin"));
		Assert.True(GameSession.Data.packages[1].record.locked);
		Assert.DoesNotContain("popup:", game.Do("tap OnClick Level10"));
	}

	[Fact]
	public void ClearedRewardLevelPaysOnceAndShowsTheRewardPopupOnTheMap()
	{
		using var game = Map(cleared: 4);
		game.Do("tap OnClick Level5", "tap OnClickPlay", "wait 3", "tap Close2");
		string screen = Clear(game, "tap OnClickClose");
		// Level 5 pays its reward once: 100 + 20 = 120.
		Assert.Equal(120, PriveLio.Wallet.GetItemCount("bunnycoin"));
		Assert.Contains("popup: RewardPopup", screen);
		Assert.Contains("text: coinText: 20 Coins", screen);
		Assert.Contains("Bunny gives you gift.", screen);
		game.Do("tap ClosePopup", "wait 3");
		Assert.Equal(Node(6).x, Bunny.transform.position.x, 3);
		// A replayed clear pays nothing and shows no reward.
		game.Do("tap OnClick Level5", "tap OnClickPlay", "wait 3", "tap Close2");
		Assert.DoesNotContain("RewardPopup", Clear(game, "tap OnClickClose"));
		Assert.Equal(120, PriveLio.Wallet.GetItemCount("bunnycoin"));
	}

	[Fact]
	public void DebugButtonsForceAClearAndThreeStars()
	{
		using var game = Map(cleared: 1);
		// Clearing level 2 adds its star: 1 + 1 = 2. Star change then sets level 1 to 3 stars: 3 +
		// 1 = 4.
		Assert.Contains("text: starcount: 2", game.Do("tap OnClickLevelClear"));
		Assert.True(GameSession.Data.packages[0].levels[1].record.isClear);
		Assert.False(GameSession.Data.packages[0].levels[2].record.locked);
		Assert.Contains("text: starcount: 4", game.Do("tap OnClickStarChange"));
		Assert.Equal(3, GameSession.Data.packages[0].levels[0].record.starCount);
		Assert.Contains("sprite: Level3/sprite: level_open", game.Do("look"));
	}

	[Fact]
	public void CalendarGrantsTodayOnceAndCurtainsMissedDays()
	{
		using var game = new GameSession();
		Progress(1, 1);
		// Calendar started 2 days ago, so today is day 3 (index 2) and days 1 and 2 are curtained.
		Daily(2, null);
		string screen = game.Do("tap OnClickPlay");
		Assert.Contains("popup: DailySubPopup", screen);
		Assert.Contains("text: message: You got         Super Guide", screen);
		// Other items start at 2 (see the board test below), so the grant gives 3.
		Assert.Equal(3, PriveLio.Wallet.GetItemCount("superguide"));
		var calendar = Handler<DailyPopupHandler>("DailyPopup");
		Assert.True(calendar.curtains[0].activeSelf && calendar.curtains[1].activeSelf && calendar.today[2].activeSelf);
		Assert.False(calendar.curtains[3].activeSelf);
		game.Do("tap OnClickOk", "wait 1");
		Assert.True(calendar.stamp[2].gameObject.activeSelf);
		Assert.DoesNotContain("popup:", game.Do("tap OnClosePopup"));
		// Today's grant is saved, so a restart shows no calendar and pays nothing again.
		game.Restart();
		Assert.DoesNotContain("popup:", game.Do("tap OnClickPlay"));
		Assert.Equal(3, PriveLio.Wallet.GetItemCount("superguide"));
	}

	[Fact]
	public void CalendarLastDayClosesItselfAndFromDaySevenTheBubbleBoardTakesOver()
	{
		using var game = new GameSession();
		Progress(5, 1);
		// Day 7 is the last: its 60 coins give 100 + 60 = 160 and the calendar closes by itself.
		Daily(6, null);
		GameSession.Data.packages[0].levels[4].isRewardAnimation = true;   // a treasure animation plays first
		Assert.Contains("text: message2: 60", game.Do("tap OnClickPlay", "wait 3"));
		Assert.DoesNotContain("popup:", game.Do("tap OnClickOk"));
		Assert.Equal(160, PriveLio.Wallet.GetItemCount("bunnycoin"));
		Daily(7, null);
		Assert.Contains("scene: MainScene", game.Do("back"));   // the map takes input again
		Assert.Contains("popup: DailyRewardPopup", game.Do("tap OnClickPlay"));
		Assert.Equal(160, PriveLio.Wallet.GetItemCount("bunnycoin"));
	}

	[Fact]
	public void BubbleBoardGrantsThePickedPrizeAndWaitsADay()
	{
		using var game = new GameSession();
		Progress(1, 1);
		Daily(8, null);
		game.Do("tap OnClickPlay", "wait 1");
		game.Do("tap OnClickItem dailyCells4");
		DailyRewardItem prize = Handler<DailyRewardPopupHandler>("DailyRewardPopup").dailyCells[4].rewardItem;
		// Starting counts: 100 coins, 2 of each other item.
		int start = prize.itemName == "bunnycoin" ? 100 : 2;
		Assert.Equal(start + prize.itemCount, PriveLio.Wallet.GetItemCount(prize.itemName));
		Assert.DoesNotContain("popup:", game.Do("wait 4"));
		var next = DateTime.ParseExact(PlayerPrefs.GetString("dailyRewardDate"), "yyyy/MM/dd HH:mm:ss", null);
		// The board comes due again about 24 hours after a prize.
		Assert.InRange(next - DateTime.Now, TimeSpan.FromHours(23.9), TimeSpan.FromHours(24));
		Assert.DoesNotContain("popup:", game.Do("back", "tap OnClickPlay"));
		// Due a minute ago, so the board shows again.
		Daily(8, DateTime.Now.AddMinutes(-1));
		Assert.Contains("popup: DailyRewardPopup", game.Do("back", "tap OnClickPlay"));
	}

	/// <summary>The map after level 12's coin reward, with the review prompt not yet shown.</summary>
	static GameSession RewardPastLevelTen()
	{
		var game = new GameSession();
		// Level 12 is slot 3 of the second package after the first package's 8 levels.
		Progress(12, 1);
		Daily(8, DateTime.Now.AddHours(1));
		Director.isShowReviewPopup = false;
		GameSession.Data.packages[1].levels[3].isRewardAnimation = true;
		Assert.Contains("text: coinText: 30 Coins", game.Do("tap OnClickPlay", "wait 1"));
		return game;
	}

	[Fact]
	public void RatingPromptOpensTheStorePageOnceAndThanks()
	{
		using var game = RewardPastLevelTen();
		Assert.Contains("popup: HavingFunPopup", game.Do("tap ClosePopup"));
		Assert.Contains("popup: RatePopup", game.Do("tap OnClickReview"));
		Assert.Contains("popup: HavingFunCompletePopup", game.Do("tap OnClickOk"));
		Assert.True(GameSession.Data.tutorialdata.record.isOpendReview);
		Assert.DoesNotContain("popup:", game.Do("tap OnClickClose"));
		game.Restart();
		// Same setup again. The review flag is saved, so after the reward no prompt follows.
		Director.isShowReviewPopup = false;
		GameSession.Data.packages[1].levels[3].isRewardAnimation = true;
		Assert.Contains("popup: RewardPopup", game.Do("tap OnClickPlay", "wait 1"));
		Assert.DoesNotContain("popup:", game.Do("tap ClosePopup"));
	}

	[Fact]
	public void FeedbackBranchMailsAndSavesItsOwnFlag()
	{
		using var game = RewardPastLevelTen();
		Assert.Contains("popup: FeedBackPopup", game.Do("tap ClosePopup", "tap OnClickMail"));
		Assert.Contains("popup: HavingFunCompletePopup", game.Do("tap OnClickMail"));
		Assert.True(GameSession.Data.tutorialdata.record.isOpendReviewMail);
		// The mail branch sets only its own flag.
		Assert.False(GameSession.Data.tutorialdata.record.isOpendReview);
	}
}
