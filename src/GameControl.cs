using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System;
using System.Linq;
using System.IO;
using System.Xml.Serialization;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.UI;
using SmartLocalization;
using UnityEngine.Advertisements;
using System.Globalization;

public class GameControl : MonoBehaviour
{
	[SerializeField]
	private const string androidGameId = "YOUR_UNITY_ADS_GAME_ID";

	public delegate void OnSoundLevelChangedHandler();
	public event OnSoundLevelChangedHandler OnSoundLevelChanged;

	public static GameControl control;
	
	public LanguageManager langMan;
	public List<string> languagesSupported;

	public GameControllerDevice currentControllerDevice;

	public float ppu = 32;
	public float preferredShipSize = 0.8f;
	public float minOrt = 7.5f;
	public float maxOrt = 15f;

	public float health;
	public float fuel;

	private string logicFile = "logic/levels.xml";
	private string itemsFile = "logic/itemsdb.xml";
	private string itemIconsFile = "items";
	
	string videoAdsZoneId = "rewardedVideo";
	
	public int currentStage = 0;

	// Asteroid data

	public Missions missions;
	public Dictionary<string, AsteroidData> asteroid_library
	{
		get
		{
			return missions.getAsteroidLibrary();
		}
	}
	public Dictionary<int, GameStage> stages_library
	{
		get
		{
			return missions.getStagesLibrary();
		}
	}

	public ItemLibrary items_library;

	public GameScenarioController gameScenario;

	public AstData currentAsteroid;
	public MissionReport currentMissionReport;
	public PlayerData playerData;

	public WWW wwwres;

	string playerDataFileName;

	public string currentMissionIdent = string.Empty;

	public float currentCanvasScale = 1f;

	public Dictionary<GameControllerDevice, GameControllerDeviceData> controlDevices;

	private List<TiledTileset> tileSets;
	private List<TiledMap> maps;

	public TiledTileset asteroidTiles;

	public FBShare fbshare;

	protected SpriteLibrary elements_lib;

	protected string[] blacklistDevices = new string[]
	{
		"TEST_DEVICE_ID_1",
		"TEST_DEVICE_ID_2",
		"TEST_DEVICE_ID_3",
		"TEST_DEVICE_ID_4",
		"TEST_DEVICE_ID_5",
		"TEST_DEVICE_ID_6",
		"TEST_DEVICE_ID_7",
		"TEST_DEVICE_ID_8"
	};
	
	public string googlePlayUrl = "https://play.google.com/store/apps/details?id=com.example.MissionSheep";
	public Sprite[] prefab_gfx;

	void Awake()
	{
		if (control == null)
		{
			DontDestroyOnLoad(gameObject);
			control = this;
			InitializeGame();
		}
		else
		if (control != this)
		{
			Destroy(gameObject);
		}
	}
	
