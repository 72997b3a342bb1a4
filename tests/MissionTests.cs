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

	// From the start menu through the star map: the first mission is taken and started; panel (item idents)
	// sets the fast panel first. Returns what the start printed, up to the ship's arrival.
	static string StartMission(bool touch = false, params string[] panel)
	{
		Play.Start(touch);
		string log = Play.Do("wait 4");
		PlayerInventory inv = GameControl.control.playerData.inventory;
		for (int i = 0; i < panel.Length; i++)
			inv.setPanelItem(i, inv.FindFirstItemByIdent(panel[i], InvItemPlace.Inventory));
		log += Play.Do("click PlayGameBtn", "wait 1", "click ExploreMissionBtn", "wait 0.5", "click StartMissionBtn");
		return log + Play.Do("wait 8");
	}

	static void MoveShip(float x, float y)
	{
		Ship.setPosition(new Vector2(x, y));
	}

	static float ShipY { get { return Ship.transform.position.y; } }

	static int Count<T>()
	{
		return new List<T>(Engine.FindAll<T>()).Count;
	}

	// The ship drops a charge over the drop zone and flies back up; the charge lands and the zone is mined.
	static string MineDropZone()
	{
		MoveShip(21f, -51f);
		string log = Play.Do("click Fast_nuclear-miner", "wait 3");
		System.IO.File.WriteAllText("/tmp/mine.txt", log);
		return log;
	}

	// The ship moves over each crystal in turn.
	static void CollectCrystals()
	{
		foreach (CollectableItem ci in new List<CollectableItem>(Engine.FindAll<CollectableItem>()))
		{
			MoveShip(ci.transform.position.x, ci.transform.position.y);
			Play.Do("wait 0.2");
		}
		Play.Do("wait 1");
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
	}

	[Fact]
	public void LaserCargoBayAndProtonEngineWorkFromTheFastPanel()
	{
		StartMission(false, "laser-cannon", "small-cargo-bay", "proton-engine", "nuclear-miner");
		// With the proton engine the controls ask for a speed and the engines hold it: untouched, the ship hovers.
		Play.Do("click Fast_proton-engine", "key UpArrow 0.5", "wait 1");
		float y = ShipY;
		Assert.True(y > -52f);
		Play.Do("wait 2");
		Assert.Equal(y, ShipY, 0);

		// The cargo bay drops a barrel, which falls to the floor.
		Play.Do("click Fast_small-cargo-bay", "wait 2");
		Assert.Contains("LiveBarrel(Clone) at (10, -53.5", Play.Do("show LiveBarrel(Clone)"));

		// The laser fires where the screen is tapped (the touch pad's centre: above the ship, here the ceiling).
		MoveShip(20f, -6f);
		Play.Do("click Fast_laser-cannon", "wait 1", "drag MainTouchpad 0 0", "wait 0.3");
		Assert.Equal(1, Count<LaserRayController>());
		Assert.Equal(1, Count<LaserBoomController>());
		Play.Do("wait 2");
		Assert.Equal(0, Count<LaserRayController>());
	}
}
