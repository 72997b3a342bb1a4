/*
 * Builds and runs one asteroid mission level inside a Unity scene. Start finds the current
 * mission, asteroid data and intercom through GameControl.control, creates the scrolling
 * background, then LoadScene clears old objects and ShowMap turns each tiled-map object into a
 * prefab instance, a scenario element or a static sprite, merging collider outlines into shadow
 * casters. The ScenarioController built in ShowMap gets every active object before the mission's
 * Initialize trigger fires. While playing, Update drifts the asteroid coordinates and moves the
 * background, ActivatePanel keeps at most one overlay panel open, and gameOver packs the results
 * into a MissionReport for the report screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ClipperLib;

/// <summary>
/// Панели, которые могут активироваться на игровом экране. Включая - отсутствие панели.
/// </summary>
public enum ASPanel { None, Equipment, Menu, Password, Intercom };

/// <summary>
/// Scene controller for the asteroid level. Most fields are inspector references; ShowMap fills the
/// lists at runtime, and currentPanel records which overlay panel ActivatePanel last opened.
/// </summary>
public class MainScene : MonoBehaviour
{
	public GameObject backgroundCamera;
	public GameObject parentCanvas;
    public BackgroundController background;
	/// <summary>
	/// Holds the plain static sprites and merged shadow objects that ShowMap creates; Start must
	/// allocate it before LoadScene runs.
	/// </summary>
	public List<GameObject> gameObjects;
	public GameObject scenarioObject;
	/// <summary>
	/// Read by ActivatePanel to decide whether a request toggles the panel closed and which old
	/// panel to close.
	/// </summary>
	public ASPanel currentPanel;

	// --------- Объекты на сцене -----------
	public GameObject sceneObjects;
	public GameObject character;

	// --------- Префабы компонентов уровня -----------
	public GameObject emptyGameObjectPrefab;
	public GameObject emptyMobileGameObjectPrefab;
	public GameObject emptyBgPrefab;
	public GameObject pointLightPrefab;
	public GameObject spotLightPrefab;
	public GameObject steamPrefab;
	public GameObject dropzonePrefab;
    public GameObject barrelPrefab;
	public GameObject landingZonePrefab;
	public GameObject laserPrefab;
	public GameObject laserBoomPrefab;
	public GameObject fan1Prefab;
	public GameObject chainset1Prefab;
	public GameObject lamps64Prefab;
    public GameObject kolbaPrefab;
	public GameObject monitor64x64Prefab;
	public GameObject monitor128x64Prefab;
	public GameObject monitor128x128Prefab;
    public GameObject freeFallObjectPrefab;
	public GameObject collectableItemPrefab;
    /// <summary>
    /// Every dropzone created by ShowMap is added here; ShowMap replaces the list for each map.
    /// </summary>
    public List<GameObject> targetList;
    /// <summary>
    /// Reset to an empty list at the start of every ShowMap call, even when the map can't be read.
    /// </summary>
    public List<GameObject> minesList;

    /// <summary>
    /// When false, sprites of tiles flagged as system tiles are created but their SpriteRenderer is
    /// disabled, so their colliders and shadows still count.
    /// </summary>
    public bool isShowSystem;
    public AstData asteroidStatic;
    public GameObject overlayUIMarkers;
    public GameObject followerPrefab;
    public GameObject followersContainer;
    /// <summary>
    /// Maps an ident to its on-screen follower marker; AddFollower and RemoveFollower keep at most
    /// one follower per ident.
    /// </summary>
    public Dictionary<string, FollowerController> followers;
    public GameObject asteroidName;

    // --------- Панели (и такие) и результаты работы ----------
    public GameObject btnClickSound;
    public GameObject pauseWindow;
	public GameObject[] pauseWindowTexts;
	public GameObject missionReportController;

	public GameObject equipmentPanel;
	public GameObject controlPanel; 
	public GameObject intercomBtn;
	public GameObject intercomPanel;

	// --------- Результаты игры ------------
	public float levelStartingTime;
	/// <summary>
	/// Wall-clock seconds between Start and gameOver, measured with realtimeSinceStartup, so time
	/// spent paused with timeScale 0 is included.
	/// </summary>
	public float levelTotalTime;

	public Color mapAmbientColor;
	public Color mapFogColor;

	public GameObject ingameMusic;
	/// <summary>
	/// Set true once LoadScene has built the map and false by gameOver.
	/// </summary>
	public bool isMissionActive;
	public MissionUserData currentMission;
	public Intercom intercom;
	public MissionScenarioController missionScenario;

	// данные и префабы для быстрого добавления объекта на сцену
	public GameObject scenarioElementPrefab;
	public GameObject scenarioHintVPrefab;
	public GameObject scenarioHintHPrefab;
	public GameObject scenarioSpawnAreaPrefab;
	public bool isGlobalLight = true;

	// sprite settings
	public float ppu = 32;

	// ETouch
	public GameObject mainJoystick;
	public GameObject mainJoystickThumb;
	public GameObject mainDPad;
	public GameObject mainStopBtn;
	public GameObject mainTouchpad;
	public GameObject changeControlsIcon;

	void SwitchScene(string sceneName)
	{
		SwitchScene(sceneName, false);
	}

	/// <summary>
	/// Detaches event handlers before loading, so GameControl's sound event stops pointing at this
	/// component once the scene is gone. With isSwitchingScreen true the load goes through
	/// LoadingScreenManager instead of a direct SceneManager load.
	/// </summary>
	void SwitchScene(string sceneName, bool isSwitchingScreen)
	{
		DetachHandlers();
		if (isSwitchingScreen)
			LoadingScreenManager.LoadScene(sceneName);
		else
			SceneManager.LoadScene(sceneName);
	}

	/// <summary>
	/// Moves GameControl to the next controller device, then refreshes the on-screen widgets so
	/// they match the new device.
	/// </summary>
	public void ChangeControls()
	{
		btnClickSound.GetComponent<AudioSource>().Play();
		GameControl.control.NextControllerDevice();
		ShowControls();
	}

	/// <summary>
	/// Shows only the widgets for the current device: analog joystick turns on the joystick and its
	/// thumb, arrow-key joystick turns on the d-pad and stop button, touchpad turns on the touchpad
	/// image. Accelerometer and keyboard leave every widget off.
	/// </summary>
	public void ShowControls()
	{
		GameControllerDeviceData data = GameControl.control.GetControllerData(GameControl.control.getCurrentControllerDevice());
		changeControlsIcon.GetComponent<Image>().sprite = data.icon;

		bool isOnJoystick = false;
		bool isOnTouchpad = false;
		bool isOnDpad = false;
		switch (GameControl.control.currentControllerDevice)
		{
			case GameControllerDevice.Accelerometer:
				break;
			case GameControllerDevice.Keyboard:
				break;
			case GameControllerDevice.JoystickArrowKeys:
				isOnDpad = true;
				break;
			case GameControllerDevice.JoystickAnalog:
				isOnJoystick = true;
				break;
			case GameControllerDevice.JoystickTouchPad:
				isOnTouchpad = true;
				break;
		}

		mainJoystick.GetComponent<ETCJoystick>().enabled = isOnJoystick;
		mainJoystick.GetComponent<Image>().enabled = isOnJoystick;
		mainJoystickThumb.GetComponent<Image>().enabled = isOnJoystick;

		mainTouchpad.GetComponent<Image>().enabled = isOnTouchpad;

		mainDPad.GetComponent<ETCDPad>().enabled = isOnDpad;
		mainStopBtn.GetComponent<ETCButton>().enabled = isOnDpad;



	}

	/// <summary>
	/// Очищает сцену (для загрузки новой)
	/// </summary>
	void ClearScene()
	{
		// Removes every child of sceneObjects and every UI marker under overlayUIMarkers. Walking
		// from the last index down keeps each GetChild index valid for the whole loop.
		Transform t = sceneObjects.GetComponent<Transform>();
		int count = t.childCount;
		for (int i = count - 1; i >= 0; i--)
		{
			Destroy(t.GetChild(i).gameObject);
		}

		RectTransform o = overlayUIMarkers.GetComponent<RectTransform>();
		count = o.transform.childCount;
		for (int i = count - 1; i >= 0; i--)
		{
			Destroy(o.transform.GetChild(i).gameObject);
		}

	}

	/// <summary>
	/// Обработчики событий. Подключаем
	/// </summary>
	public void AttachHandlers()
	{
		// Subscribes to the intercom button, the intercom panel's show requests and
		// GetComponent-wide sound changes; DetachHandlers removes the same three, so the two must
		// stay in step.
		intercomBtn.GetComponent<IntercomBtnController>().OnClick +=
			new IntercomBtnController.OnClickHandler(OpenIntercomPanel);

		intercomPanel.GetComponent<IntercomUIController>().OnRequestShow +=
			new IntercomUIController.OnRequestShowHandler(IntercomUIRequestShow);

		GameControl.control.OnSoundLevelChanged +=
			new GameControl.OnSoundLevelChangedHandler(SetMusicVolume);
	}

	/// <summary>
	/// Обработчики событий. Отключаем
	/// </summary>
	public void DetachHandlers()
	{
		// The null checks let this run from OnDestroy and SwitchScene even when these references
		// are unset or already destroyed. Removing a delegate that was never added leaves the
		// event unchanged.
		if (intercomBtn != null)
			intercomBtn.GetComponent<IntercomBtnController>().OnClick -=
				new IntercomBtnController.OnClickHandler(OpenIntercomPanel);

		if (intercomPanel != null)
			intercomPanel.GetComponent<IntercomUIController>().OnRequestShow -=
				new IntercomUIController.OnRequestShowHandler(IntercomUIRequestShow);

		GameControl.control.OnSoundLevelChanged -=
			new GameControl.OnSoundLevelChangedHandler(SetMusicVolume);
	}

	/// <summary>
	/// Builds the scene for map_id. It reads the tiled map, resets the scenario controllers and
	/// loads the map's scenario file, creates one object per map object, merges collider outlines
	/// into shadow polygons, places the character at the landing zone and applies gravity and
	/// lighting. MyProfiler timings are printed at the end. If the map can't be read, only
	/// minesList is reset.
	/// </summary>
	public void ShowMap(string map_id)
	{
		Debug.Log("ShowMap(" + map_id + "), start = " + Time.realtimeSinceStartup);
		MyProfiler mp = new MyProfiler();
		mp.Start("ShowMap()");
		mp.Start("ReadTiledMap()");
		TiledMap tiledMap = GameControl.control.ReadTiledMap(map_id);
		mp.End("ReadTiledMap()");
		minesList = new List<GameObject>();

		if (tiledMap != null)
		{
			targetList = new List<GameObject>();
			ScenarioController sc = scenarioObject.GetComponent<ScenarioController>();
			sc.Initialize();
			sc.Clear();
			missionScenario.GetComponent<MissionScenarioController>().Clear();
			sc.ReadFromFile(map_id + "-scenario");
			Transform parent = sceneObjects.GetComponent<Transform>();
			List<List<IntPoint>> all_paths = new List<List<IntPoint>>();
			Vector2 pos_land = new Vector2(0.0f, 0.0f);
			GameObject landingZone = null;
			for (int i = 0; i < tiledMap.mapObjects.Count; i++)
			{
				MapObject mo = tiledMap.mapObjects[i];
				// Depth combines the object's z with its per-object offset; most placements below
				// derive their z from it.
				float depth = mo.z + mo.getZOffset();

				bool flgToPlace = true;

				// Layer 10 holds scenario objects. Those without a tile become spawn areas or
				// generic scenario elements; tiles named as hints become hint objects. A layer-10
				// object with any other tile creates nothing, yet is still never placed as a
				// sprite.
				if (mo.layer == 10)
				{
					mp.Start("ScenarioObject");
					String tmp_name = mo.name;
					// Spawn areas go to the mission scenario controller; all other tile-less
					// scenario objects are registered with the ScenarioController under their map
					// name.
					if (mo.tile == null)
					{
						if (mo.mapType == "spawnarea")
						{
							// Add to spawn areas
							GameObject go = Instantiate(scenarioSpawnAreaPrefab, parent);
							mo.SetWorldTransform(go.transform, -1.0f);
							missionScenario.GetComponent<MissionScenarioController>().AddSpawnArea(mo, go, this);
						}
						else
						{
							GameObject go = Instantiate(scenarioElementPrefab, parent);
							mo.SetWorldTransform(go.transform, -11.0f);
							go.GetComponent<ScenarioElement>().mapName = tmp_name;
							sc.AddObject(go.GetComponent<ScenarioElement>());
						}
					}
					else if (mo.tile.Name == "hint_vertical" || mo.tile.Name == "hint_horizontal")
					{
						// One branch serves both hint tiles; the tile name only picks the vertical
						// or horizontal prefab.
						GameObject go = Instantiate(mo.tile.Name == "hint_vertical" ? scenarioHintVPrefab : scenarioHintHPrefab, parent);
						mo.SetWorldTransform(go.transform, -11.0f);
						go.GetComponent<ScenarioHintController>().mapName = tmp_name;
						sc.AddObject(go.GetComponent<ScenarioHintController>());
					}
					flgToPlace = false;
					mp.End("ScenarioObject");
				}
				else if (mo.tile != null)
				{
					// A null tile name is made empty so the switch can match it. Only empty-named
					// tiles reach the static sprite path below, because the default case turns
					// every other unknown name into a free-falling object.
					if (mo.tile.Name == null)
						mo.tile.Name = string.Empty;
					switch (mo.tile.Name)
					{
						// Точечный источник света
						case "pointlight":
							{
								mp.Start("pointlight");
								GameObject go = Instantiate(pointLightPrefab);
								// Width and height are in pixels, so dividing by ppu and by 2
								// gives the centre in world units; with ppu 32 and a 64-pixel-wide
								// object the light sits 1 unit right of mo.x.
								go.GetComponent<Transform>().position = new Vector3(mo.x + mo.width / ppu / 2, mo.y + mo.height / ppu / 2 + 2, depth - 0.1f
	- 3);
								go.GetComponent<Transform>().SetParent(parent);
								go.GetComponent<SFLight>().color = mo.getPropertyColor("color", Color.white);
								go.GetComponent<SFLight>().intensity = mo.getPropertyFloat("intensity", 1.0f);
								go.GetComponent<RectTransform>().sizeDelta = new Vector2(mo.width / ppu, mo.height / ppu);

								LightFlashController lfc = go.GetComponent<LightFlashController>();
								lfc.onTimeMin = mo.getPropertyFloat("OnTimeMin", 2.0f);
								lfc.offTimeMin = mo.getPropertyFloat("OffTimeMin", 0.0f);
								lfc.onTimeMax = mo.getPropertyFloat("OnTimeMax", 6.0f);
								lfc.offTimeMax = mo.getPropertyFloat("OffTimeMax", 0.0f);
								// IsLight defaults to 1, so a light is on unless the map sets it
								// to 0; an off light's object is deactivated.
								lfc.isOn = mo.getPropertyInt("IsLight", 1) != 0;
								go.SetActive(lfc.isOn);

								flgToPlace = false;
								mp.End("pointlight");
								break;
							}

						// Спот
						case "spotlight":
							{
								mp.Start("spotlight");
								GameObject go = Instantiate(spotLightPrefab);
								// Puts the light at the centre of the rectangle rotated by
								// mo.rotation, working in pixels and dividing back by ppu. Example
								// with rotation 0, ppu 32, x 2, width 64, height 32: posx = (64 +
								// 32) / 32 = 3, posy = y + 0.5.
								float posx = (mo.x * ppu + mo.width * Mathf.Cos(mo.rotation * Mathf.Deg2Rad) / 2 + mo.height * Mathf.Sin(mo.rotation * Mathf.Deg2Rad) / 2) / ppu;
								float posy = (mo.y * ppu + mo.height * Mathf.Cos(mo.rotation * Mathf.Deg2Rad) / 2 - mo.width * Mathf.Sin(mo.rotation * Mathf.Deg2Rad) / 2) / ppu;
								go.GetComponent<Transform>().position = new Vector3(posx, posy + 2, depth - 0.1f - 3);
								go.GetComponent<Transform>().localRotation = Quaternion.AngleAxis(-mo.rotation, new Vector3(0, 0, 1));
								go.GetComponent<Transform>().SetParent(parent);
								go.GetComponent<SFLight>().color = mo.getPropertyColor("color", Color.white);
								go.GetComponent<SFLight>().intensity = mo.getPropertyFloat("intensity", 1.0f);
								go.GetComponent<RectTransform>().sizeDelta = new Vector2(mo.width / ppu, mo.height / ppu);

								LightFlashController lfc = go.GetComponent<LightFlashController>();
								lfc.onTimeMin = mo.getPropertyFloat("OnTimeMin", 2.0f);
								lfc.offTimeMin = mo.getPropertyFloat("OffTimeMin", 0.0f);
								lfc.onTimeMax = mo.getPropertyFloat("OnTimeMax", 6.0f);
								lfc.offTimeMax = mo.getPropertyFloat("OffTimeMax", 0.0f);
								lfc.isOn = mo.getPropertyInt("IsLight", 1) != 0;
								go.SetActive(lfc.isOn);

								flgToPlace = false;
								mp.End("spotlight");
								break;
							}

						// Источник пара
						case "steamgenerator":
							{
								mp.Start("steamgenerator");
								GameObject go = Instantiate(steamPrefab, parent);
								// Steam, dropzone and landing zone objects are sized through
								// SetWorldTransform with a fixed pixel size per prefab.
								mo.SetWorldTransform(go.transform, depth - 10.1f, new Vector2(128, 256));
								SteamScript ss = go.GetComponent<SteamScript>();
								ss.period = mo.getPropertyFloat("period", 4.0f);
								ss.starttime = mo.getPropertyFloat("starttime", 2.0f);
								flgToPlace = false;
								mp.End("steamgenerator");
								break;
							}

						// Загрузочная зона
						case "dropzone":
							{
								GameObject go = Instantiate(dropzonePrefab, parent);
								mo.SetWorldTransform(go.transform, -11.0f, new Vector2(192, 128));
								// The dropzone keeps its world position, original map size and map
								// object, and then redraws itself before being registered as a
								// target and as a scenario object.
								go.GetComponent<DropzoneController>().globalCoords = go.transform.position;
								go.GetComponent<DropzoneController>().originalWidth = mo.width;
								go.GetComponent<DropzoneController>().originalHeight = mo.height;
								go.GetComponent<DropzoneController>().mapObject = mo;
								go.GetComponent<DropzoneController>().forceUpdateDesign();
                                targetList.Add(go);
								go.GetComponent<DropzoneController>().mapName = mo.name;
								sc.AddObject(go.GetComponent<DropzoneController>());

								flgToPlace = false;
								break;
							}

						// Посадочная зона
						case "landingzone":
							{
								GameObject go = Instantiate(landingZonePrefab, parent);
								mo.SetWorldTransform(go.transform, -1.0f, new Vector2(256, 256));
								// If the map has several landing zones, the last one read sets the
								// character's start position; with none, the character starts at
								// (0, 0).
								pos_land = new Vector2(go.transform.position.x, go.transform.position.y);
								landingZone = go;
								go.GetComponent<LandingZoneScript>().mapName = mo.name;
								go.GetComponent<LandingZoneScript>().Initialize();
								sc.AddObject(go.GetComponent<LandingZoneScript>());

								flgToPlace = false;
								break;
							}

						// Бочка 1 большая
						case "barrel1_big":
							{
								mp.Start("barrel1_big");
								GameObject go = Instantiate(barrelPrefab, parent);
								go.GetComponent<BarrelScript>().Initialize(mo, parent);
								flgToPlace = false;
								mp.End("barrel1_big");
								break;
							}

						// Вентилятор 1
						case "fan1":
							{
								mp.Start("fan1");
								GameObject go = Instantiate(fan1Prefab, parent);
								go.GetComponent<FanController>().Initialize(mo, parent);
								flgToPlace = false;
								mp.End("fan1");
								break;
							}

						// Чейнсет
						case "chainset1":
							{
								mp.Start("chainset1");
								GameObject go = Instantiate(chainset1Prefab, parent);
								go.GetComponent<ChainsetController>().Initialize(mo, parent);
								flgToPlace = false;
								mp.End("chainset1");
								break;
							}

						// Лампы сигнальные
						case "lamps64":
							{
								GameObject go = Instantiate(lamps64Prefab, parent);
								go.GetComponent<FramedAnimationController>().Initialize(mo, parent);
								flgToPlace = false;
								break;
							}

						// Колба
						case "kolba":
							{
								GameObject go = Instantiate(kolbaPrefab, parent);
								go.GetComponent<KolbaController>().Initialize(mo, parent);
								flgToPlace = false;
								break;
							}

						// Мониторы 64x64
						case "monitor64x64":
							{
								GameObject go = Instantiate(monitor64x64Prefab, parent);
								go.GetComponent<MonitorController>().Initialize(mo, parent);
								flgToPlace = false;
								break;
							}

						// Мониторы 128x64
						case "monitor128x64":
							{
								GameObject go = Instantiate(monitor128x64Prefab, parent);
								go.GetComponent<MonitorController>().Initialize(mo, parent);
								flgToPlace = false;
								break;
							}

						// Мониторы 128x128
						case "monitor128x128":
							{
								GameObject go = Instantiate(monitor128x128Prefab, parent);
								go.GetComponent<MonitorController>().Initialize(mo, parent);
								flgToPlace = false;
								break;
							}

						default:
							// Any other named tile becomes a physics object using the tile's
							// sprite and collider outline; a tile without an outline gets an empty
							// collider.
							if (mo.tile.Name != string.Empty)
							{
								// Свободно падающий объект. Простой, но имеет физику
								mp.Start("freefall");
								GameObject go = Instantiate(freeFallObjectPrefab, parent);
								mo.SetWorldTransform(go.transform, mo.z + mo.getZOffset());
								go.transform.rectTransform().sizeDelta = new Vector2(mo.width, mo.height);
								go.GetComponent<SpriteRenderer>().sprite = mo.tile.TileSprite;
								if (mo.tile.egde_collider_points != null)
								{
									Vector2[] points = mo.tile.egde_collider_points;
									go.GetComponent<PolygonCollider2D>().points = points;
								}
								else
									go.GetComponent<PolygonCollider2D>().points = new Vector2[0];
								// A missing mass property yields -1 and keeps the prefab's
								// Rigidbody2D mass; any value from 0 upward replaces it.
								float mass = mo.getPropertyFloat("mass", -1.0f);
								if (mass >= 0.0f)
								{
									go.GetComponent<Rigidbody2D>().mass = mass;
								}
								flgToPlace = false;
								mp.End("freefall");
							}
							break;
					}

					// Only tiles with an empty name get here; every other case cleared the flag.
					// The map object keeps a reference to the created sprite, or null when another
					// object was made.
					if (flgToPlace)
					{
						mp.Start("isputoriginal");
						// Static sprite placed directly at the map coordinates and depth, unlike
						// the centred prefab placements above.
						GameObject gameOb = Instantiate(emptyGameObjectPrefab, transform.position, Quaternion.identity);
						gameOb.GetComponent<SpriteRenderer>().sprite = mo.tile.TileSprite;
						gameOb.GetComponent<Transform>().position = new Vector3(mo.x, mo.y, depth);
						gameOb.GetComponent<Transform>().SetParent(parent);
						gameObjects.Add(gameOb);

						// Only objects, system and overlay layers with an edge collider get a
						// PolygonCollider2D and feed the shadow merge.
						if (mo.layer == MapObject.LayerObjects ||
							mo.layer == MapObject.LayerSystem ||
							mo.layer == MapObject.LayerOverlay)
						{
							if (mo.tile.is_edge_collider)
							{
								PolygonCollider2D poly = gameOb.GetComponent<PolygonCollider2D>();
								poly.enabled = true;
								poly.points = mo.tile.egde_collider_points;

								List<IntPoint> tmp_poly = new List<IntPoint>();

								for (int j = 0; j < mo.tile.egde_collider_points.Length; j++)
								{
									// Clipper works on integer points, so coordinates are scaled
									// by 100 here and divided by 100 later, keeping two decimal
									// places; for example x 3.257 becomes 325 and returns as 3.25.
									tmp_poly.Add(new IntPoint((mo.x + mo.tile.egde_collider_points[j].x) * 100, (mo.y + mo.tile.egde_collider_points[j].y) * 100));
								}

								all_paths.Add(tmp_poly);
							}
						}
						// Marked static after placement; the same flag is set on the shadow
						// objects.
						gameOb.isStatic = true;
						mo.gameObject = gameOb;
						// System tiles stay hidden unless isShowSystem is set; all others are made
						// visible.
						if (mo.tile.is_system && !this.isShowSystem)
						{
							mo.gameObject.GetComponent<SpriteRenderer>().enabled = false;
						}
						else
						{
							mo.gameObject.GetComponent<SpriteRenderer>().enabled = true;
						}
						mp.End("isputoriginal");
					}
					else
						mo.gameObject = null;
				}
			}

			mp.Start("mergeshadows");
			List<List<IntPoint>> solution = new List<List<IntPoint>>();
			Clipper c = new Clipper();
			c.AddPaths(all_paths, PolyType.ptSubject, true);
			// Merges all edge-collider outlines of the objects, system and overlay layers into as
			// few polygons as possible. Each merged polygon becomes one shadow caster instead of
			// one caster per tile. Under non-zero fill, an area covered by overlapping outlines
			// stays inside.
			c.Execute(ClipType.ctUnion, solution, PolyFillType.pftNonZero, PolyFillType.pftNonZero);
			for (int mm = 0; mm < solution.Count; mm++)
			{
				List<IntPoint> pr = solution[mm];
				// Outlines with fewer than two points are skipped. The loop writes the Clipper
				// points in reverse order, so the last Clipper point becomes the first shadow
				// vertex.
				if (pr.Count > 1)
				{
					Vector2[] sh_points = new Vector2[pr.Count];
					int _count = pr.Count - 1;
					for (int k = pr.Count - 1; k >= 0; k--)
					{
						sh_points[_count - k].x = pr[k].X / 100.0f;
						sh_points[_count - k].y = pr[k].Y / 100.0f;
					}

					GameObject new_s_ob = Instantiate(emptyGameObjectPrefab, transform.position, Quaternion.identity);
					new_s_ob.isStatic = true;
					// Shadow vertices are already in world coordinates, so the shadow object sits
					// at the origin.
					new_s_ob.GetComponent<Transform>().position = new Vector3(0, 0, 0);
					new_s_ob.GetComponent<Transform>().SetParent(parent);
					gameObjects.Add(new_s_ob);
					SFPolygon light_poly = new_s_ob.AddComponent<SFPolygon>();
					light_poly.looped = true;
					light_poly.verts = sh_points;
					light_poly.lightPenetration = 1.5f;
					light_poly.opacity = 1.0f;
				}
			}
			mp.End("mergeshadows");

			mp.Start("other");
			// Landing zone starts receiving only after every map object exists.
			if (landingZone != null)
				landingZone.GetComponent<LandingZoneScript>().startReceiving();

			// The ship is placed at the landing zone position found above and hidden; world
			// gravity comes from the asteroid data.
			character.GetComponent<MainController>().setPosition(new Vector2(pos_land.x, pos_land.y));
			character.GetComponent<MainController>().initialGravity = 1.0f;
			Physics2D.gravity = new Vector3(0.0f, -asteroidStatic.gravity * 5.0f);
			character.GetComponent<MainController>().hideShip();
			// Map properties override the dark-grey ambient and black fog defaults; both are
			// pushed to the main camera's SFRenderer.
			mapAmbientColor = tiledMap.getPropertyColor("ambientColor", new Color(0.1f, 0.1f, 0.1f, 1.0f));
			mapFogColor = tiledMap.getPropertyColor("fogColor", new Color(0.0f, 0.0f, 0.0f, 1.0f));
			Camera.main.GetComponent<SFRenderer>().ambientLight = mapAmbientColor;
			Camera.main.GetComponent<SFRenderer>().scatterColor = mapFogColor;
			GetComponent<PerfectPixel>().setUpPosition();

			// Добавляем активные объекты в ScenarioController'а
			sc.AddObject(missionScenario);
			// The intercom and the cargo device, when the ship has one, join the scenario so its
			// triggers can address them.
			sc.AddObject(intercom);
			if (character.GetComponent<MainController>().cargoDevice != null)
				sc.AddObject(character.GetComponent<MainController>().cargoDevice);
			mp.End("other");

			// Fired after every scenario object is registered, so the mission's Initialize
			// handlers can find all of them.
			sc.MakeTrigger(new ScenarioTrigger(sc, "Mission", ScenarioElementEvent.Initialize, (TNodeValue)0.0f));
		}

		mp.End("ShowMap()");
		mp.ShowStat();
	}

	/// <summary>
	/// Загружает сцену
	/// </summary>
	void LoadScene()
	{
		// Looks up the map of the current mission and reads it once to check that it exists;
		// ShowMap reads it again by the same id. When it's missing only a log line is written and
		// the scene stays as it was.
		MissionData md = currentMission.getMissionLib();

		String map_id = md.map;
		TiledMap tiledMap = GameControl.control.ReadTiledMap(map_id);
		if (tiledMap != null)
		{
			ClearScene();
			ShowMap(map_id);

			asteroidName.GetComponent<Text>().text = asteroidStatic.asteroid_name;

			// Resets the time scale and hides the pause window, since a pause could have left
			// timeScale at another value.
			Time.timeScale = 1.0f;
			pauseWindow.SetActive(false);
			isMissionActive = true;
            ingameMusic.GetComponent<IngameMusic>().startIngameMusic();
		}
		else
			Debug.Log("Map " + map_id + " was not found!");
	}

	/// <summary>
	/// Обработка изменения уровня (всевозможного) звука
	/// </summary>
	public void SetMusicVolume()
	{

	}
	/// <summary>
	/// Sets up the level in a fixed order: followers and panels first, then mission and asteroid
	/// data, the background, the map, the intercom and finally event handlers and controls. Without
	/// mission data or asteroid data it returns to the level selection scene.
	/// </summary>
	void Start()
	{
        Debug.Log("Canvas Zoom X = " + parentCanvas.transform.rectTransform().localScale.x);
        // Created first so AddFollower works for objects that register during map loading.
        followers = new Dictionary<string, FollowerController>();

		GameControl.control.FillTextTemplates(pauseWindowTexts);
		// forceOpen with None closes every panel and sets currentPanel to None without a click
		// sound.
		ActivatePanel(ASPanel.None, false, true);

		intercom = GameControl.control.playerData.intercom;

		string file_name = GameControl.control.currentMissionIdent;
		MissionUserData mud = GameControl.control.playerData.getMissionUserData(file_name);

		if (mud != null)
		{
			currentMission = mud;

			asteroidStatic = GameControl.control.getCurrentAsteroidData();
			// Leaves before gameObjects and the background are created, so Update skips its
			// asteroid work for this frame.
			if(asteroidStatic == null)
			{
                SwitchScene("SelectLevelScene");
                return;
			}

			gameObjects = new List<GameObject>();

			// The background needs the asteroid coordinates and speed, so it is built after
			// asteroidStatic and before LoadScene.
			background = BackgroundController.CreateInstance(backgroundCamera.transform, backgroundCamera, asteroidStatic.coords, asteroidStatic.speed, false);

			LoadScene();

			// Проверяем буфер входящих сообщений по текущей миссии
			intercom.RemoveInMissionMessages(mud.ident);
			// Пересчитываем статистику
			intercom.RecountStats();
			// Инициализируем кнопку и панель интеркома
			intercomBtn.GetComponent<IntercomBtnController>().Initialize(intercom);
			// Both intercom widgets are initialized before AttachHandlers subscribes to their
			// events.
			intercomPanel.GetComponent<IntercomUIController>().Initialize(intercom);
			// Запускаем таймер уровня

			levelStartingTime = Time.realtimeSinceStartup;

			// Подключаем обработчики событий
			AttachHandlers();
			// Music volume and control widgets are applied once here; later changes come through
			// the sound event and ChangeControls.
			SetMusicVolume();
			ShowControls();
		}
		else
		{
			SwitchScene("SelectLevelScene");
			return;
		}
	}

	/// <summary>
	/// Срабатывает, когда этот скрипт прекращает свое существование
	/// </summary>
	void OnDestroy()
	{
		// Отключаем обработчики событий
		DetachHandlers();
	}

	/// <summary>
	/// Обработка нажатия на кнопку выхода
	/// </summary>
	public void BtnExit()
	{
		Application.Quit();
	}

    /// <summary>
    /// Вызывается каждый кадр
    /// </summary>
    void Update()
	{
        // Escape closes the level when the pause window is already open and opens the pause menu
        // otherwise.
        if (Input.GetKeyDown(KeyCode.Escape))
        {   if (pauseWindow.activeSelf)
                SwitchScene("SelectLevelScene");
            else
                PauseMenuBtn();
        }

        // Speed is scaled by deltaTime times 60, so at 60 frames per second each frame adds one
        // speed step.
        if (asteroidStatic != null)
		{
            Vector2 newcoords = asteroidStatic.coords;
            Vector2 speed = asteroidStatic.speed;
            
            newcoords += speed * (Time.deltaTime * 60);
            // Wraps each coordinate into [-0.5, 0.5) by subtracting the nearest integer; for
            // example 0.7 becomes 0.7 - 1 = -0.3, and -0.6 becomes -0.6 + 1 = 0.4.
            newcoords = new Vector2(newcoords.x - Mathf.Floor(newcoords.x + 0.5f), newcoords.y - Mathf.Floor(newcoords.y + 0.5f));
            asteroidStatic.coords = newcoords;
            asteroidStatic.speed = speed;

            if (background != null)
            {
                background.setCoords(newcoords);
                background.setCharacterCoords(Camera.main.transform.position);

                // The background camera follows the ship in x and y but keeps its own depth.
                Vector3 pos = character.transform.position;
                pos.z = backgroundCamera.transform.position.z;
                backgroundCamera.transform.position = pos;
            }
		}
		
	}

	/// <summary>
	/// Конец миссии...
	/// </summary>
	/// <param name="isSuccess"></param>
	public void gameOver(bool isSuccess, ShipLostReasons lr)
	{
		// Stops the mission, fills a MissionReport from the ship's fuel, energy, loss reason,
		// elapsed time and subtasks, stores it in GameControl and shows the report for the current
		// mission.
		isMissionActive = false;
        ingameMusic.GetComponent<IngameMusic>().stopIngameMusic();
		levelTotalTime = Time.realtimeSinceStartup - levelStartingTime;
		MissionReport mr = new MissionReport();
		MainController mc = character.GetComponent<MainController>();

		mr.fuelLeft = mc.fuelLevel;
		mr.energyLeft = mc.energyLevel;
		mr.shipLostReason = lr;
		mr.totalTime = levelTotalTime;
		mr.isSuccess = isSuccess;
		mr.subtasks = missionScenario.subtasks;

		// Counted on each call, for success and failure alike.
		asteroidStatic.levelPlayedCounter++;

		GameControl.control.currentMissionReport = mr;

		missionReportController.GetComponent<MissionReportController>().ShowReport(currentMission);
	}

	/// <summary>
	/// Обработка действия с инвентарем
	/// </summary>
	/// <param name="itemId">id инвентарного предмета</param>
	/// <param name="btn">кнопка</param>
	public void activeItemActionClick(int itemId, GameObject btn)
	{
		// Runs the item's own click action and plays the sound kind that the action returns on the
		// button that was pressed.
		InvItem ii = GameControl.control.playerData.inventory.getItemData(itemId);
		PanelItemSoundType res = ii.con.ClickAction();
		// The action changes the item in place, so the inventory tells its listeners.
		GameControl.control.playerData.inventory.AddChange(itemId, 0);
		btn.GetComponent<FPanelItemController>().MakeSound(res);
	}

	/// <summary>
	/// Обработка нажатия на "Меню"
	/// </summary>
	public void PauseMenuBtn()
	{ 
		// With forceOpen false, a second press while the menu is open closes it.
		ActivatePanel(ASPanel.Menu, true, false);
	}

	/// <summary>
	/// Обработка нажатия на "Continue"
	/// </summary>
	public void ContinueBtn()
	{
		btnClickSound.GetComponent<AudioSource>().Play();
		// Restores normal time before closing panels; Restart and Go To Base do the same before
		// leaving the scene.
		Time.timeScale = 1.0f;
		ActivatePanel(ASPanel.None, true, true);
	}

	/// <summary>
	/// Нажатие на кнопку restart ==> Загружаем текущую сцену
	/// </summary>
	public void RestartBtn()
	{
		btnClickSound.GetComponent<AudioSource>().Play();
		Time.timeScale = 1.0f;
        // Reloads the asteroid scene through the loading screen, which runs Start again from
        // scratch.
        SwitchScene("SceneAsteroid", true);
	}

	/// <summary>
	/// Нажатие на кнопку go To Base ==> Выходим в меню выбора уровней
	/// </summary>
	public void GoToBaseBtn()
	{
		btnClickSound.GetComponent<AudioSource>().Play();
		Time.timeScale = 1.0f;
        SwitchScene("SelectLevelScene");
	}

	/// <summary>
	/// Обработчик - закрытие/открытие интеркома
	/// </summary>
	public void OpenIntercomPanel()
	{
		// Toggles the intercom through the intercom model, not the panel: closes it when the main
		// window is shown, otherwise opens the contact list.
		if (intercomPanel != null)
		{
			btnClickSound.GetComponent<AudioSource>().Play();
			if (intercomPanel.GetComponent<IntercomUIController>().IsMainWindowActive())
				intercom.CloseWindow();
			else
				intercom.OpenContactList();
		}
	}

	/// <summary>
	/// Нажатие на кнопку открытия панели оборудования
	/// </summary>
	public void Btn_ShowControlPanel()
	{
		ActivatePanel(ASPanel.Equipment, true, false);
	}

	/// <summary>
	/// Нажатие на кнопку закрытия панели оборудования
	/// </summary>
	public void Btn_CloseControlPanel()
	{
		ActivatePanel(ASPanel.None, true, false);
	}

	/// <summary>
	/// Обработка запроса интеркома на показ/скрытие панели
	/// </summary>
	public void IntercomUIRequestShow(bool isOpen)
	{
		// Forced so an intercom request always opens or closes the panel instead of toggling it,
		// and without a click sound.
		if (isOpen)
			ActivatePanel(ASPanel.Intercom, false, true);
		else
			ActivatePanel(ASPanel.None, false, true);
	}

	/// <summary>
	/// Обработка нажатия на кнопку Facebook'а
	/// </summary>
	public void FBShareBtn()
	{
		FBShare fb = GameControl.control.fbshare;
		// The lambda forwards both callback values; FBShareCallback ignores the code and shows the
		// text in an OK dialog.
		fb.Share((result, text) => FBShareCallback(result, text));

	}

	/// <summary>
	/// Callback сообщение от FB Share
	/// </summary>
	/// <param name="errorCode">код результата</param>
	/// <param name="errorText">сообщение</param>
	protected void FBShareCallback(int errorCode, string errorText)
	{
		DialogWindowController.CreateWindow(parentCanvas.transform, errorText, new string[] { "OK" }, null);
	}

	/// <summary>
	/// Switches the overlay panel. Asking for the panel that is already current without forceOpen
	/// turns into None, so the button toggles. None closes all four panels; any other panel is
	/// opened and only the previously current one is closed. For example, Equipment while Menu is
	/// open opens Equipment and closes Menu.
	/// </summary>
	public void ActivatePanel(ASPanel panel, bool isSound, bool forceOpen)
	{
		Debug.Log("Activate Panel = " + panel);
		// None is left out because it has no window to open or close.
		ASPanel[] closePanels = new ASPanel[] { ASPanel.Equipment, ASPanel.Menu, ASPanel.Password, ASPanel.Intercom };

		if (isSound)
			btnClickSound.GetComponent<AudioSource>().Play();

		if (panel == currentPanel && !forceOpen)
			panel = ASPanel.None;

		if (panel == ASPanel.None)
		{
			foreach (ASPanel closePanel in closePanels)
			{
				ClosePanel(closePanel);
			}
		}
		else
		{
			foreach (ASPanel oldPanel in closePanels)
			{
				if (oldPanel == panel)
					OpenPanel(oldPanel);
				else
				{
					if (oldPanel == currentPanel)
						ClosePanel(oldPanel);
				}
			}
		}

		// Updated last, because the loops above compare against the old value.
		currentPanel = panel;
	}

	/// <summary>
	/// Maps each panel to its open action; Password and None have none.
	/// </summary>
	protected void OpenPanel(ASPanel asp)
	{
		switch (asp)
		{
			case ASPanel.Equipment:
				if (controlPanel != null)
					controlPanel.GetComponent<ControlPanelController>().Btn_ShowControlPanel();
				break;
			case ASPanel.Menu:
				pauseWindow.SetActive(true);
				break;
			case ASPanel.Password:
				break;
			case ASPanel.Intercom:
				intercomPanel.GetComponent<IntercomUIController>().Show(true);
				break;

			default:
				break;
		}
	}

	/// <summary>
	/// Mirror of OpenPanel; the menu panel is simply the pause window being hidden.
	/// </summary>
	protected void ClosePanel(ASPanel asp)
	{
		switch (asp)
		{
			case ASPanel.Equipment:
				if (controlPanel != null)
					controlPanel.GetComponent<ControlPanelController>().Btn_CloseControlPanel();
				break;
			case ASPanel.Menu:				
				pauseWindow.SetActive(false);
				break;
			case ASPanel.Password:
				break;
			case ASPanel.Intercom:
				intercomPanel.GetComponent<IntercomUIController>().Show(false);
				break;

			default:
				break;
		}
	}

	/// <summary>
	/// Creates a follower marker under followersContainer that tracks go with the given colour and
	/// size. It returns false and changes nothing when ident is already in use.
	/// </summary>
	public bool AddFollower(
		string ident, 
		GameObject go,
		Color color, 
		float size)
	{
		if (!followers.ContainsKey(ident))
		{
			GameObject fGo = 
				Instantiate(
					followerPrefab, 
					transform.position, 
					Quaternion.identity, 
					followersContainer.transform);
			FollowerController fc = fGo.GetComponent<FollowerController>();
			fc.target = go;
			fc.isTargetUI = false;
			fc.size = size;
			fc.color = color;
			fc.updateDesign();
			// Stored only after the follower's design is updated, so lookups always find a fully
			// set up marker.
			followers.Add(ident, fc);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns false when no follower has this ident.
	/// </summary>
	public bool RemoveFollower(string ident)
	{
		if (followers.ContainsKey(ident))
		{
			// Destroys the follower's object and frees its ident for a later AddFollower.
			Destroy(followers[ident].gameObject);
			followers.Remove(ident);
			return true;
		}
		return false;
	}
}
