// Stand-in for push notifications (remote notification service): registering does nothing.
namespace PriveLio.Context
{
	public static class RemoteNotification
	{
		public static void SetRemote(bool on) {}
	}
}
