// Stand-in for the Unity engine's Screen and SleepTimeout (UnityEngine): a fixed-size screen.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; internal set; } = 1920;
		public static int height { get; internal set; } = 1080;
		public static int sleepTimeout { get; set; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}
}
