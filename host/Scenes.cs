// The host's scene builders: each makes the objects a scene's scripts name, wired as the scene would be.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	public static void Register()
	{
		Engine.RegisterScene("SplashScreen", SplashScreen);
		Engine.RegisterScene("StartMenu", StartMenu);
		RegisterPrefabs();
		Engine.RegisterScene("SelectLevelScene", SelectLevelScene);
		Engine.RegisterScene("SceneAsteroid", SceneAsteroid);
		RegisterAsteroidPrefabs();
	}

	// A UI object with a RectTransform under parent (local pose kept).
	public static GameObject Ui(string name, Transform parent)
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		if (parent != null)
			go.transform.SetParent(parent, false);
		return go;
	}

	// A UI object with an Image.
	public static GameObject Picture(string name, Transform parent)
	{
		GameObject go = Ui(name, parent);
		go.AddComponent<Image>();
		return go;
	}

	public static GameObject MainCamera()
	{
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		return cam;
	}

	public static GameObject Canvas()
	{
		GameObject canvas = Ui("Canvas", null);
		((RectTransform)canvas.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
		return canvas;
	}

	// A Button whose click calls target's public method (with arg if given), as a scene wires it.
	public static GameObject Button(string name, Transform parent, Object target, string method, object arg = null)
	{
		GameObject go = Picture(name, parent);
		go.AddComponent<Button>().onClick.AddPersistentListener(target, method, arg);
		return go;
	}

	// A legacy UI label holding text (a `[[key]]` template where the scripts fill it).
	public static GameObject Label(string name, Transform parent, string text)
	{
		GameObject go = Ui(name, parent);
		go.AddComponent<Text>().text = text;
		return go;
	}

	// A TextMesh Pro UI label.
	public static GameObject TmpLabel(string name, Transform parent, string text)
	{
		GameObject go = Ui(name, parent);
		go.AddComponent<TextMeshProUGUI>().text = text;
		return go;
	}

	// An object with an AudioSource holding a clip of the given length.
	public static GameObject Sound(string name, Transform parent, float length = 1f)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.SetParent(parent, false);
		go.AddComponent<AudioSource>().clip = new AudioClip(name, length);
		return go;
	}

	// The persistent object holding GameControl and GameScenarioController: built, wired, then activated,
	// so GameControl's Awake finds its scenario set. Every scene has one; a duplicate destroys itself.
	public static void Persistent()
	{
		GameObject go = new GameObject("GameControl");
		go.SetActive(false);
		GameControl gc = go.AddComponent<GameControl>();
		gc.gameScenario = go.AddComponent<GameScenarioController>();
		go.SetActive(true);
	}

	static void SplashScreen()
	{
		Persistent();
		MainCamera();
		GameObject canvas = Canvas();
		GameObject logo = Picture("Logo", canvas.transform);
		GameObject go = new GameObject("SplashScreen");
		go.SetActive(false);
		go.AddComponent<SplashScreen>().logo = logo;
		go.SetActive(true);
	}
}
