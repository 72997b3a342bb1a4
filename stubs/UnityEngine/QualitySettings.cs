// Stand-in for the Unity engine's QualitySettings (UnityEngine): values are kept, nothing is rendered.
namespace UnityEngine
{
	public static class QualitySettings
	{
		public static int GetQualityLevel() { return 5; }
		public static int vSyncCount { get; set; } = 1;
		public static int antiAliasing { get; set; }
		public static int shadowCascades { get; set; }
		public static float shadowDistance { get; set; }
	}
}