	void InitializeGame()
	{
		int glevel = QualitySettings.GetQualityLevel();
		Application.targetFrameRate = 30;
		Time.fixedDeltaTime = 1f / 30f;
		
		QualitySettings.vSyncCount = 0;
		QualitySettings.antiAliasing = 0;
		if(glevel == 0)
		{
			QualitySettings.shadowCascades = 0;
			QualitySettings.shadowDistance = 15f;
		}
		else
		if(glevel == 5)
		{
			QualitySettings.shadowCascades = 2;
			QualitySettings.shadowDistance = 70f;
		}

		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Debug.Log("AppVersion = " + Application.version);
		elements_lib = new SpriteLibrary("gfx/elements");
		controlDevices = new Dictionary<GameControllerDevice, GameControllerDeviceData>() {
			{
				GameControllerDevice.JoystickArrowKeys,
				new GameControllerDeviceData(GameControllerDevice.JoystickArrowKeys, "OptionsComment.ControllerDPad", elements_lib.GetSpriteByName("dpad-icon"))
			},
			{
				GameControllerDevice.JoystickAnalog,
				new GameControllerDeviceData(GameControllerDevice.JoystickAnalog, "OptionsComment.ControllerJoystickAnalog", elements_lib.GetSpriteByName("joystick-icon"))
			},
			{
				GameControllerDevice.JoystickTouchPad,
				new GameControllerDeviceData(GameControllerDevice.JoystickTouchPad, "OptionsComment.ControllerTouchPad", elements_lib.GetSpriteByName("touchpad-icon"))
			},
			{
				GameControllerDevice.Accelerometer,
				new GameControllerDeviceData(GameControllerDevice.Accelerometer, "OptionsComment.ControllerAccelerometer", elements_lib.GetSpriteByName("tilt-control-icon"))
			},
			{
				GameControllerDevice.Keyboard,
				new GameControllerDeviceData(GameControllerDevice.Keyboard, "OptionsComment.ControllerKeyboard", elements_lib.GetSpriteByName("keyboard-icon"))
			}
		};

		playerDataFileName = Application.persistentDataPath + "/800efv0237.bin";

		languagesSupported = new List<string>();
		languagesSupported.Add("en");
		languagesSupported.Add("ru");
		
		initializeVideoAds();
		
		SetGlobalVolume();
		setControllerDevice();
		
		prefab_gfx = Resources.LoadAll<Sprite>("gfx/prefab-gfx");
		
		tileSets = new List<TiledTileset>();
		maps = new List<TiledMap>();
		playerData = new PlayerData();

		items_library = new ItemLibrary(itemsFile, itemIconsFile);
		missions = new Missions();
		missions.ReadFromFile(logicFile);

		gameScenario.Initialize();
		missions.CreateGameScenario(gameScenario);

		asteroidTiles = new TiledTileset();
		asteroidTiles.Read("asteroids");

		if(!LoadGame())
		{
			Debug.Log("Game Data loaded wrong.");
			playerData.ResetUserData();
			SaveGame();
		}
		else
		{
			Debug.Log("Game Data loaded ok.");
		}

		if(playerData.persistentVersion != PlayerData.currentPersistentVersion)
		{
			Debug.Log("Game Reset needed: " + playerData.persistentVersion + " != " + PlayerData.currentPersistentVersion);
			playerData.ResetUserData();
			SaveGame();
		}

		if(playerData.inventory.capacity < 1)
		{
			playerData.inventory.capacity = 30;
		}

		Analytics.CustomEvent("LoadGame", new Dictionary<string, object>
		{
			{ "deviceId", SystemInfo.deviceUniqueIdentifier },
			{ "money", playerData.money }
		});

		playerData.intercom.RecountStats();

		fbshare = new FBShare();
		fbshare.Init();
	}
	
	public LanguageManager getLangMan()
	{
		if(langMan == null)
		{
			langMan = LanguageManager.Instance;
			if(!PlayerPrefs.HasKey("Options.Language"))
			{
				SmartCultureInfo currLang = langMan.GetDeviceCultureIfSupported();

				string curlang = currLang != null ? currLang.languageCode : "en";
				if(!languagesSupported.Contains(curlang))
				{
					curlang = "en";
				}
				
				PlayerPrefs.SetString("Options.Language", curlang);
			}
			langMan.ChangeLanguage(PlayerPrefs.GetString("Options.Language"));
		}
		return langMan;
	}
	
	public string ReadTextResource(string fname)
	{
		string baseName;
		string stringPath;
		
		string extension = Path.GetExtension(fname).Substring(1);
		
		if(extension == "txt")
		{
			stringPath = fname.Substring(0, fname.Length - Path.GetFileName(fname).Length);
			baseName = Path.GetFileNameWithoutExtension(fname);
		}
		else
		{
			stringPath = fname.Substring(0, fname.Length - Path.GetFileName(fname).Length) + "Generated Assets/";
			baseName = Path.GetFileNameWithoutExtension(fname) + "_" + extension;
		}
		TextAsset txt = (TextAsset)Resources.Load(stringPath + baseName, typeof(TextAsset));
		if (txt != null)
		{
			return txt.text;
		}

		return null;
	}

	public Vector2 TryParseVector2(string v)
	{
		v = v.Replace("\n", string.Empty);
		float fx, fy;
		
		string[] sc = v.Split(',');
		if(sc.Length < 2)
		{
			return new Vector2(0f, 0f);
		}
		else
		if(!float.TryParse(sc[0], NumberStyles.Float, CultureInfo.InvariantCulture, out fx))
		{
			return new Vector2(0f, 0f);
		}
		else
		if(!float.TryParse(sc[1], NumberStyles.Float, CultureInfo.InvariantCulture, out fy))
		{
			return new Vector2(0f, 0f);
		}
		
		return new Vector2(fx, fy);
	}
	
