/*
 * Checks where Play on the title screen leads, and runs the Host program as a separate process
 * against a script file to test its command-line options. Host saves go to a folder passed with
 * --data.
 */
using System.Diagnostics;
using System.IO;
using Xunit;

public class TitleTests
{
	[Fact]
	public void PlayFromTitleGoesStraightIntoTheFirstLevel()
	{
		using var game = new GameSession();
		string screen = game.Do("tap OnClickPlay");
		Assert.Contains("scene: PlayScene", screen);
		Assert.Contains("remainCount: 30", screen);
		Assert.False(GameSession.Data.packages[0].levels[0].record.locked);
		// Only the tutorial's first-play flag is cleared by starting the level. The user's
		// first-play flag stays set.
		Assert.True(GameSession.Data.userdata.record.isFirstPlay);
		Assert.False(GameSession.Data.tutorialdata.record.isFirstPlay);
	}

	[Fact]
	public void PlayAfterClearingTheFirstLevelOpensTheMap()
	{
		using var game = new GameSession();
		// The first level is marked cleared directly in the save data, with no level played.
		GameSession.Data.packages[0].levels[0].record.isClear = true;
		string screen = game.Do("tap OnClickPlay");
		Assert.Contains("scene: LevelScene", screen);
		Assert.DoesNotContain("ReadyPopup", screen);
	}

	/// <summary>The host as a player starts it: saves go to --data, OK on the exit popup ends it,
	/// a scene name as first argument opens that scene.</summary>
	[Fact]
	public void HostRunsFromTheCommandLine()
	{
		using var game = new GameSession();
		string data = Path.Combine(game.Folder, "data");
		string output = Host(game.Folder, "--data " + data,
			"tap OnClickMenu", "tap OnClickSettingBgm", "back", "back", "tap OnClickOk", "tap OnClickMenu", "tap OnClickSettingBgm");
		Assert.StartsWith("scene: MainScene", output);
		Assert.Contains("popup: ExitPopup", output);
		// The output ends with the OK tap, so none of the commands after it ran.
		Assert.EndsWith("> tap OnClickOk\nscene: MainScene\n", output);
		// The options are stored as an escaped JSON string inside PlayerPrefs.json, hence the
		// escaped quotes.
		Assert.Contains("\\\"bgm\\\":false", File.ReadAllText(Path.Combine(data, "PlayerPrefs.json")));

		// The second run reuses the same data folder.
		Assert.StartsWith("scene: EditScene", Host(game.Folder, "EditScene --data " + data, "look"));
	}

	static string Host(string folder, string args, params string[] commands)
	{
		string script = Path.Combine(folder, "script.txt");
		File.WriteAllLines(script, commands);
		var start = new ProcessStartInfo("dotnet", Path.Combine(System.AppContext.BaseDirectory, "Host.dll") + " " + args + " --script " + script)
			{ WorkingDirectory = folder, RedirectStandardOutput = true };
		using Process host = Process.Start(start);
		// Carriage returns are removed so the "\n"-based assertions hold on every platform.
		string output = host.StandardOutput.ReadToEnd().Replace("\r", "");
		// Output is read to the end before waiting, so the child cannot block on a full output
		// pipe.
		host.WaitForExit();
		Assert.Equal(0, host.ExitCode);
		return output;
	}
}
