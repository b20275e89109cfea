/*
 * Drives the level editor scene by commands and checks the package files it writes into the
 * session's scratch copy of the level data. After each action the tests read the file back with
 * Levels, so they check what was saved rather than the editor's memory, and they read the editor
 * itself through its root object. The panel's levelIndex counts from 1 while the file's array
 * counts from 0, as index 2 matching Levels[1] shows.
 */
using System.IO;
using System.Linq;
using PriveLio;
using Xunit;

public class EditorTests
{
	/// <summary>
	/// Found through the scene root, so this is only valid while EditScene is loaded.
	/// </summary>
	static EditSceneHandler Editor => Scene.Root("EditScene").GetComponent<EditSceneHandler>();

	static string PackageFile(GameSession game, string name = "episode1")
	{
		// The path lies inside the session's scratch folder, so writes never reach the
		// repository's data.
		return Path.Combine(game.Folder, "Assets/Data/text/" + name + "_package.txt");
	}

	static Data.Level[] Levels(GameSession game, string name = "episode1")
	{
		return JsonFx.Json.JsonReader.Deserialize<Data.Level[]>(File.ReadAllText(PackageFile(game, name)));
	}

	[Fact]
	public void EditorLoadsALevelAndPaintsWithABrush()
	{
		using var game = new GameSession(start: "EditScene");
		game.Do("tap OnClickNext conditions");
		EditLevelConditions panel = Editor.conditions;
		// One tap of next moves from the first level to the second: the panel reads 2 while its
		// board matches Levels[1].
		Assert.Equal(2, panel.levelIndex);
		Assert.Equal(EditClearType.GetBaby, panel.clearType);
		Assert.Equal(3, panel.babyCount);
		Assert.Equal(25, panel.move);
		Assert.True(Editor.babyObjs[0].activeSelf);
		Assert.Equal(Levels(game)[1].bubbles.Length, Editor.editCtrl.GetBubbles().Length);

		// A press at world (0, 6) paints cell (5, 0) with the red baby brush.
		game.Do("tap OnClickRedBaby", "press 0 6", "release");
		Data.Bubble painted = Editor.editCtrl.GetBubbles().Single(b => b.x == 5 && b.y == 0);
		Assert.Equal((int)BubbleType.baby, painted.t);
		Assert.Equal((int)BubbleColor.red, painted.c);

		game.Do("tap OnClickClear");
		Assert.Empty(Editor.editCtrl.GetBubbles());
	}

	[Fact]
	public void EditorSavesAndRearrangesThePackage()
	{
		using var game = new GameSession(start: "EditScene");
		// Saving writes the new move count into the file's entry 1, the level the panel shows as
		// 2.
		game.Do("tap OnClickNext conditions", "set EditLevelConditions.move 17", "tap OnClickSave conditions");
		Assert.Equal(17, Levels(game)[1].clearCondition.moveCount);

		// New appends an empty ninth level and selects it as 9.
		game.Do("tap OnClickNew conditions");
		Assert.Equal(9, Levels(game).Length);
		Assert.Empty(Levels(game)[8].bubbles);
		Assert.Equal(9, Editor.conditions.levelIndex);

		// Add with level 1 selected inserts an empty level in front, pushing the former first
		// level (57 bubbles) to entry 1.
		game.Do("set EditLevelConditions.levelIndex 1", "tap OnClickAdd conditions");
		Data.Level[] levels = Levels(game);
		Assert.Equal(10, levels.Length);
		Assert.Empty(levels[0].bubbles);
		Assert.Equal(57, levels[1].bubbles.Length);

		// Change swaps the selected first level with the third: the 17-move level moves to the
		// front, the empty one to entry 2, and the panel now shows 17 moves.
		game.Do("set EditLevelConditions.otherIndex 3", "tap OnClickChange conditions");
		levels = Levels(game);
		Assert.Equal(17, levels[0].clearCondition.moveCount);
		Assert.Empty(levels[2].bubbles);
		Assert.Equal(17, Editor.conditions.move);

		// Copy with other index 2 overwrites the selected level with level 2, so the first two
		// entries both hold 57 bubbles.
		game.Do("set EditLevelConditions.otherIndex 2", "tap OnClickCopy conditions");
		levels = Levels(game);
		Assert.Equal(57, levels[0].bubbles.Length);
		Assert.Equal(57, levels[1].bubbles.Length);

		// Delete removes the selected level, renumbers the rest 0 to 8 and leaves the editor on a
		// 57-bubble level.
		game.Do("tap OnClickDelete conditions");
		levels = Levels(game);
		Assert.Equal(9, levels.Length);
		Assert.Empty(levels[1].bubbles);
		Assert.Equal(Enumerable.Range(0, 9), levels.Select(l => l.num));
		Assert.Equal(57, Editor.editCtrl.GetBubbles().Length);

		// New creates the package that does not exist yet; deleting its only level leaves an empty
		// array and index 0.
		game.Do("set EditLevelConditions.packageName solo", "tap OnClickNew conditions", "tap OnClickDelete conditions");
		Assert.Empty(Levels(game, "solo"));
		Assert.Equal(0, Editor.conditions.levelIndex);
	}

	[Fact]
	public void EditorPlayTestsTheLevelAndReturns()
	{
		using var game = new GameSession(start: "EditScene");
		// Playing from the editor saves first: the 12 moves appear both in the file and on the
		// play screen.
		string screen = game.Do("set EditLevelConditions.move 12", "tap OnClickPlay");
		Assert.Contains("scene: PlayScene", screen);
		Assert.Contains("remainCount: 12", screen);
		Assert.Equal(12, Levels(game)[0].clearCondition.moveCount);

		// Back then OK leaves the level and returns to the editor with the setting kept.
		screen = game.Do("wait 3", "back", "tap OnClickOk");
		Assert.Contains("scene: EditScene", screen);
		Assert.Equal(12, Editor.conditions.move);
	}

