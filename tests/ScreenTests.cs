using UnityEngine;
using Xunit;

/// <summary>The screen framework's rules, seen through the game's own screens.</summary>
public class ScreenTests
{
	[Fact]
	public void QueuedTutorialWaitsForTheReadyRibbonThenOpens()
	{
		using var game = new GameSession();
		game.Do("tap OnClickPlay");
		string ribbon = game.Do("wait 1");
		Assert.Contains("popup: ReadyRibbonPopup", ribbon);
		Assert.DoesNotContain("TutorialPopup", ribbon);
		string tutorial = game.Do("wait 1");
		Assert.Contains("popup: TutorialPopup", tutorial);
		Assert.DoesNotContain("ReadyRibbonPopup", tutorial);
	}

	[Fact]
	public void ShownPopupStacksAndBackGoesToTheTopOne()
	{
		using var game = new GameSession();
		game.Do("tap OnClickMenu", "tap OnClickAchievement");
		Assert.Equal(new[] { "MenuPopup", "GooglePlayPopup" }, Scene.OpenPopups());
		game.Do("back");
		Assert.Equal(new[] { "MenuPopup" }, Scene.OpenPopups());
		game.Do("back");
		Assert.Empty(Scene.OpenPopups());
		Assert.Contains("popup: ExitPopup", game.Do("back"));
	}

	/// <summary>ClosePopup hands the result to the opener's callback: MainScene quits on true only.
	/// The popup is built once and shown again.</summary>
	[Fact]
	public void ClosedPopupResultReachesItsCallback()
	{
		using var game = new GameSession();
		game.Do("back");
		GameObject exit = Scene.Root("ExitPopup");
		game.Do("tap OnClickClose");
		Assert.False(Application.quitRequested);
		game.Do("back");
		Assert.Same(exit, Scene.Root("ExitPopup"));
		game.Do("tap OnClickOk");
		Assert.True(Application.quitRequested);
	}

	[Fact]
	public void SceneChangesLaterThenLeavesAndEnters()
	{
		using var game = new GameSession();
		GameObject main = Scene.Root("MainScene");
		main.SendMessage("OnClickPlay");
		Assert.Equal("MainScene", Scene.CurrentSceneName());
		Assert.True(Scene.IsCurtain());
		string screen = game.Do("wait 1");
		Assert.Contains("scene: PlayScene", screen);
		Assert.Contains("remainCount: 30", screen);
		Assert.Contains("popup: ReadyRibbonPopup", screen);
		Assert.False(main.activeSelf);
	}

	/// <summary>A lock (the store's loading indicator) blocks the back key until Unlock; the store
	/// releases it when billing answers.</summary>
	[Fact]
	public void LockBlocksInputUntilUnlock()
	{
		using var game = new GameSession();
		game.Do("tap OnClickStore", "tap OnClickCoin35");
		Assert.DoesNotContain("StorePopup", game.Do("back"));
		Assert.False(Scene.IsCurtain());
		Scene.Lock("Loading");
		Assert.True(Scene.IsCurtain());
		Assert.DoesNotContain("ExitPopup", game.Do("back"));
		Scene.Unlock();
		Assert.Contains("popup: ExitPopup", game.Do("back"));
	}

	/// <summary>Widget.Create leaves the data to the caller: a score label only pops (and goes) once set.</summary>
	[Fact]
	public void WidgetCreateDoesNotExchangeData()
	{
		using var game = new GameSession();
		BubbleScoreHandler label = Widget.Create<BubbleScoreHandler>();
		game.Do("wait 1");
		Assert.True(label);
		label.SetData("10");
		game.Do("wait 1");
		Assert.False(label);
	}
}
