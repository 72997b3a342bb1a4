// Stand-in for the loading-screen script LoadingScreenManager: loads the scene asynchronously and switches to it once loaded.
using UnityEngine.SceneManagement;

public static class LoadingScreenManager
{
	public static void LoadScene(string sceneName)
	{
		// allowSceneActivation stays true, so the scene becomes active as soon as it has loaded.
		SceneManager.LoadSceneAsync(sceneName);
	}
}