	public void NewGame()
	{
		SceneManager.LoadScene("SelectLevelScene");
	}
	
	public void ExitApplication()
	{
		Application.Quit();
	}
	
	public void OnApplicationQuit()
	{
		SaveGame();
	}
	
	public void SaveGame()
	{
		BinaryFormatter bf = new BinaryFormatter();
		FileStream file = File.Create(playerDataFileName);
		try
		{
			bf.Serialize(file, playerData.getPersistent());
		}
		finally
		{
			file.Close();
		}
		Debug.Log("Game Saved.");
	}
	
	public bool LoadGame()
	{
		if(File.Exists(playerDataFileName))
		{
			BinaryFormatter bf = new BinaryFormatter();
			FileStream file = File.Open(playerDataFileName, FileMode.Open);
			try
			{
				PersistentData gd = (PersistentData) bf.Deserialize(file);
				playerData.setFromPersistent(gd);
			}
			catch(Exception e) when (e is SerializationException || e is InvalidCastException)
			{
				return false;
			}
			finally
			{
				file.Close();
			}
			return true;
		}
		Debug.Log("LoadGame... file does not exist!");

		return false;
	}
	
	public string GetRootDir()
	{
		string rootDir;
		if(Application.isEditor)
		{
			rootDir = Application.dataPath + "/Resources/";
		}
		else
		{
			rootDir = Application.dataPath + "/../";
		}
		return rootDir;
	}
	
	public TiledTileset ReadTileset(string fn)
	{
		for(int i = 0; i < tileSets.Count; i++)
		{
			if(fn == tileSets[i].fn)
			{
				return tileSets[i];
			}
		}
		
		TiledTileset ts = new TiledTileset();
		if(ts.Read(fn))
		{
			tileSets.Add(ts);
			return ts;
		}
		
		return null;
	}

	public TiledMap ReadTiledMap(string map_id)
	{
		for(int i = 0; i < maps.Count; i++)
		{
			if(map_id == maps[i].map_id)
			{
				return maps[i];
			}
		}
		
		TiledMap map = new TiledMap();
		if(map.ReadFromFile(map_id))
		{
			maps.Add(map);
			return map;
		}
		
		return null;
	}
	
	public void FillTextTemplates(GameObject[] texts)
	{
		Dictionary<string, string> tagsDict = new Dictionary<string, string>();
		FillTextTemplates(texts, tagsDict);
	}
	
	public void FillTextTemplates(GameObject[] texts, Dictionary<string, string> dict)
	{
		ReplacebleText repl_text;
		for(int i=0; i< texts.Length; i++)
		{
			if(texts[i] != null)
			if(texts[i].GetComponent<Text>() != null || texts[i].GetComponent<TextMeshProUGUI>() != null)
			{
				if((repl_text = texts[i].GetComponent<ReplacebleText>()) == null)
				{
					repl_text = texts[i].AddComponent<ReplacebleText>();
				}
				repl_text.replaceTags(dict);
			}
		}
	}
	
	public String ReplaceTags(String str)
	{
		Dictionary<string, string> tagsDict = new Dictionary<string, string>();
		return ReplaceTags(str, tagsDict);
	}
	
	public String ReplaceTags(String str, Dictionary<string, string> tags)
	{
		var regex = new Regex(@"\[\[[a-zA-Z0-9_\.]+\]\]");
		var matches = regex.Matches(str);
		if(matches.Count > 0)
		{
			for(int i = matches.Count - 1; i >= 0; i--)
			{
				string ident = str.Substring(matches[i].Index + 2, matches[i].Length - 4);
				langMan = getLangMan();
				
				if(langMan.HasKey(ident))
				{
					string translatedWord = langMan.GetTextValue(ident);
					str = str.Substring(0, matches[i].Index) + translatedWord + str.Substring(matches[i].Index + matches[i].Length);
				}
			}
		}
		
		foreach(string tag in tags.Keys)
		{
			str = str.Replace("{" + tag + "}", tags[tag]);
		}
		
		return str;
	}
	