	// A two-bubble red level with red shooters: one shot clears it. Cleared in the middle of the
	// package, the next level follows in place; after the last level the editor comes back.
	[Theory]
	[InlineData(7, "scene: PlayScene")]
	[InlineData(8, "scene: EditScene")]
	public void PlayTestClearGoesOnThroughThePackage(int index, string after)
	{
		using var game = new GameSession(start: "EditScene");
		// The two presses at height 6 paint the two red bubbles after the board is cleared, and
		// the fixed shooter colours make both shots red.
		game.Do("set EditLevelConditions.levelIndex " + index, "tap OnClickLoad conditions", "tap OnClickClear",
			"set EditLevelConditions.clearType AllBurst", "set EditLevelConditions.color red",
			"set EditLevelConditions.fixedBubble red,red", "tap OnClickRed", "press 0 6", "release", "press 1 6", "release", "tap OnClickPlay");
		string screen = game.Do("wait 3", "press 0.5 4", "drag 0.5 4", "release", "wait 8");
		Assert.Contains("popup: ClearPopup", screen);
		screen = game.Do("tap OnClickNext");
		Assert.Contains(after, screen);
		// The panel's index 7 is the level with num 6, so the level that follows has num 7.
		if (index == 7)
			Assert.Equal(7, GameSession.Data.currentLevel.num);
	}

	// Each rule that fails an update shows its alert and leaves the package file as it was.
	[Theory]
	[InlineData("보드", "tap OnClickClear")]
	[InlineData("컬러 중복", "set EditLevelConditions.color red,green,blue,red")]
	[InlineData("아이템 중복", "set EditLevelConditions.items Fire,none,Fire")]
	[InlineData("모든 버블 터트리기", "tap OnClickCarrot", "press 0 6", "release")]
	[InlineData("아기 구하기", "set EditLevelConditions.clearType GetBaby", "set EditLevelConditions.babyCount 1")]
	[InlineData("늑대 죽이기", "set EditLevelConditions.clearType KillWolf", "set EditLevelConditions.wolfTurn 3", "set EditLevelConditions.wolfBubbleCount 2")]
	[InlineData("늑대 죽이기", "set EditLevelConditions.clearType KillWolf", "tap OnClickWolf", "press 0 6", "release")]
	[InlineData("당근 모으기", "set EditLevelConditions.clearType GetCarrot", "set EditLevelConditions.carrotCount 1")]
	[InlineData("존재하지 않음", "set EditLevelConditions.color red,green,yellow")]
	public void InvalidUpdateShowsAnAlertAndWritesNothing(string alert, params string[] edit)
	{
		using var game = new GameSession(start: "EditScene");
		string before = File.ReadAllText(PackageFile(game));
		// Cleared first so that an alert left by an earlier step cannot satisfy the check; only
		// the alert's prefix up to the colon is matched.
		Platform.lastAlert = null;
		game.Do(edit);
		string screen = game.Do("tap OnClickSave conditions");
		Assert.StartsWith(alert + ":", Platform.lastAlert);
		// The file must be unchanged byte for byte.
		Assert.Equal(before, File.ReadAllText(PackageFile(game)));

		Platform.lastAlert = null;
		// Play runs the same checks: it stays in the editor and raises the same alert.
		screen = game.Do("tap OnClickPlay");
		Assert.Contains("scene: EditScene", screen);
		Assert.StartsWith(alert + ":", Platform.lastAlert);
	}

	[Fact]
	public void SaveRenumbersLevelsAndRecomputesTheFirstStar()
	{
		using var game = new GameSession(start: "EditScene");
		string file = PackageFile(game);
		// Every num gains a leading 4 (0 becomes 40, 7 becomes 47), so the save must rewrite them
		// as 0 to 7 rather than keep them.
		File.WriteAllText(file, File.ReadAllText(file).Replace("\"num\":", "\"num\":4"));
		game.Do("set EditLevelConditions.starCount 1,2000,3000", "tap OnClickMetal", "press 0 6", "release",
			"tap OnClickSave conditions");
		Data.Level[] levels = Levels(game);
		Assert.Equal(Enumerable.Range(0, 8), levels.Select(l => l.num));
		// The first star threshold, given as 1, is replaced by the sum of matchScore over the
		// board's bubble types, here 560 with the painted metal piece included.
		int star1 = levels[0].bubbles.Sum(b => BubbleScore.matchScore[(BubbleType)b.t]);
		Assert.Equal(new[] { star1, 2000, 3000 }, levels[0].boardCondition.starScore);
		Assert.Equal(560, star1);
	}

	[Fact]
	public void PortingBuildsANewPackageFromListedLevels()
	{
		using var game = new GameSession(start: "EditScene");
		// Each listed entry is a package name and a level counted from 1: episode1_1 is entry 0 of
		// episode1 and episode2_2 is entry 1 of episode2, renumbered 0 and 1 in the new package.
		game.Do("set EditLevelConditions.porting episode1_1,episode2_2", "set EditLevelConditions.portingPackage mix",
			"tap OnClickPort conditions");
		Data.Level[] mix = Levels(game, "mix");
		Assert.Equal(new[] { 0, 1 }, mix.Select(l => l.num));
		Assert.Equal(Levels(game)[0].bubbles.Length, mix[0].bubbles.Length);
		Assert.Equal(Levels(game, "episode2")[1].bubbles.Length, mix[1].bubbles.Length);
		Assert.Equal(Levels(game, "episode2")[1].clearCondition.moveCount, mix[1].clearCondition.moveCount);
	}
}
