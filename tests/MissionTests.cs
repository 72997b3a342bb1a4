using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The mission scene, played through the host's commands on the game's data (map mission1), the ship flown
// with the arrow keys as a player flies it. On the floor (y -54): the barrel at x 4, the landing zone lz1 at x 10 (the
// ship stands there at y -52.7), hint1 at x 15, the drop zone dz1 over x 18..24. The area "field" over x 26..40 holds
// the crystals of spawn1 at (30, -48) and (36, -48) and of spawn2 at (33, -44); a cache of 22 batteries floats at
// (4, -40); the area "cave" lies beyond the wall at x 52..54, whose top is at y -30.
public class MissionTests
{
	// Cruising heights: clear of the floor and below the crystals; above the wall.
	const float Low = -51f;
	const float High = -26f;

	static MainScene Scene { get { return Camera.main.GetComponent<MainScene>(); } }
	static MainController Ship { get { return Scene.character.GetComponent<MainController>(); } }
	static MissionScenarioController Mission { get { return Scene.missionScenario; } }
	static float ShipY { get { return ShipAt().y; } }

	// From the start menu through the star map: the first mission is taken and started. The ship has landed when it returns.
	static void StartMission(bool touch = false, string culture = null)
	{
		Play.Start(touch, culture: culture);
		Play.Do("wait 4", "click PlayGameBtn", "wait 1", "click ExploreMissionBtn", "wait 0.5", "click StartMissionBtn", "wait 8");
	}

