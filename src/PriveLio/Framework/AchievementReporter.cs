/// <summary>
/// Reports achievement and leaderboard progress to the social platform, which only takes reports
/// from a signed-in player; nobody is signed in here, so nothing is sent.
/// </summary>
public static class AchievementReporter
{
	public static void FirstPlay() { }
	public static void Star3Count() { }
	public static void ClearPackage() { }
	public static void UseItemCount() { }
	public static void BubblePopCount() { }
	public static void SyncSocial() { }
	public static void SyncLeader() { }
}
