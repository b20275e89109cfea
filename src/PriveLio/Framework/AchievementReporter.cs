/// <summary>
/// Reports achievement and leaderboard progress to the social platform, which only takes reports
/// from a signed-in player; nobody is signed in here, so nothing is sent.
/// </summary>
public static class AchievementReporter
{
	static bool Online()
	{
		return PriveLio.Context.SocialPlatformBase.Authenticated;
	}

	public static void FirstPlay() { if (Online()) SyncSocial(); }
	public static void Star3Count() { if (Online()) SyncSocial(); }
	public static void ClearPackage() { if (Online()) SyncSocial(); }
	public static void UseItemCount() { if (Online()) SyncSocial(); }
	public static void BubblePopCount() { if (Online()) SyncSocial(); }
	public static void SyncSocial() { }
	public static void SyncLeader() { }
}
