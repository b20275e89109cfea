// Stand-in for in-app billing (store purchases): answers unpaid unless a test sets paid.
using System;

namespace PriveLio.Context
{
	public static class Billing
	{
		public static bool paid;

		public static void Purchase(string productId, Action<bool> done) { done(paid); }
		public static void Restore(Action<bool> done) { done(false); }
	}
}
