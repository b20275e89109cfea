// Progression: the level after this one in the same package, or null after the last.
public static class LevelInfo
{
	public static Data.Level NextLevel(Data.Package package, Data.Level level)
	{
		int next = level.num + 1;
		return next < package.levels.Length ? package.levels[next] : null;
	}
}
