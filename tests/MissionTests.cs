using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The mission scene (issue 8), played through the host's commands on the game's data (map mission1):
// landing zone lz1 at (10, -52) with the ship resting on the floor at y -53.5, drop zone dz1 at (21, -52),
// barrel at (3, -53), hint1 at (15, -50), the area "field" (x 26..40) round spawn1, the area "cave" beyond x 54.
public class MissionTests
{
	static MainScene Scene { get { return Camera.main.GetComponent<MainScene>(); } }
	static MainController Ship { get { return Scene.character.GetComponent<MainController>(); } }
	static MissionScenarioController Mission { get { return Scene.missionScenario; } }

	// From the start menu through the star map: the first mission is taken and started. The ship has landed when it returns.
	static void StartMission(bool touch = false)
	{
		Play.Start(touch);
		Play.Do("wait 4", "click PlayGameBtn", "wait 1", "click ExploreMissionBtn", "wait 0.5", "click StartMissionBtn", "wait 8");
	}

	// Puts the ship there at rest (y -53.4 is just over the floor).
	static void MoveShip(float x, float y)
	{
		Ship.setPosition(new Vector2(x, y));
		Scene.character.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
	}

	static float ShipY { get { return Ship.transform.position.y; } }

	static int Count<T>()
	{
		return new List<T>(Engine.FindAll<T>()).Count;
	}

	// Over the drop zone the ship drops a charge from the fast panel; the charge lands and the zone is mined.
	static string MineDropZone()
	{
		MoveShip(21f, -51f);
		return Play.Do("click Fast_nuclear-miner", "wait 3");
	}

	// The ship moves over each crystal in turn, then down to the floor.
	static string CollectCrystals()
	{
		string log = "";
		foreach (CollectableItem ci in new List<CollectableItem>(Engine.FindAll<CollectableItem>()))
		{
			MoveShip(ci.transform.position.x, ci.transform.position.y);
			log += Play.Do("wait 0.2");
		}
		MoveShip(33f, -53.4f);
		return log + Play.Do("wait 1");
	}

	// Alerts showing that text.
	static int Alerts(string text)
	{
		int n = 0;
		foreach (ScenarioTextNotification stn in Engine.FindAll<ScenarioTextNotification>())
		{
			if (stn.textObject.GetComponent<UnityEngine.UI.Text>().text.Contains(text))
				n++;
		}
		return n;
	}

	// ---- jobs ----

	[Fact]
	public void MissionStartsAndShipArrivesThroughLandingZone()
	{
		Play.Start();
		string log = Play.Do("wait 4", "click PlayGameBtn", "wait 1", "click ExploreMissionBtn", "wait 0.5", "click StartMissionBtn", "wait 0.5");
		Assert.Equal("SceneAsteroid", Engine.CurrentScene);
		Assert.Contains("Total 12 scenario records added.", log);
		Assert.Contains("Trigger Event: Mission.Initialize", log);
		Assert.NotEmpty(Engine.FindAll<SFPolygon>());
		Assert.Equal(3, Count<CollectableItem>());
		Assert.Equal(4, Mission.subtasks.Count);
		Assert.Contains("NotificationText: Stand by for landing", Play.Do("wait 0.5", "screen"));
		Assert.False(Ship.shipIsActive);
		log = Play.Do("wait 7");
		Assert.Contains("Trigger Event: lz1.ShipReceived", log);
		Assert.True(Ship.shipIsActive);
		Assert.Contains("Ship at (10, -53.5, 0)", Play.Do("wait 1", "show Ship"));
	}

	[Fact]
	public void ShipFliesWithArrowKeysUnderGravitySpendingFuel()
	{
		StartMission();
		Play.Do("key UpArrow 0.3");
		Assert.True(ShipY > -53.4f);
		Assert.True(Ship.fuelLevel < 1f);
		Play.Do("key RightArrow 0.2", "wait 0.5");
		Assert.True(Ship.transform.position.x > 10.5f);
		float y = ShipY;
		Play.Do("wait 2");
		Assert.True(ShipY < y);
		Assert.True(Ship.shipIsActive);
		Assert.DoesNotContain("FuelBarText: 100 / 100", Play.Do("screen"));
	}

