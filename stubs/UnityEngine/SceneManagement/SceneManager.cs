// Stand-in for the Unity engine's SceneManager (UnityEngine.SceneManagement): loads the scenes the host registered.
namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		// Loads at the end of the frame; a name with no registered scene is logged and nothing changes.
		public static void LoadScene(string sceneName)
		{
			if (!Engine.HasScene(sceneName))
			{
				Engine.LogMissingScene(sceneName);
				return;
			}
			Engine.RequestScene(sceneName);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			if (!Engine.HasScene(sceneName))
			{
				Engine.LogMissingScene(sceneName);
				return null;
			}
			AsyncOperation op = new AsyncOperation();
			op.sceneName = sceneName;
			Engine.RequestSceneAsync(op);
			return op;
		}
	}
}
