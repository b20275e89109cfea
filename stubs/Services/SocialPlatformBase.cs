// Stand-in for the sign-in/achievements platform (Game Center / Google Play Games): never signed in.
using System;

namespace PriveLio.Context
{
	public class SocialPlatformBase
	{
		public static bool Authenticated { get { return false; } }

		public static void Authenticate(Action<bool> cb = null) { cb?.Invoke(false); }
		public static void ShowAchievementsUI() {}
		public static void ShowLeaderboardUI() {}
	}
}

namespace Context
{
	public class SocialPlatformBase : PriveLio.Context.SocialPlatformBase {}
}