	// Where the ship is, as `show Ship` prints it.
	static Vector2 ShipAt()
	{
		Match m = Regex.Match(Play.Do("show Ship"), @"Ship at \(([-\d.]+), ([-\d.]+)");
		return new Vector2(float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture));
	}

	// Flies the ship with the arrow keys, looking at it every 0.1 s: to (x, y), held there until slow, or with land, on
	// down to the ground below x. Stops when the ship is out of the player's hands, or once the frames print until.
	// Returns what the frames printed.
	static string FlyTo(float x, float y, bool land = false, string until = null)
	{
		string log = "", keys = "";
		Vector2 at = ShipAt();
		int still = 0;
		for (int i = 0; i < 900 && Ship.shipIsActive; i++)
		{
			log += Play.Do(keys.Length > 0 ? "key " + keys + " 0.1" : "wait 0.1");
			if (until != null && log.Contains(until))
				break;
			Vector2 now = ShipAt();
			float vx = (now.x - at.x) / 0.1f, vy = (now.y - at.y) / 0.1f;
			at = now;
			bool over = Mathf.Abs(x - at.x) < (land ? 1f : 0.6f) && Mathf.Abs(vx) < 1f;
			float dy = (land && over ? -100f : y) - at.y;
			if (!land && over && Mathf.Abs(dy) < 0.6f && Mathf.Abs(vy) < 1f)
				break;
			still = land && over && vy == 0f ? still + 1 : 0;
			if (still == 2)
				break;
			// The speeds wanted; the engines answer late, so a key is pressed only when far off, and a side engine
			// still pushes for a while after its key is let go.
			float wx = Mathf.Clamp((x - at.x) * 0.8f, -3f, 3f), wy = Mathf.Clamp(dy * 0.8f, -2f, 2.5f);
			vx += keys.Contains("RightArrow") ? 1.5f : keys.Contains("LeftArrow") ? -1.5f : 0f;
			keys = vx < wx - 0.8f ? "RightArrow" : vx > wx + 0.8f ? "LeftArrow" : "";
			string up = vy < wy - 0.5f ? "UpArrow" : vy > wy + 2.5f ? "DownArrow" : "";
			keys += keys.Length > 0 && up.Length > 0 ? "+" + up : up;
		}
		return log;
	}

	static string Land(float x)
	{
		return FlyTo(x, Low, true);
	}

	static int Count<T>()
	{
		return new List<T>(Engine.FindAll<T>()).Count;
	}

	static int Count(string log, string text)
	{
		return Regex.Matches(log, Regex.Escape(text)).Count;
	}

	static HashSet<ScenarioTextNotification> Shown()
	{
		return new HashSet<ScenarioTextNotification>(Engine.FindAll<ScenarioTextNotification>());
	}

	// The texts of the alerts that came up since those shown then (an alert's text appears 0.2 s after it).
	static string AlertsSince(HashSet<ScenarioTextNotification> shown)
	{
		Play.Do("wait 0.5");
		string texts = "";
		foreach (ScenarioTextNotification stn in Engine.FindAll<ScenarioTextNotification>())
		{
			if (!shown.Contains(stn))
				texts += stn.textObject.GetComponent<UnityEngine.UI.Text>().text + "\n";
		}
		return texts;
	}

	// Lands in the drop zone and drops a charge from the fast panel; it falls between the ship's legs and the zone is mined.
	static string MineDropZone()
	{
		return Land(21f) + Play.Do("click Fast_nuclear-miner", "wait 3");
	}

	// Over both segments of spawn1, then over spawn2, whose crystal is the last.
	static string CollectCrystals(string until = null)
	{
		return FlyTo(30f, -48f) + FlyTo(36f, -48f) + FlyTo(33f, -44f, false, until);
	}

	// Up over the wall into the cave.
	static string FlyIntoCave(string until = null)
	{
		return FlyTo(ShipAt().x, High) + FlyTo(57f, High, false, until);
	}

	static MissionReportController Report { get { return Scene.missionReportController.GetComponent<MissionReportController>(); } }

	// ---- what the player does ----

	[Fact]
	public void MissionStartsAndShipArrivesThroughLandingZone()
	{
		Play.Start();
		string log = Play.Do("wait 4", "click PlayGameBtn", "wait 1", "click ExploreMissionBtn", "wait 0.5", "click StartMissionBtn", "wait 0.5");
		Assert.Equal("SceneAsteroid", Engine.CurrentScene);
		Assert.Contains("Total 13 scenario records added.", log);
		Assert.Contains("Trigger Event: Mission.Initialize", log);
		Assert.NotEmpty(Engine.FindAll<SFPolygon>());
		Assert.Equal(3 + 22, Count<CollectableItem>());
		Assert.Equal(4, Mission.subtasks.Count);
		Assert.Contains("NotificationText: Stand by for landing", Play.Do("wait 0.5", "screen"));
		Assert.False(Ship.shipIsActive);
		log = Play.Do("wait 7");
		Assert.Contains("Trigger Event: lz1.ShipReceived", log);
		Assert.True(Ship.shipIsActive);
		Assert.Contains("Ship at (10, -52.7, 0)", Play.Do("wait 1", "show Ship"));
		// The background moves with the asteroid's drift alone.
		Assert.Equal(Scene.asteroidStatic.coords, Scene.background.bkOffset);
	}

	[Fact]
	public void TheDataIsReadWithDotDecimalsOnADeviceThatWritesCommas()
	{
		StartMission(culture: "ru-RU");
		Assert.Equal(0.25f, GameControl.control.items_library.getItem("fuelcell-1").power);
		AsteroidData bruno = GameControl.control.missions.getAsteroidLibrary()["level1-2medium"];
		Assert.Equal(new Vector2(0.2f, 0.1f), bruno.position);
		Assert.Equal(new Vector2(-0.08f, 0.06f) / 1000f, bruno.speed);
		Assert.Contains(Engine.FindAll<SFLight>(), l => l.intensity == 1.5f);
	}

	[Fact]
	public void ShipFliesWithArrowKeysUnderGravitySpendingFuelAndTheBarrelRefuelsIt()
	{
		StartMission();
		Play.Do("key UpArrow 0.3");
		Assert.True(ShipY > -52.6f);
		Play.Do("key RightArrow 0.2", "wait 0.5");
		Assert.True(ShipAt().x > 10.5f);
		float y = ShipY;
		Play.Do("wait 1");
		Assert.True(ShipY < y);
		Assert.DoesNotContain("FuelBarText: 100 / 100", Play.Do("screen"));

		// Flown to the barrel and set down softly: the barrel pours in fuel up to 98%.
		string log = Land(4f);
		Assert.DoesNotContain("wrecked", log);
		Assert.True(Ship.shipIsActive);
		Play.Do("wait 2");
		Assert.Contains("FuelBarText: 98 / 100", Play.Do("screen"));
		Assert.Contains("FuelGauge at (4, -53, -10.1) scale (1, 0.", Play.Do("show FuelGauge"));
	}

	[Fact]
	public void OnScreenControlsAndTiltFlyTheShipAndChangeControlsSwitchesDevice()
	{
		StartMission(true);
		Assert.Equal(GameControllerDevice.JoystickArrowKeys, GameControl.control.currentControllerDevice);
		Play.Do("drag MainDPad 0 1 0.3");
		Assert.True(ShipY > -52.6f);
		Play.Do("wait 2");

		Assert.Contains("sprite joystick-icon", Play.Do("click ChangeControls", "show ChangeControls"));
		Assert.Equal("MainDPad is not shown", Play.Do("drag MainDPad 0 1 0.3").Trim());
		Play.Do("drag MainJoystick 0 1 0.3");
		Assert.True(ShipY > -52.6f);
		Play.Do("wait 2");

		// The touch pad's drag sets a speed the ship keeps while the pointer is down.
		Assert.Contains("sprite touchpad-icon", Play.Do("click ChangeControls", "show ChangeControls"));
		Play.Do("drag MainTouchpad 0 600 1");
		Assert.True(ShipY > -52.2f);
		Play.Do("wait 2");
		float y = ShipY;

		Assert.Contains("sprite tilt-control-icon", Play.Do("click ChangeControls", "show ChangeControls"));
		Play.Do("tilt 0 1", "wait 0.3", "tilt 0 0");
		Assert.True(ShipY > y + 0.2f);
		Play.Do("wait 2");

		Assert.Contains("sprite keyboard-icon", Play.Do("click ChangeControls", "show ChangeControls"));
		Assert.Equal(GameControllerDevice.Keyboard, GameControl.control.currentControllerDevice);
		Assert.True(Ship.shipIsActive);
	}

	// Let go, the touch pad leaves the engines idle: the ship falls back and rests without burning fuel.
	[Fact]
	public void TouchPadLetsGoWhenTheDragEnds()
	{
		StartMission(true);
		Play.Do("click ChangeControls", "click ChangeControls", "drag MainTouchpad 0 300 0.5", "wait 1");
		float fuel = Ship.fuelLevel;
		Play.Do("wait 2");
		Assert.Equal(fuel, Ship.fuelLevel);
	}

	[Fact]
	public void FastPanelCellsUseFuelEnergyLampAndMiner()
	{
		StartMission();
		Play.Do("key UpArrow 0.3", "wait 3");
		float fuel = Ship.fuelLevel;
		Assert.True(fuel < 1f);
		string screen = Play.Do("click Fast_fuelcell-1", "wait 0.1", "screen");
		Assert.Equal(1f, Ship.fuelLevel);
		Assert.Contains("Amount: 9", screen);
		Assert.Contains("Amount: 4", Play.Do("click Fast_energycell-1", "wait 0.1", "screen"));

		Play.Do("click Fast_light-lamp", "wait 0.1");
		Assert.True(Ship.lightInHands.GetComponent<SFLight>().enabled);
		Assert.Contains("Fast_light-lamp_ToggledMark at", Play.Do("show Fast_light-lamp_ToggledMark"));
		fuel = Ship.fuelLevel;
		Play.Do("wait 3");
		Assert.True(Ship.fuelLevel < fuel);
		Play.Do("click Fast_light-lamp", "wait 0.1");
		Assert.False(Ship.lightInHands.GetComponent<SFLight>().enabled);

		string log = MineDropZone();
		Assert.Contains("Trigger Event: dz1.Mined", log);
		Assert.True(Mission.subtasks["mine"].is_completed);
		Assert.Contains("Amount: 2", Play.Do("screen"));

		// The equipment panel's cells act the same; its info sub-panel describes any item of the inventory.
		Play.Do("click Item_light-lamp", "wait 0.1");
		Assert.True(Ship.lightInHands.GetComponent<SFLight>().enabled);
		string info = Play.Do("click Btn_OpenInfoPanel", "wait 0.5", "click Item_laser-cannon", "show ItemInfoText");
		Assert.Contains("Laser Cannon", info);
	}

	[Fact]
	public void FastPanelShowsTheCountOfACellUsedFromTheEquipmentPanel()
	{
		StartMission();
		Assert.Contains("Fast_fuelcell-1_Amount: 9", Play.Do("click Item_fuelcell-1", "wait 0.1", "screen"));
	}

	[Fact]
	public void LaserCargoBayAndProtonEngineWorkFromTheInfoPanel()
	{
		StartMission();
		// An item of the info sub-panel is used by clicking it once selected.
		// With the proton engine the controls ask for a speed and the engines hold it: untouched, the ship hovers.
		string log = Play.Do("click Btn_OpenInfoPanel", "wait 0.5", "click Item_proton-engine", "click Item_proton-engine", "key UpArrow 0.5", "wait 1");
		float y = ShipY;
		Assert.True(y > -52f);
		Play.Do("wait 2");
		Assert.InRange(ShipY, y - 0.3f, y + 0.3f);

		// The cargo bay drops a barrel, which falls to the floor.
		log += Play.Do("click Item_small-cargo-bay", "click Item_small-cargo-bay", "wait 2");
		Assert.Contains("LiveBarrel(Clone) at (10, -53.5", Play.Do("show LiveBarrel(Clone)"));

		// The laser fires where the screen is tapped (the touch pad's centre: above the ship), its beam reaching 40 units:
		// up near the ceiling, it strikes it.
		log += Play.Do("key UpArrow 3", "wait 1", "click Item_laser-cannon", "click Item_laser-cannon", "wait 0.5", "drag MainTouchpad 0 0", "wait 0.1");
		Assert.Equal(1, Count<LaserRayController>());
		Play.Do("wait 0.5");
		Assert.Equal(1, Count<LaserBoomController>());
		Play.Do("wait 2");
		Assert.Equal(0, Count<LaserRayController>());
		Assert.DoesNotContain("Exception", log);
	}

	[Fact]
	public void SpawnedCrystalsAreCollectedIntoTheCargoBay()
	{
		StartMission();
		HashSet<ScenarioTextNotification> shown = Shown();
		string log = CollectCrystals("Trigger Event: Cargo.OnItemCollected");
		Assert.Equal(3, Count(log, "Trigger Event: Cargo.OnItemCollected"));
		Assert.Equal(3, Mission.subtasks["crystals"].currentNum);
		Assert.Contains("All crystals are on board", AlertsSince(shown));
		Assert.Equal(22, Count<CollectableItem>());
	}

	[Fact]
	public void FullCargoBayRefusesItems()
	{
		StartMission();
		// The bay holds 20 kinds of goods: of the 22 batteries (each a kind of its own) two stay behind.
		string log = FlyTo(4f, -40f, false, "Cargo.OnItemCollected") + Play.Do("wait 1");
		Assert.Equal(20, Count(log, "Trigger Event: Cargo.OnItemCollected"));
		Assert.Equal(3 + 2, Count<CollectableItem>());
		log = FlyTo(33f, -44f) + Play.Do("wait 1");
		Assert.DoesNotContain("Cargo.OnItemCollected", log);
		Assert.Equal(3 + 2, Count<CollectableItem>());
		Assert.Equal(0, Mission.subtasks["crystals"].currentNum);
	}

	[Fact]
	public void AreasAndHintsRaiseEnterAndExitAndPagesShowTheTasks()
	{
		StartMission();
		HashSet<ScenarioTextNotification> shown = Shown();
		FlyTo(21f, Low, false, "hint1.CharacterEnter");
		Assert.Contains("Drop a nuclear charge into the drop zone", AlertsSince(shown));
		// Picked up, the hint shrinks away.
		Assert.Null(Engine.FindActive("HintV(Clone)"));

		shown = Shown();
		FlyTo(33f, Low, false, "field.CharacterEnter");
		Assert.Contains("Crystals are somewhere here", AlertsSince(shown));
		FlyTo(27f, Low);
		shown = Shown();
		string log = FlyIntoCave("cave.CharacterEnter");
		Assert.Contains("Trigger Event: field.CharacterExit", log);
		Assert.Contains("Nothing here but old machines", AlertsSince(shown));
		Assert.True(Mission.subtasks["cave"].is_completed);

		Play.Do("click Btn_ShowControlPanel", "wait 0.5");
		Assert.Contains("PageCSPInfo at", Play.Do("show PageCSPInfo"));
		string text = Play.Do("click Btn_CSPMission", "show MissionText");
		Assert.Contains("Mission: Mine the drop zone and return", text);
		Assert.Contains("<style=\"HalfGreen\">Look into the far cave", text.Replace("<indent=28>", ""));
		Assert.Contains("Collect 3 crystals<pos=80%><sprite=0> 0 / 3", text);
		Assert.Equal("no active object PageCSPInfo", Play.Do("show PageCSPInfo").Trim());
		Assert.Contains("PageCSPEquipment at", Play.Do("click Btn_CSPEquipment", "show PageCSPEquipment"));
		Assert.Contains("PageCSPCargoBay at", Play.Do("click Btn_CSPCargoBay", "show PageCSPCargoBay"));
		Assert.Contains("PageCSPSettings at", Play.Do("click Btn_CSPSettings", "show PageCSPSettings"));
		Assert.Contains("PageCSPInfo at", Play.Do("click Btn_CSPInfo", "show PageCSPInfo"));
		Assert.Contains("no active object ControlSubPanel", Play.Do("click Btn_CloseControlPanel", "wait 0.5", "show ControlSubPanel"));
	}

	[Fact]
	public void ShipBeamedOutSucceedsAndTheAwardIsTaken()
	{
		StartMission();
		MineDropZone();
		// The drop zone's follower is gone and its ident free again.
		Assert.Equal(new[] { "lz1" }, Scene.followers.Keys);
		Assert.True(Scene.AddFollower("dz1", Ship.gameObject, Color.red, 0.5f));
		CollectCrystals();
		string log = Land(10f) + Play.Do("wait 10");
		Assert.Contains("Trigger Event: lz1.ShipSentBack", log);
		Assert.Contains("Trigger Event: Mission.Success", log);
		string screen = Play.Do("screen");
		Assert.Contains("ReportSuccess: Mission accomplished", screen);
		Assert.Contains("Main task<pos=60%><sprite=5> +130", screen);
		Assert.Contains("Collect 3 crystals<pos=60%><sprite=5> +60", screen);
		Assert.Contains("Look into the far cave<pos=60%>-", screen);
		Assert.Contains("MissionSuccessTotalText: Total: <sprite=5> +190", screen);

		log = Play.Do("click getAwardAndDestroy", "wait 0.5");
		Assert.Contains("action = mission_completed", log);
		Assert.Contains("award = 190", log);
		Assert.Equal("SelectLevelScene", Engine.CurrentScene);
		MissionUserData mud = GameControl.control.playerData.getMissionUserData("m1");
		Assert.Equal(190f, mud.totalAward);
		float money = GameControl.control.playerData.money;
		Assert.Contains("AfterSuccess Sequence Completed for Mission = m1", Play.Do("wait 6"));
		Assert.Equal(MissionStatus.Completed, mud.status);
		Assert.Equal(money + 190, GameControl.control.playerData.money);
	}

	[Fact]
	public void OutOfFuelFailsAndReplayRestarts()
	{
		StartMission();
		// Flown to and fro until the tank is dry: the ship stops where it is.
		for (int i = 0; i < 100 && Ship.shipIsActive; i++)
			FlyTo(i % 2 == 0 ? 12f : 18f, -46f);
		Assert.Equal(0f, Ship.fuelLevel);
		string screen = Play.Do("wait 0.5", "screen");
		Assert.Contains("MissionFailedText: <align=center>", screen);
		Assert.Contains("You ran out of fuel.", screen);
		Assert.Equal(0f, Report.missionTotalScore);
		string log = Play.Do("click replayMissionBtn", "wait 1");
		Assert.Contains("Trigger Event: Mission.Initialize", log);
		Assert.Equal(1f, Ship.fuelLevel);
	}

	[Fact]
	public void WreckedShipFailsAndReturnToBaseGoesBack()
	{
		StartMission();
		// Full thrust up for 1.5 s: the ship hits the ceiling far too fast.
		string log = Play.Do("key UpArrow 1.5");
		for (int i = 0; i < 40 && Ship.shipIsActive; i++)
			log += Play.Do("wait 0.1");
		Assert.Contains("Ship wrecked at speed", log);
		Assert.False(Ship.shipIsActive);
		// The mission ends 2 s later, and the playing song fades out over a second.
		Play.Do("wait 2.3");
		IngameMusic music = Scene.ingameMusic.GetComponent<IngameMusic>();
		Assert.InRange(music.volumes[music.currentSong], 0.5f, 0.9f);
		// The explosion (its prefab lives 5 s) is still going.
		Assert.Equal(1, Count<Boom>());
		Assert.Contains("Your ship was destroyed.", Play.Do("wait 2", "screen"));
		Play.Do("click returnToBaseBtn", "wait 0.5");
		Assert.Equal("SelectLevelScene", Engine.CurrentScene);
		Assert.Equal(MissionStatus.TaskGiven, GameControl.control.playerData.getMissionUserData("m1").status);
	}

	[Fact]
	public void PauseWindowContinuesRestartsAndGoesToBase()
	{
		StartMission();
		string screen = Play.Do("click PauseMenuBtn", "screen");
		Assert.Contains("PauseHeader: Pause", screen);
		Assert.Contains("RestartBtnLabel: Restart mission", screen);
		Assert.DoesNotContain("PauseHeader", Play.Do("click ContinueBtn", "screen"));
		Assert.Contains("PauseHeader: Pause", Play.Do("key Escape", "screen"));
		Play.Do("wait 0.1", "key Escape", "wait 0.5");
		Assert.Equal("SelectLevelScene", Engine.CurrentScene);

		Play.Do("click StartMissionBtn", "wait 1");
		Assert.Equal("SceneAsteroid", Engine.CurrentScene);
		Assert.Contains("Trigger Event: Mission.Initialize", Play.Do("click PauseMenuBtn", "click RestartBtn", "wait 1"));
		Play.Do("click PauseMenuBtn", "click GoToBaseBtn", "wait 0.5");
		Assert.Equal("SelectLevelScene", Engine.CurrentScene);
	}

	[Fact]
	public void BtnExitQuitsTheGame()
	{
		StartMission();
		Play.Do("click PauseMenuBtn", "click BtnExit", "wait 0.1");
		Assert.True(Engine.HasQuit);
	}

	[Fact]
	public void IntercomInTheMission()
	{
		StartMission();
		MineDropZone();
		Play.Do("click IntercomBtn", "wait 0.1", "click Contact_dispatcher", "wait 1");
		Assert.Contains("Answer: The charge is set. Return to the landing pad.", Play.Do("screen"));
		Play.Do("click OpenIntercomPanel");
		Assert.Equal("no active object IntercomWindow", Play.Do("show IntercomWindow").Trim());
	}

	// ---- rules ----

	[Fact]
	public void ScenarioRecordsRunOnceOrRepeatedWhileTheirConditionHolds()
	{
		StartMission();
		// field.enter repeats (repeat: 0) while fewer than 3 crystals are on board; field.exit needs some on board.
		HashSet<ScenarioTextNotification> shown = Shown();
		FlyTo(33f, Low, false, "field.CharacterEnter");
		Assert.Contains("Crystals are somewhere here", AlertsSince(shown));
		shown = Shown();
		FlyTo(22f, Low, false, "field.CharacterExit");
		Assert.Equal("", AlertsSince(shown));
		shown = Shown();
		FlyTo(33f, Low, false, "field.CharacterEnter");
		Assert.Contains("Crystals are somewhere here", AlertsSince(shown));
		// spawn2's crystal, one of three, then out to the right. A record with a delay reads the parameters of the
		// event that queued it; an empty repeat section leaves its count.
		ScenarioController sc = Scene.scenarioObject.GetComponent<ScenarioController>();
		ScenarioRecord sr = new ScenarioRecord();
		sc.SetPropertyFromString(sr, ScenarioFileArea.Event, "0.1|Cargo.OnItemCollected");
		sc.SetPropertyFromString(sr, ScenarioFileArea.Do, "Mission.ShowAlert(\"Picked up \" + Event.Param1)");
		Assert.False(sc.SetPropertyFromString(sr, ScenarioFileArea.Repeat, " "));
		Assert.Equal(1, sr.repeatNum);
		sc.records.Add(sr);
		FlyTo(33f, Low);
		shown = Shown();
		Assert.Contains("Cargo.OnItemCollected", FlyTo(33f, -44f));
		Assert.Contains("Picked up crystal-1", AlertsSince(shown));
		shown = Shown();
		FlyTo(44f, -44f, false, "field.CharacterExit");
		Assert.Contains("Some crystals are left behind", AlertsSince(shown));

		// cave.enter has no repeat: once only.
		shown = Shown();
		FlyIntoCave("cave.CharacterEnter");
		Assert.Contains("Nothing here but old machines", AlertsSince(shown));
		shown = Shown();
		Assert.Contains("cave.CharacterExit", FlyTo(48f, High));
		Assert.Contains("cave.CharacterEnter", FlyTo(57f, High, false, "cave.CharacterEnter"));
		Assert.Equal("", AlertsSince(shown));
	}

	[Fact]
	public void DelayedRecordsAndTriggersWaitTheirSeconds()
	{
		Play.Start();
		Play.Do("wait 4", "click PlayGameBtn", "wait 1", "click ExploreMissionBtn", "wait 0.5", "click StartMissionBtn");
		string log = "";
		for (int i = 0; i < 100 && !log.Contains("lz1.ShipReceived"); i++)
			log += Play.Do("wait 0.1");
		// "event: 2|lz1.shipreceived" shows its alert two seconds later.
		Assert.DoesNotContain("the drop zone is next to you", Play.Do("wait 1.5", "screen"));
		Assert.Contains("the drop zone is next to you", Play.Do("wait 1", "screen"));
		// "trigger: 1 | Intercom.show(...)" reaches the intercom a second after the drop zone is mined.
		Land(21f);
		log = Play.Do("click Fast_nuclear-miner");
		for (int i = 0; i < 100 && !log.Contains("dz1.Mined"); i++)
			log += Play.Do("wait 0.1");
		Assert.DoesNotContain("Intercom.Show", log + Play.Do("wait 0.8"));
		Assert.Contains("Trigger Event: Intercom.Show", Play.Do("wait 0.4"));
	}

	[Fact]
	public void ReportAwardsOnlyTheCompletedSubtasks()
	{
		StartMission();
		// Mined and the cave seen, no crystals.
		MineDropZone();
		FlyIntoCave("cave.CharacterEnter");
		Play.Do("click Fast_fuelcell-1", "click Fast_fuelcell-1");
		FlyTo(14f, High);
		Land(10f);
		Play.Do("wait 10");
		string screen = Play.Do("screen");
		Assert.Contains("Main task<pos=60%><sprite=5> +130", screen);
		Assert.Contains("<sprite=1> Collect 3 crystals<pos=60%>-", screen);
		Assert.Contains("<sprite=3> Look into the far cave<pos=60%><sprite=5> +20", screen);
		Assert.Contains("Total: <sprite=5> +150", screen);
		Assert.Equal(150f, Report.missionTotalScore);
	}

	[Fact]
	public void LandingZoneReceivesThenSendsOnlyAfterTheShipLeftAndCameBack()
	{
		Play.Start();
		Play.Do("wait 4", "click PlayGameBtn", "wait 1", "click ExploreMissionBtn", "wait 0.5", "click StartMissionBtn");
		string log = "";
		for (int i = 0; i < 100 && !log.Contains("Mission.Initialize"); i++)
			log += Play.Do("wait 0.1");
		// Hidden and held until the zone has opened, shown it and begun to close: about 6.5 s.
		log = Play.Do("wait 6.2");
		Assert.DoesNotContain("ShipReceived", log);
		Assert.False(Ship.shipIsActive);
		Assert.Contains("Trigger Event: lz1.ShipReceived", Play.Do("wait 0.5"));
		Assert.True(Ship.shipIsActive);
		// Resting on the pad it came on, the ship is not sent back.
		Assert.DoesNotContain("ShipSentBack", Play.Do("wait 15"));
		// Gone and back: the pad opens (2 s), then pulls the ship in, fades and closes it (about 6.6 s).
		Assert.Contains("lz1.CharacterExit", FlyTo(18f, Low));
		log = Land(10f);
		Assert.DoesNotContain("ShipSentBack", log);
		for (int i = 0; i < 100 && !log.Contains("ShipSentBack"); i++)
		{
			Assert.True(i < 90);
			log += Play.Do("wait 0.1");
		}
		Assert.False(Ship.shipIsActive);
		// Back without the charge set: the main task is not done.
		Assert.Contains("Trigger Event: Mission.Failed", log);
		Assert.Contains("The main task was not completed.", Play.Do("wait 1", "screen"));
		Assert.Equal(ShipLostReasons.IsNotDone, GameControl.control.currentMissionReport.shipLostReason);
	}

	[Fact]
	public void FuelIsSpentByTheEnginesOnly()
	{
		StartMission();
		Play.Do("wait 3");
		Assert.Equal(1f, Ship.fuelLevel);
		// 0.3 s of full thrust, and the engines' slowing down: 2.5% a second.
		Play.Do("key UpArrow 0.3");
		float fuel = Ship.fuelLevel;
		Play.Do("wait 3");
		Assert.True(Ship.shipIsActive);
		Assert.InRange(Ship.fuelLevel, 1f - 0.025f * 0.45f, 1f - 0.025f * 0.25f);
		Assert.InRange(fuel - Ship.fuelLevel, 0f, 0.025f * 0.15f);
		// Falling, resting: nothing more.
		fuel = Ship.fuelLevel;
		Play.Do("wait 3");
		Assert.Equal(fuel, Ship.fuelLevel);
	}
}
