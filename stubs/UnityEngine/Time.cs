// Stand-in for the Unity engine's Time (UnityEngine): simulated frame time, 1/30 s a frame scaled by timeScale.
namespace UnityEngine
{
	public static class Time
	{
		internal static double timeD;
		internal static double realD;
		internal static int frameCount;

		public static float time { get { return (float)timeD; } }
		public static float deltaTime { get; internal set; } = Engine.FrameSeconds;
		public static float fixedDeltaTime { get; set; } = Engine.FrameSeconds;
		public static float timeScale { get; set; } = 1f;
		// Unscaled simulated seconds since the start.
		public static float realtimeSinceStartup { get { return (float)realD; } }

		internal static void Reset()
		{
			timeD = 0;
			realD = 0;
			frameCount = 0;
			deltaTime = Engine.FrameSeconds;
			fixedDeltaTime = Engine.FrameSeconds;
			timeScale = 1f;
		}
	}
}
