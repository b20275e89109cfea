/*
 * Checks that the level packages load with their numbering, that saved progress, options and the
 * wallet come back after a restart, and that objects built outside the loaded data write no save.
 */
using System.IO;
using PriveLio;
using Xunit;

public class DataTests
{
	[Fact]
	public void LevelFilesLoadWithARunningLevelNumber()
	{
		using var game = new GameSession();
		Data.Package[] packages = GameSession.Data.packages;
		// num counts from 0 within a package, while levelNumber runs on across packages: index 7
		// of the third package has num 7 and number 23.
		Assert.Equal(3, packages.Length);
		Assert.Equal("ocean", packages[1].theme);
		Assert.Equal(12, packages[1].unLockStarCount);
		Assert.Equal(8, packages[1].levels[0].levelNumber);
		Assert.Equal(7, packages[2].levels[7].num);
		Assert.Equal(23, packages[2].levels[7].levelNumber);
	}

	[Fact]
	public void RecordsOptionsAndWalletSurviveARestart()
	{
		using var game = new GameSession();
		// The menu toggle turns music off before the restart, so both the options record and the
		// sound manager come back without music.
		game.Do("tap OnClickMenu", "tap OnClickSettingBgm", "back", "tap OnClickPlay");
		Data.Level first = GameSession.Data.packages[0].levels[0], other = GameSession.Data.packages[1].levels[2];
		first.record.isClear = true;
		first.record.starCount = 3;
		first.SaveContext();
		other.record.starCount = 2;
		other.SaveContext();
		Wallet.Use("bunnycoin", 30);

		game.Restart();
		Data.Root data = GameSession.Data;
		Assert.True(data.userdata.record.isFirstPlay);
		Assert.False(data.tutorialdata.record.isFirstPlay);
		Assert.False(data.options.record.bgm);
		Assert.Null(SoundManager.Instance.bgm);
		Assert.False(data.packages[0].record.locked);
		Assert.True(data.packages[0].levels[0].record.isClear);
		// Stars add up across packages: 3 from the first level and 2 from the other make 5.
		Assert.Equal(5, data.StarCount());
		Assert.Equal(70, Wallet.GetItemCount("bunnycoin"));
	}

	/// <summary>The editor builds its own packages and levels: saving them must not touch progress.</summary>
	[Fact]
	public void EditorBuiltObjectsSaveNothing()
	{
		using var game = new GameSession(start: "EditScene");
		var level = new Data.Level();
		level.record.isClear = true;
		level.SaveContext();
		new Data.Package().SaveContext();
		Assert.False(File.Exists(Path.Combine(game.Folder, "save", "PlayerPrefs.json")));
	}
}
