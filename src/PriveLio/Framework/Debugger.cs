namespace PriveLio.Diagnostics
{
	public static class Debugger
	{
		/// <summary>Logs an error when the condition fails; play goes on, as in a release build.</summary>
		public static void Assert(bool condition, string message)
		{
			if (!condition)
				UnityEngine.Debug.LogError("Assert failed: " + message);
		}
	}
}