	[Fact]
	public void OnScreenControlsAndTiltFlyTheShipAndChangeControlsSwitchesDevice()
	{
		StartMission(true);
		Assert.Equal(GameControllerDevice.JoystickArrowKeys, GameControl.control.currentControllerDevice);
		Play.Do("drag MainDPad 0 1 0.3");
		Assert.True(ShipY > -53.4f);
		Play.Do("wait 2");

		Assert.Contains("sprite joystick-icon", Play.Do("click ChangeControls", "show ChangeControls"));
		Assert.Equal("MainDPad is not shown", Play.Do("drag MainDPad 0 1 0.3").Trim());
		Play.Do("drag MainJoystick 0 1 0.3");
		Assert.True(ShipY > -53.4f);
		Play.Do("wait 2");

		// The touch pad's drag sets a speed the ship keeps, then holds it still.
		Assert.Contains("sprite touchpad-icon", Play.Do("click ChangeControls", "show ChangeControls"));
		Play.Do("drag MainTouchpad 0 300 0.5", "wait 1");
		Assert.True(ShipY > -53f);
		float y = ShipY;
		Play.Do("wait 1");
		Assert.Equal(y, ShipY, 0);

		Assert.Contains("sprite tilt-control-icon", Play.Do("click ChangeControls", "show ChangeControls"));
		Play.Do("tilt 0 1", "wait 0.3", "tilt 0 0");
		Assert.True(ShipY > y + 0.2f);
		Play.Do("wait 2");

		Assert.Contains("sprite keyboard-icon", Play.Do("click ChangeControls", "show ChangeControls"));
		Assert.Equal(GameControllerDevice.Keyboard, GameControl.control.currentControllerDevice);
		Assert.True(Ship.shipIsActive);
	}

	[Fact]
	public void BarrelRefuelsTheShip()
	{
		StartMission();
		Ship.setFuel(0.5f);
		MoveShip(3f, -53.4f);
		Play.Do("wait 2");
		Assert.Equal(0.7f, Ship.fuelLevel, 1);
	}

