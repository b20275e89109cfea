// Stand-in for the analytics SDK (event and stage logging): records nothing.
public static class DWATTHelper
{
	public static void logEvent(string ev, params object[] args) {}
	public static void startStageEvent(string stage) {}
	public static void endStageEvent(bool success, int stars) {}
}
