/*
 * Exercises the store, booster, settings and achievements popups by driving a GameSession with
 * scripted taps and checking the screen text, wallet counts and saved options. Several tests flip
 * the static Billing.paid flag to let purchases succeed and reset it in a finally block, so later
 * tests still see unpaid billing.
 */
using Xunit;
using Billing = PriveLio.Context.Billing;

public class ShopTests
{
	/// <summary>
	/// Reads the current wallet count for an item name such as "bunnycoin" or "adfree".
	/// </summary>
	static int Count(string item) => PriveLio.Wallet.GetItemCount(item);

	[Fact]
	public void CoinPackIsCreditedOnlyWhenBillingPays()
	{
		using var game = new GameSession();
		Assert.Contains("text: coincount: 100", game.Do("tap OnClickStore"));
		// With billing unpaid, neither the purchase nor a restore may change the starting 100
		// coins.
		game.Do("tap OnClickCoin35", "tap OnClickRestore");
		Assert.Equal(100, Count("bunnycoin"));
		Billing.paid = true;
		try
		{
			// The 190-coin pack on top of 100 gives 290.
			Assert.Contains("text: coincount: 290", game.Do("tap OnClickCoin190"));
		}
		finally
		{
			Billing.paid = false;
		}
		// The loading lock is gone: the back key reaches the store again.
		Assert.DoesNotContain("popup:", game.Do("back"));
	}

	[Fact]
	public void RemoveAdsIsGreyedOnceOwnedAndNotSoldTwice()
	{
		using var game = new GameSession();
		game.Do("tap OnClickStore", "tap OnClickRemoveads");
		var store = MapTests.Handler<StorePopupHandler>("StorePopup");
		Assert.True(store.removeads.activeSelf);
		Billing.paid = true;
		try
		{
			game.Do("tap OnClickRemoveads");
			Assert.False(store.removeads.activeSelf);
			Assert.True(store.removeadsdisable.activeSelf);
			game.Do("tap OnClickClose");
			// After the restart the store is opened and Remove Ads tapped again, so the count
			// check below shows whether the item was granted a second time.
			game.Restart();
			game.Do("tap OnClickStore", "tap OnClickRemoveads");
		}
		finally
		{
			Billing.paid = false;
		}
		Assert.Equal(1, Count("adfree"));
		// The handler is looked up again so the check runs against the store popup opened after
		// the restart.
		Assert.False(MapTests.Handler<StorePopupHandler>("StorePopup").removeads.activeSelf);
	}

	/// <summary>Level 8 (the first with a super guide slot) started from the map with no super guide left.</summary>
	static GameSession PlayWithoutSuperguide()
	{
		var game = MapTests.Map(cleared: 7);
		// Using both super guides is what leaves the player with none.
		PriveLio.Wallet.Use("superguide", 2);
		// The final Close tap dismisses whatever is showing after the three-unit wait, so play is
		// left on the board.
		game.Do("tap OnClick Level8", "tap OnClickPlay", "wait 3", "tap Close");
		return game;
	}

	[Fact]
	public void EmptyBoosterOpensItsStoreAndBuyingOneChargesCoins()
	{
		using var game = PlayWithoutSuperguide();
		string screen = game.Do("tap OnClickSuperguide");
		Assert.Contains("text: name: Super guide", screen);
		Assert.Contains("text: price1: 25", screen);
		Assert.Contains("text: price2: 70", screen);
		Assert.Contains("text: salePrice: 75", screen);
		screen = game.Do("tap OnClickItem1");
		Assert.DoesNotContain("popup:", screen);
		Assert.Contains("text: superguideCount: 1", screen);
		// Buying the 25-coin pack from 100 coins leaves 75.
		Assert.Equal(75, Count("bunnycoin"));
		Assert.Equal(1, Count("superguide"));
	}

	[Fact]
	public void BoosterPackShortOfCoinsOpensTheStoreOnTopAndRefreshesTheBalance()
	{
		using var game = PlayWithoutSuperguide();
		// Dropping to 50 coins makes the 70-coin pack unaffordable.
		PriveLio.Wallet.Use("bunnycoin", 50);
		game.Do("tap OnClickSuperguide", "tap OnClickItem2");
		// The coin store is stacked on top of the item store, not in place of it.
		Assert.Equal(new[] { "ItemStorePopup", "StorePopup" }, Scene.OpenPopups());
		Billing.paid = true;
		try
		{
			game.Do("tap OnClickCoin35");
		}
		finally
		{
			Billing.paid = false;
		}
		// 50 coins plus the 35-coin pack gives 85, shown once the coin store closes.
		Assert.Contains("text: coinCount: 85", game.Do("tap OnClickClose"));
		// The failed attempt granted nothing.
		Assert.Equal(0, Count("superguide"));
		game.Do("tap OnClickItem2");
		Assert.Equal(3, Count("superguide"));
		// The second attempt costs 70 of the 85 coins, leaving 15, and grants 3 super guides.
		Assert.Equal(15, Count("bunnycoin"));
	}

	[Fact]
	public void MenuTogglesSoundAndNoticeAndTheySurviveARestart()
	{
		using var game = new GameSession();
		game.Do("tap OnClickMenu", "tap OnClickSettingBgm", "tap OnClickSettingSfx", "tap OnClickSettingNotice");
		Assert.Null(SoundManager.Instance.bgm);
		Assert.Equal(0f, Director.Instance.volumeRate);
		game.Do("tap OnClickFeedBack");
		// Feedback closes the menu as well.
		Assert.Empty(Scene.OpenPopups());
		game.Restart();
		// The options are read back after the restart, so this checks that they were saved.
		Assert.False(GameSession.Data.options.record.notice);
		Assert.Equal(0f, Director.Instance.volumeRate);
		string screen = game.Do("tap OnClickMenu", "look");
		Assert.Contains("bgmIcon: icon_bgm_off", screen);
		Assert.Contains("sfxIcon: icon_sfx_off", screen);
		Assert.Contains("noticeIcon: icon_noti_off", screen);
	}

	[Fact]
	public void MapOverlayTogglesTheSameSettings()
	{
		using var game = MapTests.Map(cleared: 1);
		// OpenAnimation opens the map's settings overlay.
		game.Do("tap OpenAnimation", "tap OnClickSettingBgm");
		Assert.False(GameSession.Data.options.record.bgm);
		Assert.Contains("bgmIcon: icon_bgm_off", game.Do("look"));
		game.Do("tap OnClickSettingBgm", "tap OnClickSettingNotice");
		// A second bgm tap turns the music back on.
		Assert.NotNull(SoundManager.Instance.bgm);
		Assert.False(GameSession.Data.options.record.notice);
		game.Do("tap OnClickFeedBack");
		Assert.False(MapTests.Handler<SettingOverlayHandler>("SettingOverlay").isOpened);
	}

	[Fact]
	public void AchievementsWithoutSignInShowTheOffButtonsAndReleaseTheLoadingLock()
	{
		using var game = new GameSession();
		Assert.Contains("popup: GooglePlayPopup", game.Do("tap OnClickMenu", "tap OnClickAchievement"));
		var popup = MapTests.Handler<GooglePlayPopupHandler>("GooglePlayPopup");
		Assert.True(popup.achievementOff.activeSelf && popup.leaderboardOff.activeSelf && popup.signIn.activeSelf);
		// Even after these taps, the achievement button stays hidden.
		game.Do("tap OnClickSignIn", "tap OnClickAchieve", "tap OnClickLeader");
		Assert.False(popup.achievement.activeSelf);
		Assert.DoesNotContain("GooglePlayPopup", game.Do("back"));
	}
}
