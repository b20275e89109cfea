using System;
using JsonFx.Json;

namespace Data
{
	/// <summary>
	/// All game data: the packages listed in "packages" (one a line: name,theme,unLockStarCount,
	/// unLockCoinCount) with their levels, and the saved records. Built once by DataContainer.
	/// </summary>
	public class Root
	{
		public Package[] packages;
		public Package currentPackage;
		public Level currentLevel;
		public DataContext<UserRecord> userdata = new DataContext<UserRecord>("userdata");
		public DataContext<TutorialRecord> tutorialdata = new DataContext<TutorialRecord>("tutorialdata");
		public DataContext<OptionsRecord> options = new DataContext<OptionsRecord>("options");

		public Root()
		{
			if (!JsonFileSystem.HasVaileFileSystem())
				JsonFileSystem.SetFileSystem(new ResourceFileSystem());

			string[] lines = JsonFileSystem.Read("packages").Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
			packages = new Package[lines.Length];
			int levelNumber = 0;
			for (int i = 0; i < lines.Length; i++)
			{
				string[] fields = lines[i].Split(',', StringSplitOptions.TrimEntries);
				Package package = new Package();
				package.name = fields[0];
				package.theme = fields[1];
				package.unLockStarCount = int.Parse(fields[2]);
				package.unLockCoinCount = int.Parse(fields[3]);
				package.levels = JsonReader.Deserialize<Level[]>(JsonFileSystem.Read(package.name + "_package"));
				package.key = "package_" + package.name;
				package.record = RecordStore.Load<PackageRecord>(package.key);

				for (int j = 0; j < package.levels.Length; j++)
				{
					Level level = package.levels[j];
					level.num = j;
					level.levelNumber = levelNumber++;
					level.key = "level_" + package.name + "_" + j;
					level.record = RecordStore.Load<LevelRecord>(level.key);
				}
				packages[i] = package;
			}
		}

		/// <summary>Stars earned over all levels.</summary>
		public int StarCount()
		{
			int count = 0;
			foreach (Package package in packages)
				foreach (Level level in package.levels)
					count += level.record.starCount;
			return count;
		}
	}

	/// <summary>
	/// Shortcut used as Data.root.options / Data.root.tutorialdata: the same live objects as
	/// DataContainer&lt;Data.Root&gt;.Data. (Kept in this file: a file "root.cs" would clash with
	/// "Root.cs" on case-insensitive file systems.)
	/// </summary>
	public static class root
	{
		public static DataContext<OptionsRecord> options { get { return DataContainer<Root>.Data.options; } }
		public static DataContext<TutorialRecord> tutorialdata { get { return DataContainer<Root>.Data.tutorialdata; } }
	}
}
