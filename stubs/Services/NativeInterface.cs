// Stand-in for the native OS bridge (quit, mail composer): quits the engine, logs the mail.
using UnityEngine;

namespace PriveLio
{
	public static class NativeInterface
	{
		public static void ApplicationQuit() { Application.Quit(); }
		public static void SendFeedback(string email, object extra = null) { Debug.Log("mail to " + email); }
	}
}
