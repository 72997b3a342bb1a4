// Stand-in for the Unity engine's Application (UnityEngine): paths, identity and quitting.
namespace UnityEngine
{
	public static class Application
	{
		public static string dataPath { get { return Engine.DataPath; } }
		public static string persistentDataPath { get { return Engine.PersistentDataPath; } }
		public static bool isEditor { get { return false; } }
		public static string version { get { return "1.0"; } }
		public static string productName { get { return "Game"; } }
		public static int targetFrameRate { get; set; } = -1;

		// Quits at the end of the current frame (at once outside a frame); OnApplicationQuit runs.
		public static void Quit()
		{
			Engine.quitRequested = true;
			if (!Engine.inFrame)
				Engine.Quit();
		}
	}
}
