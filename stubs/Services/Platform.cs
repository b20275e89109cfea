// Stand-in for the native platform layer (system alert dialog, store type): logs the alert and answers OK.
using System;
using UnityEngine;

namespace PriveLio
{
	public enum StoreType { Apple, Google }

	public static class Platform
	{
		public static string lastAlert;

		public static class Info
		{
			public static StoreType storeType = StoreType.Google;
		}

		public static void SystemAlert(string title, string msg, string ok, Action<bool> okAction = null)
		{
			lastAlert = title + ": " + msg;
			Debug.Log("alert " + lastAlert + " [" + ok + "]");
			okAction?.Invoke(true);
		}
	}
}