	[Fact]
	public void FastPanelCellsUseFuelEnergyLampAndMiner()
	{
		StartMission();
		Ship.setFuel(0.5f);
		string screen = Play.Do("click Fast_fuelcell-1", "wait 0.1", "screen");
		Assert.Equal(0.75f, Ship.fuelLevel, 2);
		Assert.Contains("Amount: 9", screen);
		Assert.Contains("Amount: 4", Play.Do("click Fast_energycell-1", "wait 0.1", "screen"));

		Play.Do("click Fast_light-lamp", "wait 0.1");
		Assert.True(Ship.lightInHands.GetComponent<SFLight>().enabled);
		Assert.Contains("ToggledMark", Play.Do("show ToggledMark"));
		float fuel = Ship.fuelLevel;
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
	public void LaserCargoBayAndProtonEngineWorkFromTheInfoPanel()
	{
		StartMission();
		// An item of the info sub-panel is used by clicking it once selected.
		Play.Do("click Btn_OpenInfoPanel", "wait 0.5");
		// With the proton engine the controls ask for a speed and the engines hold it: untouched, the ship hovers.
		Play.Do("click Item_proton-engine", "click Item_proton-engine", "key UpArrow 0.5", "wait 1");
		float y = ShipY;
		Assert.True(y > -52f);
		Play.Do("wait 2");
		Assert.Equal(y, ShipY, 0);

		// The cargo bay drops a barrel, which falls to the floor.
		Play.Do("click Item_small-cargo-bay", "click Item_small-cargo-bay", "wait 2");
		Assert.Contains("LiveBarrel(Clone) at (10, -53.5", Play.Do("show LiveBarrel(Clone)"));

		// The laser fires where the screen is tapped (the touch pad's centre: above the ship, here the ceiling).
		MoveShip(20f, -6f);
		Play.Do("click Item_laser-cannon", "click Item_laser-cannon", "wait 1", "drag MainTouchpad 0 0", "wait 0.3");
		Assert.Equal(1, Count<LaserRayController>());
		Assert.Equal(1, Count<LaserBoomController>());
		Play.Do("wait 2");
		Assert.Equal(0, Count<LaserRayController>());
	}

	[Fact]
	public void SpawnedCrystalsAreCollectedIntoTheCargoBay()
	{
		StartMission();
		string log = CollectCrystals();
		Assert.Equal(3, System.Text.RegularExpressions.Regex.Matches(log, "Trigger Event: Cargo.OnItemCollected").Count);
		Assert.Equal(0, Count<CollectableItem>());
		Assert.Equal(3, Mission.subtasks["crystals"].currentNum);
		Assert.Contains("NotificationText: All crystals are on board", Play.Do("screen"));
	}

	[Fact]
	public void FullCargoBayRefusesItems()
	{
		StartMission();
		CargoBay_InvItemController cargo = Ship.cargoDevice;
		for (int i = 0; i < 20; i++)
			cargo.CollectItem("laser-cannon", 1, false);
		Assert.False(cargo.CheckPlace("crystal-1", 1));
		string log = CollectCrystals();
		Assert.DoesNotContain("Cargo.OnItemCollected", log);
		Assert.Equal(3, Count<CollectableItem>());
		Assert.Equal(0, Mission.subtasks["crystals"].currentNum);
	}

	[Fact]
	public void AreasAndHintsRaiseEnterAndExitAndPagesShowTheTasks()
	{
		StartMission();
		MoveShip(15f, -51f);
		string log = Play.Do("wait 0.5");
		Assert.Contains("Trigger Event: hint1.CharacterEnter", log);
		Assert.Contains("NotificationText: Drop a nuclear charge into the drop zone", Play.Do("screen"));
		Assert.Null(Engine.FindActive("HintV(Clone)"));

		MoveShip(33f, -53.4f);
		Assert.Contains("Trigger Event: field.CharacterEnter", Play.Do("wait 0.5"));
		Assert.Contains("NotificationText: Crystals are somewhere here", Play.Do("screen"));
		MoveShip(60f, -53.4f);
		log = Play.Do("wait 0.5");
		Assert.Contains("Trigger Event: field.CharacterExit", log);
		Assert.Contains("Trigger Event: cave.CharacterEnter", log);
		Assert.Contains("NotificationText: Nothing here but old machines", Play.Do("screen"));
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
		CollectCrystals();
		MoveShip(10f, -53.4f);
		string log = Play.Do("wait 10");
		Assert.Contains("Trigger Event: lz1.ShipSentBack", log);
		string screen = Play.Do("screen");
		Assert.Contains("ReportSuccess: Mission accomplished", screen);
		Assert.Contains("Main task<pos=60%><sprite=5> +130", screen);
		Assert.Contains("Collect 3 crystals<pos=60%><sprite=5> +60", screen);
		Assert.Contains("Look into the far cave<pos=60%>-", screen);
		Assert.Contains("MissionSuccessTotalText: Total: <sprite=5> +190", screen);

		log = Play.Do("click getAwardAndDestroy", "wait 0.5");
		Assert.Contains("mission_completed", log);
		Assert.Equal("SelectLevelScene", Engine.CurrentScene);
		MissionUserData mud = GameControl.control.playerData.getMissionUserData("m1");
		Assert.Equal(190f, mud.totalAward);
		float money = GameControl.control.playerData.money;
		Play.Do("wait 6");
		Assert.Equal(MissionStatus.Completed, mud.status);
		Assert.Equal(money + 190, GameControl.control.playerData.money);
	}

	[Fact]
	public void OutOfFuelFailsAndReplayRestarts()
	{
		StartMission();
		Ship.setFuel(0.005f);
		Play.Do("key UpArrow 0.5", "wait 0.5");
		Assert.Contains("MissionFailedText: <align=center>", Play.Do("screen"));
		Assert.Contains("You ran out of fuel.", Play.Do("screen"));
		Assert.Equal(0f, Scene.missionReportController.GetComponent<MissionReportController>().missionTotalScore);
		string log = Play.Do("click replayMissionBtn", "wait 1");
		Assert.Contains("Trigger Event: Mission.Initialize", log);
		Assert.Equal(1f, Ship.fuelLevel);
	}

	[Fact]
	public void WreckedShipFailsAndReturnToBaseGoesBack()
	{
		StartMission();
		MoveShip(10f, -40f);
		Play.Do("wait 3");
		Assert.False(Ship.shipIsActive);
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
	public void IntercomInTheMissionAndFacebookShare()
	{
		StartMission();
		MineDropZone();
		Play.Do("click IntercomBtn", "wait 0.1", "click Contact_dispatcher", "wait 1");
		Assert.Contains("Answer: The charge is set. Return to the landing pad.", Play.Do("screen"));
		Play.Do("click OpenIntercomPanel");
		Assert.Equal("no active object IntercomWindow", Play.Do("show IntercomWindow").Trim());

		string screen = Play.Do("click FBShareBtn", "wait 0.5", "screen");
		Assert.Contains("DialogText: Facebook login cancelled.", screen);
	}

	// ---- rules ----

	[Fact]
	public void ScenarioRecordsRunOnceOrRepeatedWhileTheirConditionHolds()
	{
		StartMission();
		// cave.enter has no repeat: once only.
		MoveShip(60f, -53.4f);
		Play.Do("wait 0.3");
		MoveShip(45f, -53.4f);
		Play.Do("wait 0.3");
		MoveShip(60f, -53.4f);
		Play.Do("wait 0.3");
		Assert.Equal(1, Alerts("Nothing here"));
		// field.enter repeats (repeat: 0) while fewer than 3 crystals are on board; field.exit needs some on board.
		MoveShip(33f, -53.4f);
		Play.Do("wait 0.3");
		MoveShip(20f, -53.4f);
		Play.Do("wait 0.3");
		MoveShip(33f, -53.4f);
		Play.Do("wait 0.3");
		Assert.Equal(2, Alerts("Crystals are somewhere here"));
		Assert.Equal(0, Alerts("Some crystals are left behind"));
		Vector3 crystal = new List<CollectableItem>(Engine.FindAll<CollectableItem>())[0].transform.position;
		MoveShip(crystal.x, crystal.y);
		Play.Do("wait 0.1");
		MoveShip(20f, -53.4f);
		Play.Do("wait 0.3");
		Assert.Equal(1, Alerts("Some crystals are left behind"));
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
		MoveShip(21f, -51f);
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
		// Sent back without mining: the mission succeeds, with the return's award only.
		MoveShip(15f, -53.4f);
		Play.Do("wait 1");
		MoveShip(60f, -53.4f);
		Play.Do("wait 1");
		MoveShip(10f, -53.4f);
		Play.Do("wait 10");
		string screen = Play.Do("screen");
		Assert.Contains("Main task<pos=60%><sprite=5> +30", screen);
		Assert.Contains("<sprite=1> Collect 3 crystals<pos=60%>-", screen);
		Assert.Contains("<sprite=3> Look into the far cave<pos=60%><sprite=5> +20", screen);
		Assert.Contains("Total: <sprite=5> +50", screen);
		Assert.Equal(50f, Scene.missionReportController.GetComponent<MissionReportController>().missionTotalScore);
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
		// Gone and back: the pad opens (2 s), then pulls, fades and closes (about 6.6 s).
		MoveShip(20f, -53.4f);
		Play.Do("wait 0.5");
		MoveShip(10f, -53.4f);
		log = Play.Do("wait 8.2");
		Assert.DoesNotContain("ShipSentBack", log);
		Assert.False(Ship.shipIsActive);
		Assert.Contains("Trigger Event: lz1.ShipSentBack", Play.Do("wait 1"));
	}

	[Fact]
	public void FuelIsSpentByThrustAndTheFirstLossDecidesTheReport()
	{
		StartMission();
		Play.Do("wait 3");
		Assert.Equal(1f, Ship.fuelLevel);
		Play.Do("key UpArrow 0.3", "wait 3");
		Assert.True(Ship.shipIsActive);
		float fuel = Ship.fuelLevel;
		Assert.InRange(fuel, 0.98f, 0.999f);
		// A barrel fills a tank up to 98% only.
		MoveShip(3f, -53.4f);
		Play.Do("wait 2");
		Assert.Equal(fuel, Ship.fuelLevel);
		// Out of fuel in the air: the report gives that reason, and the crash that follows changes nothing.
		MoveShip(10f, -30f);
		Ship.setFuel(0f);
		Play.Do("wait 6");
		Assert.Contains("You ran out of fuel.", Play.Do("screen"));
		Assert.Equal(ShipLostReasons.IsFuelOut, GameControl.control.currentMissionReport.shipLostReason);
	}
}
