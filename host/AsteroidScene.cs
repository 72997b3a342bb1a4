// The mission scene (SceneAsteroid): MainScene on the main camera with every object its fields name, the map object prefabs, and the item prefabs.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>
	/// Maps each Resources path to its builder method. The builders are passed as method groups, so
	/// nothing is built here; code that loads "ItemPrefabs/NuclearBomb" and the others receives
	/// what these methods make.
	/// </summary>
	static void RegisterAsteroidPrefabs()
	{
		Engine.RegisterPrefab("ItemPrefabs/NuclearBomb", NuclearBomb);
		Engine.RegisterPrefab("ItemPrefabs/LaserRay", LaserRay);
		Engine.RegisterPrefab("ItemPrefabs/LaserBeamBoom", LaserBeamBoom);
		Engine.RegisterPrefab("ItemPrefabs/LiveBarrel", LiveBarrel);
	}

	/// <summary>
	/// Builds the whole mission scene by hand. The camera and the scenario object stay inactive
	/// while their components get wired, and are switched on together at the end. Unity wakes
	/// components on an inactive object only when it is activated, so MainScene and
	/// MissionScenarioController never run with unset fields.
	/// </summary>
	static void SceneAsteroid()
	{
		Persistent();
		GameObject cam = MainCamera();
		// Deactivated before MainScene, SFRenderer and PerfectPixel are added, so none of them
		// wakes until every field below is filled.
		cam.SetActive(false);
		// Made before MainScene, so its Start (which makes its lists) runs before MainScene's Start uses them.
		GameObject scenario = new GameObject("MissionScenario");
		// Stays inactive like the camera until the end of this method, so msc.notifications is
		// already set when its scripts first run.
		scenario.SetActive(false);
		MissionScenarioController msc = scenario.AddComponent<MissionScenarioController>();
		// MainScene, SFRenderer and PerfectPixel share the camera object. PerfectPixel is given
		// the background camera, the canvas and the ship as each of them is created.
		MainScene ms = cam.AddComponent<MainScene>();
		cam.AddComponent<SFRenderer>();
		PerfectPixel pp = cam.AddComponent<PerfectPixel>();
		// The mission scenario is reached through MainScene, and also receives the notifications
		// panel directly further down.
		ms.missionScenario = msc;

		// A separate root object with its own Camera, shared by MainScene and PerfectPixel.
		ms.backgroundCamera = new GameObject("BackgroundCamera");
		ms.backgroundCamera.AddComponent<Camera>();
		pp.bgcamera = ms.backgroundCamera;
		// ct is the parent of nearly all on-screen UI built below; the ship, music and scene roots
		// are not under it.
		GameObject canvas = Canvas();
		Transform ct = canvas.transform;
		ms.parentCanvas = canvas;
		pp.mainCanvas = canvas;
		// The same click sound is handed to EquipmentPanel, where it becomes all three sounds of
		// every equipment cell.
		ms.btnClickSound = Sound("BtnClickSound", ct);

		ms.sceneObjects = new GameObject("SceneObjects");
		// The ship object is a scene root; the canvas is passed in only so its fuel and energy
		// bars sit on the UI. PerfectPixel and the touchpad's DragPanelEvents both point at this
		// same object.
		ms.character = Ship(ct);
		pp.target = ms.character;
		ms.scenarioObject = new GameObject("Scenario");
		ms.scenarioObject.AddComponent<ScenarioController>();
		// Notifications go to the scenario controller rather than to MainScene.
		msc.notifications = Notifications(ct);

		// BuildPrefab receives a builder. Builders that need an argument are wrapped in lambdas,
		// which lets one method yield differently named prefabs, as with the two lights and three
		// monitors.
		ms.emptyGameObjectPrefab = Engine.BuildPrefab(MapTile);
		ms.pointLightPrefab = Engine.BuildPrefab(() => MapLight("PointLight"));
		ms.spotLightPrefab = Engine.BuildPrefab(() => MapLight("SpotLight"));
		ms.steamPrefab = Engine.BuildPrefab(Steam);
		ms.dropzonePrefab = Engine.BuildPrefab(Dropzone);
		ms.landingZonePrefab = Engine.BuildPrefab(LandingZone);
		ms.barrelPrefab = Engine.BuildPrefab(Barrel);
		ms.fan1Prefab = Engine.BuildPrefab(Fan);
		ms.chainset1Prefab = Engine.BuildPrefab(Chainset);
		ms.lamps64Prefab = Engine.BuildPrefab(Lamps);
		ms.kolbaPrefab = Engine.BuildPrefab(Kolba);
		// Only the name differs between the three monitors. It names the object and its screen
		// sprite, e.g. "Monitor128x64" gives the sprite "Monitor128x64-screen", which is 64x64 for
		// every size.
		ms.monitor64x64Prefab = Engine.BuildPrefab(() => Monitor("Monitor64x64"));
		ms.monitor128x64Prefab = Engine.BuildPrefab(() => Monitor("Monitor128x64"));
		ms.monitor128x128Prefab = Engine.BuildPrefab(() => Monitor("Monitor128x128"));
		ms.freeFallObjectPrefab = Engine.BuildPrefab(FreeFall);
		ms.collectableItemPrefab = Engine.BuildPrefab(Collectable);
		// Scenario rectangles and hints are scaled by the map to their size: the element from 2x2 units, the hints as their tile.
		ms.scenarioElementPrefab = Engine.BuildPrefab(() => ScenarioArea<ScenarioElement>("ScenarioElement", new Vector2(2f, 2f)));
		// The vertical hint's base is 2x4 units and the horizontal one's is 4x2; both carry
		// ScenarioHintController and therefore get a pickup sound.
		ms.scenarioHintVPrefab = Engine.BuildPrefab(() => ScenarioArea<ScenarioHintController>("HintV", new Vector2(2f, 4f)));
		ms.scenarioHintHPrefab = Engine.BuildPrefab(() => ScenarioArea<ScenarioHintController>("HintH", new Vector2(4f, 2f)));
		// A bare named object with no components.
		ms.scenarioSpawnAreaPrefab = Engine.BuildPrefab(() => new GameObject("SpawnArea"));

		ms.overlayUIMarkers = Ui("OverlayUIMarkers", ct);
		ms.followersContainer = Ui("Followers", ct);
		ms.followerPrefab = Engine.BuildPrefab(FollowerArrow);
		// Starts with empty text, to be filled by MainScene.
		ms.asteroidName = Label("AsteroidName", ct, "");

		Button("PauseMenuBtn", ct, ms, "PauseMenuBtn");
		ms.pauseWindow = Ui("PauseWindow", ct);
		Transform pw = ms.pauseWindow.transform;
		// The header and the four captioned buttons are gathered into one array so MainScene can
		// reach all of the window's texts together; the bracketed strings are passed as given.
		ms.pauseWindowTexts = new GameObject[]
		{
			Label("PauseHeader", pw, "[[Pause.Header]]"),
			CaptionedButton("ContinueBtn", pw, ms, "ContinueBtn", "[[Pause.Continue]]"),
			CaptionedButton("RestartBtn", pw, ms, "RestartBtn", "[[Pause.Restart]]"),
			CaptionedButton("GoToBaseBtn", pw, ms, "GoToBaseBtn", "[[Pause.ToBase]]"),
			CaptionedButton("BtnExit", pw, ms, "BtnExit", "[[Pause.Exit]]")
		};

		// MissionReport and ControlPanel both return inactive objects; they are activated only at
		// the end of this method, after their controllers are assigned here.
		ms.missionReportController = MissionReport(ct);
		ms.controlPanel = ControlPanel(ct, ms);
		// Returns the panel itself, not its virtual pixel canvas parent.
		ms.equipmentPanel = EquipmentPanel(ct, canvas, ms.btnClickSound);

		ms.intercomBtn = Ui("IntercomBtn", ct);
		IntercomBtnController ibc = ms.intercomBtn.AddComponent<IntercomBtnController>();
		ms.intercomBtn.AddComponent<Image>();
		// The button calls OnBtnClick on the IntercomBtnController on the same object. This
		// mirrors the persistent-listener wiring in Cell.
		ms.intercomBtn.AddComponent<Button>().onClick.AddPersistentListener(ibc, "OnBtnClick");
		// Only the Text component of the label is kept.
		ibc.unreadText = Label("IntercomUnread", ms.intercomBtn.transform, "").GetComponent<Text>();
		ms.intercomPanel = IntercomPanel(ct);
		Button("OpenIntercomPanel", ct, ms, "OpenIntercomPanel");
		Button("FBShareBtn", ct, ms, "FBShareBtn");

		// A root object outside the canvas; both tracks are its children.
		ms.ingameMusic = new GameObject("IngameMusic");
		// The array order is Music1 then Music2.
		ms.ingameMusic.AddComponent<IngameMusic>().musics = new GameObject[]
		{
			Sound("Music1", ms.ingameMusic.transform, 120f),
			Sound("Music2", ms.ingameMusic.transform, 120f)
		};

		// The on-screen controls (Easy Touch) and the device switch.
		ms.mainJoystick = Picture("MainJoystick", ct);
		// The stick, d-pad and stop button are what Program.Drag drives by setting their axis
		// values directly.
		ms.mainJoystick.AddComponent<ETCJoystick>();
		// The thumb is a child of the stick, so it moves and hides with it.
		ms.mainJoystickThumb = Picture("MainJoystickThumb", ms.mainJoystick.transform);
		ms.mainDPad = Picture("MainDPad", ct);
		ms.mainDPad.AddComponent<ETCDPad>();
		ms.mainStopBtn = Picture("MainStopBtn", ct);
		ms.mainStopBtn.AddComponent<ETCButton>();
		ms.mainTouchpad = Picture("MainTouchpad", ct);
		// The touchpad acts on the same ship that PerfectPixel follows.
		ms.mainTouchpad.AddComponent<DragPanelEvents>().character = ms.character;
		// Unlike the other plain buttons, this one is kept, as the controls-switch icon.
		ms.changeControlsIcon = Button("ChangeControls", ct, ms, "ChangeControls");

		// Everything built inactive is switched on here, once all fields are wired. The report and
		// control panel come last, after the camera and scenario objects are live.
		cam.SetActive(true);
		scenario.SetActive(true);
		ms.missionReportController.SetActive(true);
		ms.controlPanel.SetActive(true);
	}

	// The ship: body, outline, lamp light, fuel and energy bars. The outline stands on two legs, so a charge dropped
	// one unit below the ship's centre (NuclearMiner) from a landed ship falls between them onto the ground.
	static GameObject Ship(Transform canvas)
	{
		// Built inactive so that MainController's fields are set before it wakes; the ship is
		// activated just before it is returned.
		GameObject go = new GameObject("Ship");
		go.SetActive(false);
		go.AddComponent<SpriteRenderer>();
		go.AddComponent<Rigidbody2D>();
		// Traced clockwise from the left foot: the feet run along y -1.3 (x -1.2..-1 and 1..1.2),
		// and between the legs the hull rises to y -0.5 across x -0.8..0.8. A point at y -1 with
		// |x| < 0.8 therefore lies outside the hull, 0.5 below its underside and 0.3 above the
		// feet's line.
		go.AddComponent<PolygonCollider2D>().points = new Vector2[]
		{
			new Vector2(-1.2f, -1.3f), new Vector2(-1f, -1.3f), new Vector2(-0.8f, -0.5f), new Vector2(0.8f, -0.5f),
			new Vector2(1f, -1.3f), new Vector2(1.2f, -1.3f), new Vector2(0.5f, 0.75f), new Vector2(-0.5f, 0.75f)
		};
		MainController mc = go.AddComponent<MainController>();
		// The lamp light is a child of the ship, so it follows the ship, and its SFLight starts
		// disabled.
		mc.lightInHands = Ui("LightInHands", go.transform);
		mc.lightInHands.AddComponent<SFLight>().enabled = false;
		mc.fuelBar = Bar("FuelBar", canvas);
		mc.energyBar = Bar("EnergyBar", canvas);
		// Each ship carries its own explosion prefab.
		mc.boomPrefab = Engine.BuildPrefab(ShipBoom);
		go.SetActive(true);
		return go;
	}

	// The ship's explosion: animator, a trigger over the push radius (8 units), its light, two sounds, the distortion
	// (a renderer whose material has a strength) and the seven wreck parts it throws.
	static GameObject ShipBoom()
	{
		GameObject go = new GameObject("Boom");
		go.AddComponent<Animator>();
		// The trigger radius is set on the collider just added; 8 units is the push radius.
		go.AddComponent<CircleCollider2D>().isTrigger = true;
		go.GetComponent<CircleCollider2D>().radius = 8f;
		Boom b = go.AddComponent<Boom>();
		Transform t = go.transform;
		b.boomObjectLight = new GameObject("BoomLight");
		b.boomObjectLight.transform.SetParent(t, false);
		b.boomObjectLight.AddComponent<SFLight>();
		b.boomObjectAudio1 = Sound("BoomAudio1", t, 3f);
		b.boomObjectAudio2 = Sound("BoomAudio2", t, 3f);
		b.distortion = new GameObject("Distortion");
		b.distortion.transform.SetParent(t, false);
		b.distortion.AddComponent<DistortionShaderPack.RenderTextureCamera>();
		// A fresh material per built explosion, with its strength starting at 0.
		Material m = new Material();
		m.SetFloat("_DistortionStrength", 0f);
		b.distortion.AddComponent<MeshRenderer>().sharedMaterial = m;
		// Seven separate prefabs, all from ShipPart and differing only in name.
		b.dronPart1 = Engine.BuildPrefab(() => ShipPart("DronPart1"));
		b.dronPart2 = Engine.BuildPrefab(() => ShipPart("DronPart2"));
		b.dronPart3 = Engine.BuildPrefab(() => ShipPart("DronPart3"));
		b.dronPart4 = Engine.BuildPrefab(() => ShipPart("DronPart4"));
		b.dronPart5 = Engine.BuildPrefab(() => ShipPart("DronPart5"));
		b.dronPart6 = Engine.BuildPrefab(() => ShipPart("DronPart6"));
		b.dronPart7 = Engine.BuildPrefab(() => ShipPart("DronPart7"));
		return go;
	}

	// A wreck part: a small falling body.
	static GameObject ShipPart(string name)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<SpriteRenderer>();
		go.AddComponent<Rigidbody2D>();
		// A 0.5x0.5 unit box, so each part collides as a small body.
		go.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
		return go;
	}

	// A FilledLineController: a filled image and a "value / max" text.
	static GameObject Bar(string name, Transform parent)
	{
		// The children are named after the bar, e.g. "FuelBar" gives "FuelBarFill" and
		// "FuelBarText".
		GameObject go = Ui(name, parent);
		FilledLineController fl = go.AddComponent<FilledLineController>();
		fl.fillerObj = Picture(name + "Fill", go.transform);
		fl.textObj = Label(name + "Text", go.transform, "");
		return go;
	}

	// The alerts: a ScenarioNotificationController with its text notice prefab.
	static GameObject Notifications(Transform parent)
	{
		GameObject go = Ui("Notifications", parent);
		// The notice prefab's root has no parent. Each notice brings its own text, star point and
		// on/off sounds.
		go.AddComponent<ScenarioNotificationController>().tnPrefab = Engine.BuildPrefab(() =>
		{
			GameObject n = Ui("Notification", null);
			ScenarioTextNotification stn = n.AddComponent<ScenarioTextNotification>();
			stn.textObject = Label("NotificationText", n.transform, "");
			// The outline is added to the notice text's object alongside its label.
			stn.textObject.AddComponent<Outline>();
			stn.starPoint = Ui("StarPoint", n.transform);
			stn.soundOn = Sound("SoundOn", n.transform);
			stn.soundOff = Sound("SoundOff", n.transform);
			return n;
		});
		return go;
	}

	// The mission report: overlay, success block (its texts and the award button), failed block (its text and buttons).
	static GameObject MissionReport(Transform parent)
	{
		GameObject go = Ui("MissionReport", parent);
		// Kept inactive until SceneAsteroid switches it on, after all fields below are set.
		go.SetActive(false);
		MissionReportController mr = go.AddComponent<MissionReportController>();
		mr.missionOverlay = Ui("MissionOverlay", go.transform);
		Transform ov = mr.missionOverlay.transform;
		mr.missionSuccessBlock = Ui("MissionSuccessBlock", ov);
		Transform sb = mr.missionSuccessBlock.transform;
		// These texts use TextMesh Pro labels, while the report texts use Label; Program.Screen
		// and Show read both kinds.
		mr.missionSuccessText = TmpLabel("MissionSuccessText", sb, "");
		mr.missionSuccessTotalText = TmpLabel("MissionSuccessTotalText", sb, "");
		mr.missionFailedBlock = Ui("MissionFailedBlock", ov);
		Transform fb = mr.missionFailedBlock.transform;
		mr.missionFailedText = TmpLabel("MissionFailedText", fb, "");
		// Each entry is parented inside the block it belongs to: the header on the overlay, the
		// success label and award button in the success block, and replay and return in the failed
		// block. Because a child of an inactive object is inactive, each entry shows only with its
		// block.
		mr.reportTexts = new GameObject[]
		{
			Label("ReportHeader", ov, "[[Report.Header]]"),
			Label("ReportSuccess", sb, "[[Report.Success]]"),
			CaptionedButton("getAwardAndDestroy", sb, mr, "getAwardAndDestroy", "[[Report.GetAward]]"),
			CaptionedButton("replayMissionBtn", fb, mr, "replayMissionBtn", "[[Report.Replay]]"),
			CaptionedButton("returnToBaseBtn", fb, mr, "returnToBaseBtn", "[[Report.ToBase]]")
		};
		// Four sounds on the report root: a jingle and a loop for success and for failure.
		mr.successJingle = Sound("SuccessJingle", go.transform, 8f);
		mr.successJingleLoop = Sound("SuccessJingleLoop", go.transform, 30f);
		mr.failedJingle = Sound("FailedJingle", go.transform, 5f);
		mr.failedJingleLoop = Sound("FailedJingleLoop", go.transform, 30f);
		return go;
	}

	// The control panel: the fast panel's four slots, the open and close buttons, and the swinging sub-panel's five pages and tabs.
	static GameObject ControlPanel(Transform parent, MainScene ms)
	{
		GameObject go = Ui("ControlPanel", parent);
		// Inactive until SceneAsteroid activates it last.
		go.SetActive(false);
		ControlPanelController cp = go.AddComponent<ControlPanelController>();
		Transform t = go.transform;
		// The open and close buttons target MainScene, while the tab buttons further down target
		// the ControlPanelController.
		cp.btnOpenSubPanel = Button("Btn_ShowControlPanel", t, ms, "Btn_ShowControlPanel");
		cp.btnCloseSubPanel = Button("Btn_CloseControlPanel", t, ms, "Btn_CloseControlPanel");
		cp.fastPanel = Ui("FastPanel", t);
		// The four slots are empty containers under the fast panel.
		cp.fpItem0 = Ui("fpItem0", cp.fastPanel.transform);
		cp.fpItem1 = Ui("fpItem1", cp.fastPanel.transform);
		cp.fpItem2 = Ui("fpItem2", cp.fastPanel.transform);
		cp.fpItem3 = Ui("fpItem3", cp.fastPanel.transform);
		// The item sounds stay in the scene: a slot is rebuilt right after its click.
		GameObject on = Sound("ItemActivation", t), off = Sound("ItemDeactivation", t), cant = Sound("ItemCantActivate", t);
		// The lambda captures the three scene sounds, so every built cell refers to those same
		// objects rather than copies inside the cell.
		cp.panelItemPrefab = Engine.BuildPrefab(() => FastPanelCell(on, off, cant));
		cp.controlSubPanel = Ui("ControlSubPanel", t);
		Transform sp = cp.controlSubPanel.transform;
		cp.pageCSPInfo = Ui("PageCSPInfo", sp);
		cp.pageCSPMission = Ui("PageCSPMission", sp);
		cp.pageCSPMission_MissionText = TmpLabel("MissionText", cp.pageCSPMission.transform, "");
		cp.pageCSPEquipment = Ui("PageCSPEquipment", sp);
		cp.pageCSPCargoBay = Ui("PageCSPCargoBay", sp);
		cp.pageCSPSettings = Ui("PageCSPSettings", sp);
		// Each tab gets an icon child named after it; its two looks come from the inactive and
		// active 64x32 sprites set below.
		cp.btnCSPInfo = Button("Btn_CSPInfo", sp, cp, "Btn_CSPInfo");
		cp.btnCSPInfo_icon = TabIcon(cp.btnCSPInfo);
		cp.btnCSPMission = Button("Btn_CSPMission", sp, cp, "Btn_CSPMission");
		cp.btnCSPMission_icon = TabIcon(cp.btnCSPMission);
		cp.btnCSPEquipment = Button("Btn_CSPEquipment", sp, cp, "Btn_CSPEquipment");
		cp.btnCSPEquipment_icon = TabIcon(cp.btnCSPEquipment);
		cp.btnCSPCargoBay = Button("Btn_CSPCargoBay", sp, cp, "Btn_CSPCargoBay");
		cp.btnCSPCargoBay_icon = TabIcon(cp.btnCSPCargoBay);
		cp.btnCSPSettings = Button("Btn_CSPSettings", sp, cp, "Btn_CSPSettings");
		cp.btnCSPSettings_icon = TabIcon(cp.btnCSPSettings);
		cp.inactiveTabImage = BlankSprite("tab-inactive", 64, 32);
		cp.activeTabImage = BlankSprite("tab-active", 64, 32);
		return go;
	}

	static GameObject TabIcon(GameObject tab)
	{
		// For example, a tab "Btn_CSPMission" gets the child "Btn_CSPMission_icon".
		return Picture(tab.name + "_icon", tab.transform);
	}

	// A fast panel slot: icon, amount, switched-on mark; its Button calls OnBtnClick. Named Fast_<item> once shown.
	static GameObject FastPanelCell(GameObject on, GameObject off, GameObject cant)
	{
		// Cell adds an Image, a Button calling OnBtnClick, and CellName. Once a slot has an item,
		// CellName renames it Fast_<item> and prefixes its children, so "Amount" becomes
		// "Fast_<item>_Amount".
		FPanelItemController c = Cell<FPanelItemController>("FastItem");
		c.icon = Picture("Icon", c.transform);
		c.lbAmount = TmpLabel("Amount", c.transform, "");
		c.toggledMark = Picture("ToggledMark", c.transform);
		c.soundActivation = on;
		c.soundDeactivation = off;
		c.soundCantActivate = cant;
		return c.gameObject;
	}

	// The equipment panel on its virtual pixel canvas: the quick item cells and the info sub-panel (Btn_OpenInfoPanel).
	static GameObject EquipmentPanel(Transform parent, GameObject canvas, GameObject clickSound)
	{
		// The equipment UI sits on an 800x480 virtual pixel canvas tied to the root canvas.
		GameObject vpcObj = Ui("EquipmentCanvas", parent);
		VirtualPixelCanvas vpc = vpcObj.AddComponent<VirtualPixelCanvas>();
		vpc.rootCanvas = canvas;
		vpc.vPixelWidth = 800;
		vpc.vPixelHeight = 480;
		// The panel and its sub-panel are siblings under the virtual canvas object, and the
		// controller points back to that object.
		GameObject go = Ui("EquipmentPanel", vpcObj.transform);
		EquipmentPanelController ep = go.AddComponent<EquipmentPanelController>();
		ep.parentCanvas = vpcObj;
		ep.parentSubPanel = Ui("EquipmentSubPanel", vpcObj.transform);
		// Anchors from (0,0) to (1,1) make the sub-panel span its whole parent.
		RectTransform sub = (RectTransform)ep.parentSubPanel.transform;
		sub.anchorMin = Vector2.zero;
		sub.anchorMax = new Vector2(1f, 1f);
		// Its cells and the info sub-panel's act as the fast panel's: MainScene plays the action's sound on the clicked cell's FPanelItemController.
		GameObject cellPrefab = Engine.BuildPrefab(() =>
		{
			// The cell from PanelItemCell gets an FPanelItemController whose three sounds are all
			// the single click sound.
			GameObject cell = PanelItemCell();
			FPanelItemController f = cell.AddComponent<FPanelItemController>();
			f.soundActivation = clickSound;
			f.soundDeactivation = clickSound;
			f.soundCantActivate = clickSound;
			return cell;
		});
		ep.panelItemPrefab = cellPrefab;
		ep.itemsSubPanelPrefab = Engine.BuildPrefab(() =>
		{
			GameObject p = Ui("ItemSubPanel", null);
			ItemSubPanel isp = p.AddComponent<ItemSubPanel>();
			isp.panelItemPrefab = cellPrefab;
			isp.infoText = TmpLabel("ItemInfoText", p.transform, "");
			return p;
		});
		// The button lives on the virtual canvas object and targets the panel controller.
		Button("Btn_OpenInfoPanel", vpcObj.transform, ep, "Btn_OpenInfoPanel");
		return go;
	}

	// ---- map objects (MainScene.ShowMap) ----

	// A static tile: its sprite and an outline collider, switched on for edge-collider tiles.
	static GameObject MapTile()
	{
		GameObject go = new GameObject("Tile");
		go.AddComponent<SpriteRenderer>();
		// The collider starts disabled in the prefab.
		go.AddComponent<PolygonCollider2D>().enabled = false;
		return go;
	}

	static GameObject MapLight(string name)
	{
		// A root UI object carrying the light, its audio source and the flash controller together.
		GameObject go = Ui(name, null);
		go.AddComponent<SFLight>();
		go.AddComponent<AudioSource>();
		go.AddComponent<LightFlashController>();
		return go;
	}

	static GameObject Steam()
	{
		GameObject go = new GameObject("Steam");
		go.AddComponent<ParticleSystem>();
		go.AddComponent<SteamScript>();
		return go;
	}

	// The drop zone: a 192x128 px trigger that counts the bombs inside, its colour and red cross.
	static GameObject Dropzone()
	{
		GameObject go = new GameObject("Dropzone");
		go.AddComponent<SpriteRenderer>();
		go.AddComponent<BoxCollider2D>().isTrigger = true;
		// 6x4 units. Against the 192x128 px in the comment above, that is 32 px per unit, the same
		// ratio as the barrel's 2x2 units and 64x64 px.
		go.GetComponent<BoxCollider2D>().size = new Vector2(6f, 4f);
		DropzoneController dz = go.AddComponent<DropzoneController>();
		// Passing false to SetParent keeps the cross at the zone's origin.
		dz.redCross = new GameObject("RedCross");
		dz.redCross.transform.SetParent(go.transform, false);
		dz.redCross.AddComponent<SpriteRenderer>();
		return go;
	}

	// The landing zone: a trigger over the pad, its doors, beam, detector, sparks, distortion and sounds.
	static GameObject LandingZone()
	{
		GameObject go = new GameObject("LandingZone");
		go.AddComponent<BoxCollider2D>().isTrigger = true;
		// A 4x4 unit trigger.
		go.GetComponent<BoxCollider2D>().size = new Vector2(4f, 4f);
		LandingZoneScript lz = go.AddComponent<LandingZoneScript>();
		Transform t = go.transform;
		// The doors are UI objects, while the centre is a mesh with its own renderer and filter.
		lz.leftPart = Ui("LeftPart", t);
		lz.rightPart = Ui("RightPart", t);
		lz.centralPart = new GameObject("CentralPart");
		lz.centralPart.transform.SetParent(t, false);
		lz.centralPart.AddComponent<MeshRenderer>();
		lz.centralPart.AddComponent<MeshFilter>();
		lz.detector = SpriteChild("Detector", t);
		lz.leftSmallIskra = SpriteChild("LeftSmallIskra", t);
		lz.rightSmallIskra = SpriteChild("RightSmallIskra", t);
		lz.leftBigIskra = SpriteChild("LeftBigIskra", t);
		lz.rightBigIskra = SpriteChild("RightBigIskra", t);
		lz.distortion = new GameObject("Distortion");
		lz.distortion.transform.SetParent(t, false);
		lz.distortion.AddComponent<MeshRenderer>();
		// Four sounds, each its own child of the zone.
		lz.soundOn = Sound("SoundOn", t);
		lz.soundOff = Sound("SoundOff", t);
		lz.soundAppear = Sound("SoundAppear", t);
		lz.soundAway = Sound("SoundAway", t);
		return go;
	}

	static GameObject SpriteChild(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		// Passing false keeps the child's identity local transform, so it sits at the parent's
		// origin and inherits its scale.
		go.transform.SetParent(parent, false);
		go.AddComponent<SpriteRenderer>();
		return go;
	}

	// A fuel barrel: a 64x64 px trigger, its gauge and the pouring sound.
	static GameObject Barrel()
	{
		GameObject go = new GameObject("Barrel");
		go.AddComponent<BoxCollider2D>().isTrigger = true;
		// 2x2 units, i.e. 64x64 px at 32 px per unit.
		go.GetComponent<BoxCollider2D>().size = new Vector2(2f, 2f);
		go.AddComponent<AudioSource>();
		go.AddComponent<BarrelScript>().fuelGfx = SpriteChild("FuelGauge", go.transform);
		return go;
	}

	static GameObject Fan()
	{
		GameObject go = new GameObject("Fan");
		go.AddComponent<AudioSource>();
		go.AddComponent<FanController>().rotor = SpriteChild("Rotor", go.transform);
		return go;
	}

	// A textured material (scrolled by the chainset and the monitors).
	static Material TexturedMaterial()
	{
		// Each call makes a new material with its own 64x64 texture, so no two renderers share
		// one.
		Material m = new Material();
		m.mainTexture = new Texture2D(64, 64);
		return m;
	}

	static GameObject Chainset()
	{
		GameObject go = new GameObject("Chainset");
		// The chain and its core each get a separate material from TexturedMaterial.
		go.AddComponent<LineRenderer>().sharedMaterial = TexturedMaterial();
		go.AddComponent<AudioSource>();
		ChainsetController cc = go.AddComponent<ChainsetController>();
		cc.core = new GameObject("Core");
		cc.core.transform.SetParent(go.transform, false);
		cc.core.AddComponent<LineRenderer>().sharedMaterial = TexturedMaterial();
		cc.clip1 = new AudioClip("chain1", 2f);
		cc.clip2 = new AudioClip("chain2", 2f);
		return go;
	}

	static Sprite[] Frames(string name)
	{
		// Two 64x64 frames named after the animation, e.g. "lamps" gives "lamps-0" and "lamps-1".
		return new Sprite[] { BlankSprite(name + "-0", 64, 64), BlankSprite(name + "-1", 64, 64) };
	}

	static GameObject Lamps()
	{
		GameObject go = new GameObject("Lamps");
		go.AddComponent<SpriteRenderer>();
		go.AddComponent<FramedAnimationController>().frames = Frames("lamps");
		return go;
	}

	static GameObject Kolba()
	{
		GameObject go = new GameObject("Kolba");
		// Three stacked sprite children, each with its own two-frame set made below.
		KolbaController k = go.AddComponent<KolbaController>();
		k.topSprite = SpriteChild("Top", go.transform);
		k.midSprite = SpriteChild("Mid", go.transform);
		k.botSprite = SpriteChild("Bot", go.transform);
		k.top_frames = Frames("kolba-top");
		k.mid_frames = Frames("kolba-mid");
		k.bot_frames = Frames("kolba-bot");
		return go;
	}

	static GameObject Monitor(string name)
	{
		GameObject go = new GameObject(name);
		MonitorController m = go.AddComponent<MonitorController>();
		m.scr = new GameObject("Screen");
		m.scr.transform.SetParent(go.transform, false);
		// The screen is a child mesh with its own textured material.
		m.scr.AddComponent<MeshRenderer>().sharedMaterial = TexturedMaterial();
		m.sprData = BlankSprite(name + "-screen", 64, 64);
		return go;
	}

	// A free-falling body; ShowMap sets its sprite, outline and mass.
	static GameObject FreeFall()
	{
		GameObject go = Ui("FreeFall", null);
		go.AddComponent<SpriteRenderer>();
		// No points are set on the collider here.
		go.AddComponent<PolygonCollider2D>();
		go.AddComponent<Rigidbody2D>();
		return go;
	}

	// A collectable item: its flashing image, pick-up sound, and a trigger child that forwards the touch.
	static GameObject Collectable()
	{
		GameObject go = new GameObject("CollectableItem");
		// The child collider inherits this scale, so its radius of 5 covers 5 × 0.1875 = 0.9375
		// units, which is 30 px at 32 px per unit.
		go.transform.localScale = new Vector3(0.1875f, 0.1875f, 1f);
		go.AddComponent<SpriteRenderer>();
		go.AddComponent<AudioSource>();
		CollectableItem ci = go.AddComponent<CollectableItem>();
		ci.image = SpriteChild("Image", go.transform);
		GameObject col = new GameObject("CollectableCollider");
		col.transform.SetParent(go.transform, false);
		col.AddComponent<CircleCollider2D>().isTrigger = true;
		col.GetComponent<CircleCollider2D>().radius = 5f;
		// The trigger child points back to the root item so touches reach it.
		col.AddComponent<CollectableItemCollider>().collectableItem = go;
		return go;
	}

	// A scenario rectangle or hint: a trigger of that size (a hint with its pick-up sound).
	static GameObject ScenarioArea<T>(string name, Vector2 size) where T : MonoBehaviour
	{
		GameObject go = new GameObject(name);
		go.AddComponent<BoxCollider2D>().isTrigger = true;
		go.GetComponent<BoxCollider2D>().size = size;
		T c = go.AddComponent<T>();
		// The cast succeeds only when T is or derives from ScenarioHintController; otherwise no
		// pickup sound is added.
		ScenarioHintController hint = c as ScenarioHintController;
		if (hint != null)
			hint.pickupSound = Sound("PickupSound", go.transform);
		return go;
	}

	// ---- item prefabs (Resources.Load("ItemPrefabs/...")) ----

	// A bomb: body and outline, landing sound, a proximity trigger round it, its light and lamps.
	static GameObject NuclearBomb()
	{
		GameObject go = new GameObject("NuclearBomb");
		go.AddComponent<Rigidbody2D>();
		// A 0.4x0.4 unit square. The proximity circle below, radius 0.25, reaches 0.05 past its
		// sides, but the corners at about 0.283 from the centre lie outside it.
		go.AddComponent<PolygonCollider2D>().points = new Vector2[] { new Vector2(-0.2f, -0.2f), new Vector2(0.2f, -0.2f), new Vector2(0.2f, 0.2f), new Vector2(-0.2f, 0.2f) };
		NuclearBombController nb = go.AddComponent<NuclearBombController>();
		nb.landingSound = Sound("LandingSound", go.transform);
		nb.proximityDetector = new GameObject("ProximityDetector");
		nb.proximityDetector.transform.SetParent(go.transform, false);
		nb.proximityDetector.AddComponent<CircleCollider2D>().isTrigger = true;
		nb.proximityDetector.GetComponent<CircleCollider2D>().radius = 0.25f;
		// The detector refers back to the bomb's root.
		nb.proximityDetector.AddComponent<ProximityDetector>().obj = go;
		// The mine light is a child with its own SFLight, and the lamps are a plain sprite child.
		nb.mineLight = Ui("MineLight", go.transform);
		nb.mineLight.AddComponent<SFLight>();
		nb.lights = SpriteChild("Lights", go.transform);
		return go;
	}

	static GameObject LaserRay()
	{
		GameObject go = new GameObject("LaserRay");
		go.AddComponent<LineRenderer>();
		go.AddComponent<AudioSource>();
		// The line renderer and audio sit on the same object as the controller.
		go.AddComponent<LaserRayController>();
		return go;
	}

	static GameObject LaserBeamBoom()
	{
		GameObject go = new GameObject("LaserBeamBoom");
		go.AddComponent<AudioSource>();
		LaserBoomController lb = go.AddComponent<LaserBoomController>();
		lb.particles = new GameObject("Particles");
		lb.particles.transform.SetParent(go.transform, false);
		// The particles sit on a child, kept apart from the audio on the root.
		lb.particles.AddComponent<ParticleSystem>();
		return go;
	}

	// A barrel the cargo bay drops: a falling body.
	static GameObject LiveBarrel()
	{
		GameObject go = new GameObject("LiveBarrel");
		go.AddComponent<SpriteRenderer>();
		go.AddComponent<Rigidbody2D>();
		// A 1x1 unit square centred on the object.
		go.AddComponent<PolygonCollider2D>().points = new Vector2[] { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };
		return go;
	}
}