	public String GetBestTranslatedPart(String msg)
	{
		string rus = string.Empty;
		string eng = string.Empty;
		string ret = string.Empty;
		
		int split_pos = msg.IndexOf('|');
		if(split_pos >= 0)
		{
			eng = msg.Substring(0, split_pos);
			rus = msg.Substring(split_pos + 1);
			
			if(control.getCurrentLanguage() == "ru")
			{
				ret = rus;
			}
			else
			{
				ret = eng;
			}
		}
		else
		{
			ret = msg;
		}
		
		return ret;
	}

	public string getCurrentLanguage()
	{
		return PlayerPrefs.GetString("Options.Language");
	}
	
	public void NextLanguage()
	{
		int curlang_inx = languagesSupported.BinarySearch(PlayerPrefs.GetString("Options.Language"));
		if(curlang_inx < 0)
		{
			curlang_inx = 0;
		}
		else
		{
			curlang_inx++;
			if(curlang_inx >= languagesSupported.Count)
			{
				curlang_inx = 0;
			}
		}
		PlayerPrefs.SetString("Options.Language", languagesSupported[curlang_inx]);
		langMan.ChangeLanguage(languagesSupported[curlang_inx]);
	}
	
	public void SetGlobalVolume()
	{
		float sndLevel = 1f;
		if(PlayerPrefs.HasKey("Options.SoundLevel"))
		{
			sndLevel = PlayerPrefs.GetFloat("Options.SoundLevel");
		}
		SetGlobalVolume(sndLevel);
	}

	public void SetGlobalVolume(float volume)
	{
		float sndLevel = Mathf.Clamp(volume, 0f, 1f);
		PlayerPrefs.SetFloat("Options.SoundLevel", volume);
		AudioListener.volume = sndLevel > 0.25f ? 1f : 0f;

		if(OnSoundLevelChanged != null)
		{
			OnSoundLevelChanged();
		}
	}
	public float getGlobalVolume()
	{
		return PlayerPrefs.GetFloat("Options.SoundLevel");
	}
	
	public void setControllerDevice()
	{
		GameControllerDevice lastvalue;
		if(!PlayerPrefs.HasKey("Options.ControllerDevice"))
		{
			List<GameControllerDevice> cdevs = getAvailableControllerDevices();
			if(cdevs.Count > 0)
			{
				lastvalue = cdevs[0];
			}
			else
			{
				lastvalue = GameControllerDevice.Keyboard;
			}
		}
		else
		{
			lastvalue = (GameControllerDevice)PlayerPrefs.GetInt("Options.ControllerDevice");
		}
		setControllerDevice(lastvalue);
	}

	public bool setControllerDevice(GameControllerDevice cdev)
	{
		List<GameControllerDevice> cdevs = getAvailableControllerDevices();
		if(cdevs.BinarySearch(cdev) >= 0)
		{
			PlayerPrefs.SetInt("Options.ControllerDevice", (int)cdev);
			currentControllerDevice = cdev;
			return true;
		}
		return false;
	}

	public List<GameControllerDevice> getAvailableControllerDevices()
	{
		List<GameControllerDevice> cdevs = new List<GameControllerDevice>();
		
		bool testTouch = false;
		
		if(Input.touchSupported || testTouch)
		{
			cdevs.Add(GameControllerDevice.JoystickArrowKeys);
			cdevs.Add(GameControllerDevice.JoystickAnalog);
			cdevs.Add(GameControllerDevice.JoystickTouchPad);
		}

		if(SystemInfo.supportsAccelerometer || testTouch)
		{
			cdevs.Add(GameControllerDevice.Accelerometer);
		}
		
		cdevs.Add(GameControllerDevice.Keyboard);

		return cdevs;
	}

	public GameControllerDevice getCurrentControllerDevice()
	{
		return currentControllerDevice;
	}

	public GameControllerDeviceData GetControllerData(GameControllerDevice cd)
	{
		return controlDevices.ContainsKey(cd) ? controlDevices[cd] : null;
	}

