using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Daily reward timing, read from the PlayerPrefs keys the daily popups write: "REWARD_START"
/// (first calendar open, DateTime.ToString()), "REWARD_0".."REWARD_6" ("REWARD" once granted) and
/// "dailyRewardDate" (next bubble-board claim, "yyyy/MM/dd HH:mm:ss"). Plus the local reminder
/// notifications, which are an OS service: no-ops here.
/// </summary>
public static class BunnyPopAlarm
{
	/// <summary>Today's day (0..6) of the 7-day calendar if its reward is still unclaimed, else -1.
	/// 0 when the calendar was never opened.</summary>
	public static int GetValidDailyDate()
	{
		int? day = CalendarDay();
		if (day == null)
			return 0;
		if (day < 0 || day >= 7 || PlayerPrefs.GetString("REWARD_" + day, "NONE") != "NONE")
			return -1;
		return day.Value;
	}

	/// <summary>The 7-day calendar is over (7 or more days since it was first opened).</summary>
	public static bool IsExpiredSevenDaysDailyReward()
	{
		return CalendarDay() >= 7;
	}

	/// <summary>Whole days since the calendar was first opened, or null when it never was.</summary>
	static int? CalendarDay()
	{
		string start = PlayerPrefs.GetString("REWARD_START", "NONE");
		return start == "NONE" ? null : (DateTime.Now - DateTime.Parse(start)).Days;
	}

	/// <summary>The daily bubble board may be played: never played, or its next claim time has come.</summary>
	public static bool IsDailyRewardChance()
	{
		string next = PlayerPrefs.GetString("dailyRewardDate", "");
		return next == "" || DateTime.ParseExact(next, "yyyy/MM/dd HH:mm:ss", CultureInfo.CurrentCulture) <= DateTime.Now;
	}

	/// <summary>Local reminder notification: an OS service, no-op stand-in.</summary>
	public static void RegisterAlarm()
	{
	}

	/// <summary>Cancels the local reminder notifications: no-op stand-in.</summary>
	public static void AllUnRegister()
	{
	}
}
