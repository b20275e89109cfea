// Stand-in for the ad network (interstitial ads): no ad is ever shown.
using System;

namespace PriveLio.Context
{
	public static class AdManager
	{
		public static void ShowInterstitial(string placement, bool flag, Action<bool> done) { done(false); }
	}
}
