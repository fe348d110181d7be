// Stands in for the Unity engine: Screen and SleepTimeout. The screen is a fixed 1920x1080
// landscape display; sleepTimeout keeps what is set.
namespace UnityEngine
{
	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		public static int width { get { return 1920; } }
		public static int height { get { return 1080; } }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}
}
