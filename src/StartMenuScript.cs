/*
 * Drives the start menu scene: it switches between the main, settings, intro and about canvases,
 * plays a click on each button, and changes language, sound and controller settings through
 * GameControl.control. Every page change first calls hideAllCanvases, which also clears the flags
 * Update reads to scroll text automatically. Intro and about texts scroll by a 0..1 position,
 * advanced by time in Update or by drags in OnIntroSlideMove, and the intro position also
 * cross-fades two background images. Music volume follows the global sound level through an event
 * subscribed in Start and removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using SmartLocalization;
using System.Collections.Generic;
using UnityEngine.UI;

public class StartMenuScript : MonoBehaviour
{
  /// <summary>
  /// Seconds the automatic scroll takes to go from position 0 to 1.
  /// </summary>
  float introTextSpeed = 60f;

  /// <summary>
  /// Intro positions where background 1 fades in (0.25), the backgrounds cross-fade (0.5) and
  /// background 2 fades out (0.75); each transition spans swDelta on either side, e.g. 0.2 to 0.3
  /// for the first.
  /// </summary>
  float scr1_pt = 0.25f;
  float scr2_pt = 0.5f;
  float stars2 = 0.75f;
  float swDelta = 0.05f;

  float aboutTextSpeed = 60f;

  public GameObject backgroundCamera;

  public GameObject resetDataSettingsComment;
  public GameObject menuMusic;
  public GameObject buttonSound1;

  public GameObject mainCanvas;
  public GameObject settingsCanvas;
  public GameObject introCanvas;
  public GameObject aboutCanvas;


  public GameObject[] mainTexts;
  public GameObject[] settingsTexts;
  public GameObject[] aboutTexts;

  public Sprite[] menuItems_en;
  public Sprite[] menuItems_ru;
  public GameObject[] menuItems;

  public GameObject languageSettingsEnglishIcon;
  public GameObject languageSettingsRussianIcon;
  public GameObject languageSettingsComment;

  public GameObject soundSettingsOnIcon;
  public GameObject soundSettingsOffIcon;
  public GameObject soundSettingsComment;

  public GameObject controllerIcon;
  public GameObject controlSettingsComment;

  public GameObject longText;

  public GameObject easyTouchControlCanvas;
  public GameObject introTextRu;
  public GameObject introTextEn;

  public bool isIntroShown = false;
  public float currentIntroTextPosition = 0.0f;
  public bool isIntroTextAutomaticMove = false;

  public bool isAboutShown = false;
  public float currentAboutTextPosition = 0.0f;
  public bool isAboutTextAutomaticMove = false;

  public GameObject longTextAbout;

  public GameObject backgroundScreen1;
  public GameObject backgroundScreen2;

  void Start()
  {
    // Removed in OnDestroy so GameControl.control does not call back into a destroyed menu.
    GameControl.control.OnSoundLevelChanged += SetMusicVolume;

    BackgroundController.CreateInstance(backgroundCamera.transform, backgroundCamera, new Vector2(0, 0), new Vector2(-0.01f, -0.015f), true);

    setMainPage();
  }

  private void OnDestroy()
  {
    GameControl.control.OnSoundLevelChanged -= SetMusicVolume;
  }

  // Update is called once per frame
  void Update()
  {
    if (Input.GetKeyDown(KeyCode.Escape))
    {
      ShowExitRequestWindow();
    }

    if (Input.GetKeyDown(KeyCode.T))
    {
      // T switches to the TestMathParser scene from any page.
      SceneManager.LoadScene("TestMathParser");
    }

    if (isIntroShown && isIntroTextAutomaticMove)
    {
      // Dividing deltaTime by introTextSpeed makes a full scroll take introTextSpeed seconds at
      // any frame rate; setIntroTextPosition clamps the end at 1.
      setIntroTextPosition(currentIntroTextPosition + Time.deltaTime / introTextSpeed);
    }

    if (isAboutShown && isAboutTextAutomaticMove)
    {
      setAboutTextPosition(currentAboutTextPosition + Time.deltaTime / aboutTextSpeed);
    }
  }

  public void ShowExitRequestWindow()
  {
    buttonSound1.GetComponent<AudioSource>().Play();
    DialogWindowController.CreateWindow(mainCanvas.transform, "[[Exit.Confirmation]]", new string[] { "[[Exit.Yes]]",  "[[Exit.No]]" }, ShowExitRequestResult);
  }

  public bool ShowExitRequestResult(int buttonId)
  {
    Debug.Log("Pressed " + buttonId);
    buttonSound1.GetComponent<AudioSource>().Play();
    // Only id 1 exits the application; every id, including unknown ones, returns true.
    if (buttonId == 1)
    {
      GameControl.control.ExitApplication();
      return true;
    }
    else if (buttonId == 2)
    {
      return true;
    }
    else
    {
      return true;
    }

  }



  public void PlayGameBtn()
  {
    //Load next screen
    buttonSound1.GetComponent<AudioSource>().Play();
    menuMusic.GetComponent<AudioSource>().Stop();
    // Music is stopped before GameControl starts the new game.
    GameControl.control.NewGame();
  }

  public void hideAllCanvases()
  {
    mainCanvas.SetActive(false);
    settingsCanvas.SetActive(false);
    introCanvas.SetActive(false);
    aboutCanvas.SetActive(false);
    easyTouchControlCanvas.SetActive(false);
    // Clearing these flags stops Update from scrolling text on a hidden page.
    isIntroShown = false;
    isAboutShown = false;
  }

  public void SettingsBtn()
  {
    buttonSound1.GetComponent<AudioSource>().Play();
    setSettingsPage();
  }

  public void setSettingsPage()
  {
    hideAllCanvases();
    GameControl.control.FillTextTemplates(settingsTexts);

    languageSettingsEnglishIcon.SetActive(false);
    languageSettingsRussianIcon.SetActive(false);

    // The icon follows the stored preference rather than getCurrentLanguage; any value other than
    // "ru", including an unset one, shows English.
    var currentLanguage = PlayerPrefs.GetString("Options.Language");
    switch (currentLanguage)
    {
      case "ru":
        languageSettingsRussianIcon.SetActive(true);
        break;
      case "en":
        languageSettingsEnglishIcon.SetActive(true);
        break;
      default:
        languageSettingsEnglishIcon.SetActive(true);
        break;
    }

    // Only a level below 0.01 shows the off icon; the 0.5 level shows the on icon.
    if (PlayerPrefs.GetFloat("Options.SoundLevel") < 0.01f)
    {
      soundSettingsOnIcon.SetActive(false);
      soundSettingsOffIcon.SetActive(true);
    }
    else
    {
      soundSettingsOnIcon.SetActive(true);
      soundSettingsOffIcon.SetActive(false);
    }

    GameControllerDevice cd = GameControl.control.currentControllerDevice;
    GameControllerDeviceData cdd = GameControl.control.GetControllerData(cd);
    // If GetControllerData finds nothing, the icon keeps its previous sprite.
    if (cdd != null)
    {
      controllerIcon.GetComponent<Image>().sprite = cdd.icon;
    }

    settingsCanvas.SetActive(true);
  }

  public void SetMusicVolume()
  {
    float vol = GameControl.control.getGlobalVolume();
    // Music plays only above 0.75, so the 0.5 level set by ChangeSoundBtn silences music.
    menuMusic.GetComponent<AudioSource>().volume = vol > 3.0f / 4.0f ? 1.0f : 0.0f;
  }

  public void setMainPage()
  {
    SetMusicVolume();
    hideAllCanvases();
    Sprite[] currentSprites;
    var currentLanguage = GameControl.control.getCurrentLanguage();
    switch (currentLanguage)
    {
      case "ru":
        currentSprites = menuItems_ru;
        break;
      case "en":
        currentSprites = menuItems_en;
        break;
      default:
        currentSprites = menuItems_en;
        break;
    }
    // menuItems and both language sprite arrays need at least three entries.
    menuItems[0].GetComponent<Image>().sprite = currentSprites[0];
    menuItems[1].GetComponent<Image>().sprite = currentSprites[1];
    menuItems[2].GetComponent<Image>().sprite = currentSprites[2];
    mainCanvas.SetActive(true);
  }

  public void ExitSettingsBtn()
  {
    buttonSound1.GetComponent<AudioSource>().Play();
    setMainPage();
  }

  public void ChangeLanguageBtn()
  {
    buttonSound1.GetComponent<AudioSource>().Play();
    GameControl.control.NextLanguage();
    // The page is rebuilt after switching so the icons show the new language before the comment
    // text is set.
    setSettingsPage();

    var languageManager = LanguageManager.Instance;

    string langId;
    var currentLanguage = GameControl.control.getCurrentLanguage();
    switch (currentLanguage)
    {
      case "ru":
        langId = "OptionsComment.LanguageRussian";
        break;
      case "en":
        langId = "OptionsComment.LanguageEnglish";
        break;
      default:
        langId = "OptionsComment.LanguageEnglish";
        break;
    }
    string langName = languageManager.GetTextValue(langId);

    languageSettingsComment.GetComponent<TextMeshProUGUI>().text = langName;
    languageSettingsComment.GetComponent<TextMeshFadeOut>().startSequence();
  }

  public void ChangeSoundBtn()
  {
    float vol = GameControl.control.getGlobalVolume();

    // Cycles full, half, off: below 0.25 goes to 1, above 0.75 to 0.5, and anything between to 0.
    if (vol < 1.0f / 4.0f)
    {
      vol = 1.0f;
    }
    else if (vol > 3.0f / 4.0f)
    {
      vol = 1.0f / 2.0f;
    }
    else
    {
      vol = 0.0f;
    }

    GameControl.control.SetGlobalVolume(vol);
    buttonSound1.GetComponent<AudioSource>().Play();
    setSettingsPage();

    var languageManager = LanguageManager.Instance;

    string langId;
    // Read back after SetGlobalVolume, so the comment reflects the level GameControl holds.
    float currentVolume = GameControl.control.getGlobalVolume();
    if (currentVolume < 0.01f)
    {
      langId = "OptionsComment.SoundOff";
    }
    else if (currentVolume > 3.0f / 4.0f)
    {
      langId = "OptionsComment.SoundOn";
    }
    else
    {
      langId = "OptionsComment.SfxOnly";
    }
    string soundState = languageManager.GetTextValue(langId);

    soundSettingsComment.GetComponent<TextMeshProUGUI>().text = soundState;
    soundSettingsComment.GetComponent<TextMeshFadeOut>().startSequence();
  }

  public void ChangeControllerBtn()
  {
    buttonSound1.GetComponent<AudioSource>().Play();
    GameControl.control.NextControllerDevice();
    setSettingsPage();

    var languageManager = LanguageManager.Instance;

    GameControllerDevice cd = GameControl.control.currentControllerDevice;
    GameControllerDeviceData cdd = GameControl.control.GetControllerData(cd);

    // cdd.name is read without a null check, so this relies on GetControllerData returning data
    // for the newly selected device.
    string controllerState = languageManager.GetTextValue(cdd.name);

    controlSettingsComment.GetComponent<TextMeshProUGUI>().text = controllerState;
    controlSettingsComment.GetComponent<TextMeshFadeOut>().startSequence();
  }

  //Reset user data
  public void ShowResetDataBtn()
  {
    buttonSound1.GetComponent<AudioSource>().Play();
    DialogWindowController.CreateWindow(settingsCanvas.transform, "[[ResetData.Confirmation]]", new string[] { "[[ResetData.Yes]]", "[[ResetData.No]]" }, ResetDataResult);
  }

  public bool ResetDataResult(int n)
  {
    buttonSound1.GetComponent<AudioSource>().Play();
    // Only n 1 resets user data and shows the done message; every n returns true.
    if (n == 1)
    {
      GameControl.control.playerData.ResetUserData();
      var lm = GameControl.control.getLangMan();
      resetDataSettingsComment.GetComponent<TextMeshProUGUI>().text = lm.GetTextValue("ResetData.Done");
      resetDataSettingsComment.GetComponent<TextMeshFadeOut>().startSequence();
      return true;
    }
    else if (n == 2)
    {
      return true;
    }
    else
    {
      return true;
    }
  }


  public void setIntroTextPosition(float pos)
  {
    pos = Mathf.Clamp01(pos);
    currentIntroTextPosition = pos;

    float canvasSizeY = 240; //in pixels
    float textSizeY = longText.GetComponent<RectTransform>().sizeDelta.y / 2.0f;
    // The offset is (240 - h/2)(1 - 2·pos), with h the text's sizeDelta height: for h 1000 it runs
    // from -260 at pos 0 through 0 at 0.5 to 260 at 1.
    float addOffset = (canvasSizeY - textSizeY) * (1.0f - pos) - (canvasSizeY - textSizeY) * (pos * 1.0f);

    longText.GetComponent<RectTransform>().localPosition = new Vector3(0.0f, addOffset, 0.0f);

    float scAlpha1 = 0.0f;
    float scAlpha2 = 0.0f;

    // Below 0.2 both hidden; 0.2 to 0.3 screen 1 fades in (pos 0.25 gives 0.5); to 0.45 screen 1
    // full; 0.45 to 0.55 cross-fade; to 0.7 screen 2 full; 0.7 to 0.8 screen 2 fades out; from 0.8
    // both hidden.
    if (pos < scr1_pt - swDelta)
    {
    }
    else if (pos < scr1_pt + swDelta)
    {
      scAlpha1 = (pos - (scr1_pt - swDelta)) / 2.0f / swDelta;
      scAlpha2 = 0.0f;
    }
    else if (pos < scr2_pt - swDelta)
    {
      scAlpha1 = 1.0f;
      scAlpha2 = 0.0f;
    }
    else if (pos < scr2_pt + swDelta)
    {
      scAlpha2 = (pos - (scr2_pt - swDelta)) / 2.0f / swDelta;
      scAlpha1 = 1.0f - scAlpha2;
    }
    else
      if (pos < stars2 - swDelta)
    {
      scAlpha1 = 0.0f;
      scAlpha2 = 1.0f;
    }
    else
      if (pos < stars2 + swDelta)
    {
      scAlpha1 = 0.0f;
      scAlpha2 = 1.0f - (pos - (stars2 - swDelta)) / 2.0f / swDelta;
    }
    else
    {
    }


    // A near-zero alpha deactivates the image instead of drawing it invisible.
    if (scAlpha1 < 0.01f)
    {
      backgroundScreen1.SetActive(false);
    }
    else
    {
      backgroundScreen1.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, scAlpha1);
      backgroundScreen1.SetActive(true);
    }

    if (scAlpha2 < 0.01f)
    {
      backgroundScreen2.SetActive(false);
    }
    else
    {
      backgroundScreen2.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, scAlpha2);
      backgroundScreen2.SetActive(true);
    }
  }


  public void setAboutTextPosition(float pos)
  {
    pos = Mathf.Clamp01(pos);
    currentAboutTextPosition = pos;

    float canvasSizeY = 240; //in pixels
    float textSizeY = longTextAbout.GetComponent<RectTransform>().sizeDelta.y / 2.0f;

    // Same mapping as the intro text, without the background fades.
    float addOffset = (canvasSizeY - textSizeY) * (1.0f - pos) - (canvasSizeY - textSizeY) * (pos * 1.0f);

    longTextAbout.GetComponent<RectTransform>().localPosition = new Vector3(0.0f, addOffset, 0.0f);
  }

  public void ShowIntroBtn()
  {
    buttonSound1.GetComponent<AudioSource>().Play();
    hideAllCanvases();
    introTextEn.SetActive(false);
    introTextRu.SetActive(false);


    var currentLanguage = GameControl.control.getCurrentLanguage();
    switch (currentLanguage)
    {
      case "ru":
        introTextRu.SetActive(true);
        break;
      case "en":
        introTextEn.SetActive(true);
        break;
      default:
        introTextEn.SetActive(true);
        break;
    }

    isIntroTextAutomaticMove = true;
    // The position is reset to the top each time the page opens, which also hides both
    // backgrounds.
    setIntroTextPosition(0.0f);

    isIntroShown = true;
    introCanvas.SetActive(true);
    easyTouchControlCanvas.SetActive(true);
  }
  public void IntroExitBtn()
  {
    buttonSound1.GetComponent<AudioSource>().Play();
    hideAllCanvases();
    // Returns by re-enabling the main canvas directly, not through setMainPage, so menu sprites
    // and music volume are not refreshed.
    mainCanvas.SetActive(true);
  }

  public void OnIntroSlideMove(Vector2 v)
  {
    if (isIntroShown)
    {
      // A drag stops the automatic scroll for the rest of this visit; only reopening the page
      // restarts it.
      isIntroTextAutomaticMove = false;
      // Converts a drag in screen pixels to a position change, using the text's height beyond 480
      // reference pixels scaled to the screen: for h 1000 on a 1080-pixel screen that is
      // 520·1080/480 = 1170, so a 117-pixel drag moves 0.1.
      float totalPixelsMove = (longText.GetComponent<RectTransform>().sizeDelta.y - 480) * Screen.height / 480;
      if (totalPixelsMove < 1e-3)
      {
        // Keeps the divisor positive when the text is no taller than 480, so a drag then jumps
        // straight to an end.
        totalPixelsMove = 1e-3f;
      }
      setIntroTextPosition(currentIntroTextPosition + (v.y / totalPixelsMove));
    }

    if (isAboutShown)
    {
      isAboutTextAutomaticMove = false;
      float totalPixelsMove = (longTextAbout.GetComponent<RectTransform>().sizeDelta.y - 480) * Screen.height / 480;
      if (totalPixelsMove < 1e-3)
      {
        totalPixelsMove = 1e-3f;
      }
      setAboutTextPosition(currentAboutTextPosition + (v.y / totalPixelsMove));
    }

  }

  public void OnIntroSlideTouch()
  {
    if (isIntroShown)
    {
      isIntroTextAutomaticMove = false;
    }
    if (isAboutShown)
    {
      isAboutTextAutomaticMove = false;
    }
  }

  public void AboutGameBtn()
  {
    buttonSound1.GetComponent<AudioSource>().Play();
    hideAllCanvases();

    var replDict = new Dictionary<string, string>();
    // Application.version fills the build placeholder in the about texts.
    replDict.Add("build", Application.version);
    GameControl.control.FillTextTemplates(aboutTexts, replDict);

    isAboutTextAutomaticMove = true;
    setAboutTextPosition(0.0f);

    isAboutShown = true;
    aboutCanvas.SetActive(true);
    easyTouchControlCanvas.SetActive(true);

  }
  public void AboutExitBtn()
  {
    buttonSound1.GetComponent<AudioSource>().Play();
    // The about page returns to settings, not to the main page.
    setSettingsPage();
  }
  public void GameStoreBtn()
  {
    buttonSound1.GetComponent<AudioSource>().Play();
    DialogWindowController.CreateWindow(mainCanvas.transform, "[[GameStore.ComingSoon]]", new string[] { "[[GameStore.Ok]]" }, GameStoreResult);
  }

  public bool GameStoreResult(int buttonId)
  {
    buttonSound1.GetComponent<AudioSource>().Play();
    // The single OK button only plays the click; true is returned for any id.
    return true;
  }
}
