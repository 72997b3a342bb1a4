/*
 * Plays the game's start, from the splash to the start menu, through the host's commands, and
 * checks screen text, PlayerPrefs and the save file. The settings tests cycle language, sound and
 * controller and read back what each change stores. Restarts with keepSave show that money and the
 * chosen language last into the next start. The tests at the end call GameControl's language, tag
 * and device helpers directly on a started game.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The start of the game and the start menu, played through the host's commands.
public class StartMenuTests
{
	/// <summary>
	/// The path lies under the start's own save folder, which Play.Start points at a new temporary
	/// directory unless keepSave is set.
	/// </summary>
	static string SaveFile { get { return Path.Combine(Application.persistentDataPath, "800efv0237.bin"); } }

	// Starts the game and waits through the splash screen into the start menu.
	static void StartMenu(bool touch = false, bool keepSave = false)
	{
		Play.Start(touch, keepSave);
		Play.Do("wait 4");
	}

	[Fact]
	public void GameStartsWithSplashThenMenu()
	{
		Play.Start();
		// At 1.5 s the splash is still up, so the logo can be checked at its scale.
		Assert.Contains("Logo at (0, 0, 0) scale (16.9", Play.Do("wait 1.5", "show Logo"));
		// 1.5 + 2.5 = 4 s reaches the start menu, which is why StartMenu waits 4.
		string screen = Play.Do("wait 2.5", "screen");
		Assert.Contains("scene StartMenu", screen);
		Assert.Contains("PlayGameBtn: Play", screen);
		Assert.Contains("ShowExitRequestWindow: Exit", screen);
		Assert.Contains("sprite menu-play-en", Play.Do("show PlayGameBtn"));
		// The first start already writes a save file and stores "en" as the language.
		Assert.True(File.Exists(SaveFile));
		Assert.Equal("en", PlayerPrefs.GetString("Options.Language"));
	}

	[Fact]
	public void LanguageSwitchesAndIsKept()
	{
		StartMenu();
		string screen = Play.Do("click SettingsBtn", "click ChangeLanguageBtn", "wait 0.5", "screen");
		Assert.Contains("ChangeLanguageBtn: Язык", screen);
		Assert.Contains("LanguageComment: Русский", screen);
		Assert.Contains("LanguageRussianIcon at", Play.Do("show LanguageRussianIcon"));
		Assert.Equal("ru", PlayerPrefs.GetString("Options.Language"));
		Assert.Contains("PlayGameBtn: Играть", Play.Do("click ExitSettingsBtn", "screen"));
		Assert.Contains("sprite menu-play-ru", Play.Do("show PlayGameBtn"));
		// The next start opens in the kept language.
		Play.Do("quit");
		StartMenu(keepSave: true);
		Assert.Contains("PlayGameBtn: Играть", Play.Do("screen"));
	}

	[Fact]
	public void SoundCyclesOffOnEffectsOnly()
	{
		StartMenu();
		Play.Do("click SettingsBtn");
		// The cycle runs from on (1) to effects only (0.5), then off (0), then back to 1.
		Assert.Contains("SoundComment: Sound effects only", Play.Do("click ChangeSoundBtn", "wait 0.5", "screen"));
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("Options.SoundLevel"));
		Assert.Contains("SoundComment: Sound off", Play.Do("click ChangeSoundBtn", "wait 0.5", "screen"));
		Assert.Equal(0f, PlayerPrefs.GetFloat("Options.SoundLevel"));
		Assert.Contains("SoundOffIcon at", Play.Do("show SoundOffIcon"));
		Assert.Contains("SoundComment: Sound and music on", Play.Do("click ChangeSoundBtn", "wait 0.5", "screen"));
		Assert.Equal(1f, PlayerPrefs.GetFloat("Options.SoundLevel"));
	}

	[Fact]
	public void ControllerDeviceWithTouchCyclesEveryDevice()
	{
		// On a touch device all five devices are offered; the first shown is the D-pad.
		StartMenu(touch: true);
		Assert.Contains("sprite dpad-icon", Play.Do("click SettingsBtn", "show ControllerIcon"));
		string[] icons = { "joystick-icon", "touchpad-icon", "tilt-control-icon", "keyboard-icon", "dpad-icon" };
		foreach (string icon in icons)
			Assert.Contains("sprite " + icon, Play.Do("click ChangeControllerBtn", "show ControllerIcon"));
		Assert.Contains("ControllerComment: Controls: D-pad", Play.Do("wait 0.5", "screen"));
		// The D-pad is stored as the JoystickArrowKeys value.
		Assert.Equal((int)GameControllerDevice.JoystickArrowKeys, PlayerPrefs.GetInt("Options.ControllerDevice"));
	}

	[Fact]
	public void ResetProgressAfterConfirmation()
	{
		StartMenu();
		GameControl.control.playerData.money = 999;
		Assert.Contains("Button1: Reset", Play.Do("click SettingsBtn", "click ShowResetDataBtn", "screen"));
		// Button2 cancels the reset, so the 999 is kept.
		Assert.DoesNotContain("DialogText", Play.Do("click Button2", "screen"));
		Assert.Equal(999, GameControl.control.playerData.money);
		Assert.Contains("ResetDataComment: Progress reset", Play.Do("click ShowResetDataBtn", "click Button1", "wait 0.5", "screen"));
		// A reset returns money to the starting 250.
		Assert.Equal(250, GameControl.control.playerData.money);
	}

	[Fact]
	public void IntroAboutAndStorePages()
	{
		StartMenu();
		Assert.Contains("IntroTextEn: The mining company", Play.Do("click ShowIntroBtn", "screen"));
		string before = Play.Do("show LongText");
		string scrolled = Play.Do("wait 3", "show LongText");
		Assert.NotEqual(before, scrolled);
		// A drag stops the automatic scroll and moves the text.
		string dragged = Play.Do("drag TouchArea 0 270 0.5", "show LongText");
		Assert.NotEqual(scrolled, dragged);
		// The text does not move during the wait, which shows the drag stopped the automatic
		// scroll.
		Assert.Equal(dragged, Play.Do("wait 1", "show LongText"));
		Assert.Contains("PlayGameBtn: Play", Play.Do("click IntroExitBtn", "screen"));

		Assert.Contains("LongTextAbout: A space mining game.\nBuild 1.0", Play.Do("click SettingsBtn", "click AboutGameBtn", "screen"));
		Assert.Contains("ChangeLanguageBtn: Language", Play.Do("click AboutExitBtn", "screen"));

		Assert.Contains("DialogText: The store is coming soon!", Play.Do("click ExitSettingsBtn", "click GameStoreBtn", "screen"));
		Assert.DoesNotContain("DialogText", Play.Do("click Button3", "screen"));
	}

	[Fact]
	public void ExitAsksThenSavesAndQuits()
	{
		StartMenu();
		Assert.Contains("DialogText: Do you really want to quit the game?", Play.Do("key Escape", "screen"));
		Assert.DoesNotContain("DialogText", Play.Do("click Button2", "screen"));
		Assert.False(Engine.HasQuit);
		// The save file is deleted first, so finding it afterwards shows that exit wrote it.
		File.Delete(SaveFile);
		Assert.Contains("Game Saved.", Play.Do("click ShowExitRequestWindow", "click Button1"));
		Assert.True(Engine.HasQuit);
		Assert.True(File.Exists(SaveFile));
	}

	[Fact]
	public void ProgressIsSavedOnExitAndLoadedAtNextStart()
	{
		StartMenu();
		GameControl.control.playerData.money = 777;
		Play.Do("quit");
		StartMenu(keepSave: true);
		// Exit saved the 777, and the restart loads it.
		Assert.Equal(777, GameControl.control.playerData.money);
	}

	[Fact]
	public void PlayLoadsTheStarMap()
	{
		StartMenu();
		Assert.Contains("scene SelectLevelScene", Play.Do("click PlayGameBtn", "screen"));
	}

	[Fact]
	public void ReplaceTagsTranslatesKeysAndFillsTags()
	{
		Play.Start();
		Dictionary<string, string> tags = new Dictionary<string, string> { { "n", "3" } };
		// A key with no translation and a tag with no value are both left as written.
		Assert.Equal("Yes 3 [[No.Such]] {m}", GameControl.control.ReplaceTags("[[Exit.Yes]] {n} [[No.Such]] {m}", tags));
		PlayerPrefs.SetString("Options.Language", "ru");
		GameControl.control.getLangMan().ChangeLanguage("ru");
		Assert.Equal("Да, Нет", GameControl.control.ReplaceTags("[[Exit.Yes]], [[Exit.No]]"));
	}

	[Fact]
	public void BestTranslatedPartFollowsLanguage()
	{
		Play.Start();
		Assert.Equal("Yes", GameControl.control.GetBestTranslatedPart("Yes|Да"));
		Assert.Equal("plain", GameControl.control.GetBestTranslatedPart("plain"));
		PlayerPrefs.SetString("Options.Language", "ru");
		Assert.Equal("Да", GameControl.control.GetBestTranslatedPart("Yes|Да"));
	}

	[Fact]
	public void NextLanguageAfterAnUnknownLanguageStartsTheListAgain()
	{
		Play.Start();
		GameControl gc = GameControl.control;
		gc.getLangMan();
		PlayerPrefs.SetString("Options.Language", "de");
		// "de" is not in the language list, so NextLanguage starts the list again at "en".
		gc.NextLanguage();
		Assert.Equal("en", gc.getCurrentLanguage());
	}

	[Fact]
	public void DeviceListAndCycling()
	{
		Play.Start();
		GameControl gc = GameControl.control;
		// Without touch only the keyboard is offered, so cycling stays on it.
		Assert.Equal(new List<GameControllerDevice> { GameControllerDevice.Keyboard }, gc.getAvailableControllerDevices());
		gc.NextControllerDevice();
		Assert.Equal(GameControllerDevice.Keyboard, gc.currentControllerDevice);
	}
}