	public void NextControllerDevice()
	{
		List<GameControllerDevice> cdevs = getAvailableControllerDevices();
		
		Debug.Log("Found " + cdevs.Count + " devices");

		int currinx = cdevs.BinarySearch(currentControllerDevice);
		if(currinx >= 0)
		{
			currinx++;
			if(currinx >= cdevs.Count)
			{
				currinx = 0;
			}
			setControllerDevice(cdevs[currinx]);
		}
	}
	
	public AstData getCurrentAsteroidData()
	{
		string asteroidName = control.playerData.currentFollowObjectIdent;
		if(asteroidName != string.Empty)
		{
			AstData ast = control.playerData.FindAsteroidByName(asteroidName);
			if(ast != null)
			{
				return ast;
			}
		}
		
		return null;
	}

	public void removeChildObjects(GameObject obj)
	{
		Transform xtr = obj.GetComponent<Transform>();
		int cn = xtr.childCount;
		for(int i = cn - 1; i >= 0; i--)
		{
			Destroy(xtr.GetChild(i).gameObject);
		}
	}

	public void sendWebReport(MissionUserData mud, MissionReport mr)
	{
		MissionData missionLib = mud.getMissionLib();

		string requestAddr = "https://stats.example/ds-data";
		WWWForm form = new WWWForm();
		form.AddField("action", "mission_completed");
		form.AddField("dId", SystemInfo.deviceUniqueIdentifier);
		form.AddField("dType", SystemInfo.deviceType.ToString());
		form.AddField("dName", SystemInfo.deviceName);
		form.AddField("dModel", SystemInfo.deviceModel);
		form.AddField("os", SystemInfo.operatingSystem);
		form.AddField("ver", Application.version);
		form.AddField("screen_width", Screen.width.ToString());
		form.AddField("screen_height", Screen.height.ToString());
		form.AddField("lang", getCurrentLanguage());
		form.AddField("bundle", Application.version);
		form.AddField("energyLeft", mr.energyLeft.ToString());
		form.AddField("fuelLeft", mr.fuelLeft.ToString());
		form.AddField("missionIdent", mud.ident);
		form.AddField("missionName", missionLib.getMissionName());
		form.AddField("successTime", mud.timeConsumed.ToString());
		form.AddField("playedCounter", mud.triesCounter.ToString());
		form.AddField("award", mud.totalAward.ToString());
		wwwres = new WWW(requestAddr, form);
	}
	
	public void sendWebReportVideoAds(int status, float amount)
	{
		string requestAddr = "http://stats.example/ds-data";
		WWWForm form = new WWWForm();
		form.AddField("action", "videoads");
		form.AddField("dId", SystemInfo.deviceUniqueIdentifier);
		form.AddField("dType", SystemInfo.deviceType.ToString());
		form.AddField("dName", SystemInfo.deviceName);
		form.AddField("dModel", SystemInfo.deviceModel);
		form.AddField("os", SystemInfo.operatingSystem);
		form.AddField("ver", Application.version);
		form.AddField("status", status.ToString());
		form.AddField("amount", amount.ToString());
		wwwres = new WWW(requestAddr, form);
	}

	public bool isVideoAdsReady()
	{
		if(control.playerData.nextVideoAdsTime < DateTime.Now)
		{
			return Advertisement.IsReady(videoAdsZoneId);
		}
		return false;
	}
	
	void initializeVideoAds()
	{
		string gameId = null;
#if UNITY_ANDROID
		gameId = androidGameId;
#endif
		if(!Advertisement.isInitialized)
		{
			bool testMode = false;
			for(int i = 0; i < blacklistDevices.Length; i++)
			{
				if(blacklistDevices[i] == SystemInfo.deviceUniqueIdentifier)
				{
					testMode = true;
					break;
				}
			}
			if(Advertisement.isSupported && !Advertisement.isInitialized)
			{
				Advertisement.Initialize(gameId, testMode);
			}
		}
	}

	public void showVideoAds(Action<ShowResult> cb)
	{
		if(isVideoAdsReady())
		{
			ShowOptions opt = new ShowOptions();
			opt.resultCallback = cb;
			Advertisement.Show(videoAdsZoneId, opt);
		}
	}

	public float videoAdsAwardAmount()
	{
		return 150f;
	}
}
