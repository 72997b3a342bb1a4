// The scene StartMenu: StartMenuScript with its pages (main, settings, intro, about), wired as the scene would be.
using System.Xml;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	// A Button whose caption is a Text on the same object.
	static GameObject TextButton(string name, Transform parent, Object target, string method, string text)
	{
		GameObject go = Button(name, parent, target, method);
		go.AddComponent<Text>().text = text;
		return go;
	}

	// A label the scene keeps in the current language (a main or intro page text the scripts never fill).
	static GameObject Localized(GameObject go, string key)
	{
		go.AddComponent<SmartLocalization.Editor.LocalizedText>().localizedKey = key;
		return go;
	}

	// A settings comment: a TextMesh Pro label, hidden until its TextMeshFadeOut runs.
	static GameObject Comment(string name, Transform parent)
	{
		GameObject go = TmpLabel(name, parent, "");
		go.GetComponent<TextMeshProUGUI>().color = new Color(1f, 1f, 1f, 0f);
		TextMeshFadeOut fade = go.AddComponent<TextMeshFadeOut>();
		fade.initialColor = Color.white;
		fade.timeFadeIn = 0.25f;
		return go;
	}

	// A blank image sprite of that name (menu art whose words differ by language).
	static Sprite BlankSprite(string name, int width, int height)
	{
		Sprite s = Sprite.Create(new Texture2D(width, height), new Rect(0f, 0f, width, height), new Vector2(0.5f, 0.5f), 100f);
		s.name = name;
		return s;
	}

	// The text of a key in one language, as the scene holds it for the page shown in that language.
	static string Translation(string language, string key)
	{
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(((TextAsset)Resources.Load("Language." + language, typeof(TextAsset))).text);
		return doc.SelectSingleNode("//data[@name='" + key + "']/value").InnerText;
	}

	static void StartMenu()
	{
		Persistent();
		// The menu's localized labels read the player's language, which GameControl loads on first use.
		GameControl.control.getLangMan();
		MainCamera();
		GameObject backgroundCamera = new GameObject("BackgroundCamera");
		backgroundCamera.AddComponent<Camera>();

		GameObject go = new GameObject("StartMenu");
		go.SetActive(false);
		StartMenuScript menu = go.AddComponent<StartMenuScript>();
		menu.backgroundCamera = backgroundCamera;
		menu.menuMusic = Sound("MenuMusic", go.transform);
		menu.buttonSound1 = Sound("ClickSound", go.transform);

		// Main page: three menu items drawn in the chosen language, the store and the exit.
		GameObject main = Ui("MainCanvas", null);
		menu.mainCanvas = main;
		string[] items = { "PlayGameBtn", "SettingsBtn", "ShowIntroBtn" };
		string[] keys = { "MainMenu.Play", "MainMenu.Settings", "MainMenu.Intro" };
		string[] art = { "menu-play", "menu-settings", "menu-intro" };
		menu.menuItems = new GameObject[3];
		menu.menuItems_en = new Sprite[3];
		menu.menuItems_ru = new Sprite[3];
		for (int i = 0; i < 3; i++)
		{
			menu.menuItems[i] = Localized(TextButton(items[i], main.transform, menu, items[i], ""), keys[i]);
			menu.menuItems_en[i] = BlankSprite(art[i] + "-en", 256, 64);
			menu.menuItems_ru[i] = BlankSprite(art[i] + "-ru", 256, 64);
		}
		menu.mainTexts = new GameObject[]
		{
			menu.menuItems[0], menu.menuItems[1], menu.menuItems[2],
			Localized(TextButton("GameStoreBtn", main.transform, menu, "GameStoreBtn", ""), "MainMenu.Store"),
			Localized(TextButton("ShowExitRequestWindow", main.transform, menu, "ShowExitRequestWindow", ""), "MainMenu.Exit")
		};

		// Settings page: `[[key]]` templates the script fills, icons and the comments.
		GameObject settings = Ui("SettingsCanvas", null);
		Transform st = settings.transform;
		menu.settingsCanvas = settings;
		menu.settingsTexts = new GameObject[]
		{
			Label("SettingsHeader", st, "[[Settings.Header]]"),
			TextButton("ChangeLanguageBtn", st, menu, "ChangeLanguageBtn", "[[Settings.Language]]"),
			TextButton("ChangeSoundBtn", st, menu, "ChangeSoundBtn", "[[Settings.Sound]]"),
			TextButton("ChangeControllerBtn", st, menu, "ChangeControllerBtn", "[[Settings.Controller]]"),
			TextButton("ShowResetDataBtn", st, menu, "ShowResetDataBtn", "[[Settings.ResetData]]"),
			TextButton("AboutGameBtn", st, menu, "AboutGameBtn", "[[Settings.About]]"),
			TextButton("ExitSettingsBtn", st, menu, "ExitSettingsBtn", "[[Settings.Back]]")
		};
		menu.languageSettingsEnglishIcon = Picture("LanguageEnglishIcon", st);
		menu.languageSettingsRussianIcon = Picture("LanguageRussianIcon", st);
		menu.soundSettingsOnIcon = Picture("SoundOnIcon", st);
		menu.soundSettingsOffIcon = Picture("SoundOffIcon", st);
		menu.controllerIcon = Picture("ControllerIcon", st);
		menu.languageSettingsComment = Comment("LanguageComment", st);
		menu.soundSettingsComment = Comment("SoundComment", st);
		menu.controlSettingsComment = Comment("ControllerComment", st);
		menu.resetDataSettingsComment = Comment("ResetDataComment", st);

		// Intro page: the long text (one per language) scrolls over two background screens.
		GameObject intro = Ui("IntroCanvas", null);
		menu.introCanvas = intro;
		menu.backgroundScreen1 = Picture("BackgroundScreen1", intro.transform);
		menu.backgroundScreen2 = Picture("BackgroundScreen2", intro.transform);
		menu.longText = Ui("LongText", intro.transform);
		((RectTransform)menu.longText.transform).sizeDelta = new Vector2(640f, 960f);
		menu.introTextEn = Label("IntroTextEn", menu.longText.transform, Translation("en", "Intro.Text"));
		menu.introTextRu = Label("IntroTextRu", menu.longText.transform, Translation("ru", "Intro.Text"));
		Localized(TextButton("IntroExitBtn", intro.transform, menu, "IntroExitBtn", ""), "Intro.Back");

		// About page: templates with {build}.
		GameObject about = Ui("AboutCanvas", null);
		menu.aboutCanvas = about;
		GameObject header = Label("AboutHeader", about.transform, "[[About.Header]]");
		menu.longTextAbout = Label("LongTextAbout", about.transform, "[[About.Text]]");
		((RectTransform)menu.longTextAbout.transform).sizeDelta = new Vector2(640f, 720f);
		menu.aboutTexts = new GameObject[]
		{
			header,
			menu.longTextAbout,
			TextButton("AboutExitBtn", about.transform, menu, "AboutExitBtn", "[[About.Back]]")
		};

		// The drag area over the intro and about pages.
		GameObject touch = Ui("TouchArea", null);
		TouchArea area = touch.AddComponent<TouchArea>();
		area.onTouch.AddPersistentListener(menu, "OnIntroSlideTouch");
		area.onMove.AddListener(menu.OnIntroSlideMove);
		menu.easyTouchControlCanvas = touch;

		go.SetActive(true);
	}
}
