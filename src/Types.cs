using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Integer constants for bullet kinds, used in place of an enum.
/// </summary>
public class BulletType
{
	public const int Laser = 1;
}


/// <summary>
/// Result data for one mission, with subtasks keyed by string.
/// </summary>
public class MissionReport
{
	public float 				fuelLeft;
	public float 				energyLeft;
	public ShipLostReasons 		shipLostReason;
	public float				totalTime;
	public bool					isSuccess;
	public Dictionary<string, MissionSubTask> subtasks;
}


/// <summary>
/// Ship input devices. GameControl binary-searches them, so they ascend in the order it lists them.
/// </summary>
public enum GameControllerDevice
{
	JoystickArrowKeys,
	JoystickAnalog,
	JoystickTouchPad,
	Accelerometer,
	Keyboard
}

/// <summary>
/// Mission progress. A new mission is not yet spawned: both names are one state. Completed is last.
/// </summary>
public enum MissionStatus
{
	New,
	NotSpawned = New,
	TaskGiven,
	JustCompleted,
	SequenceStarted,
	Completed
}

public enum ShipLostReasons
{
	IsAlive,
	IsDestroyed,
	IsFuelOut,
	IsNotDone
}

/// <summary>
/// What happens to the asteroid after its mission: nothing, a delay, or a boom.
/// </summary>
public enum AfterMissionSequenceType
{
	None = 0,
	Delay,
	AsteroidBoom
}

public enum InvItemProperty
{
	Power,
	Brightness,
	Radius,
	Consumption,
	Weight,
	Shield,
	Capacity,
	Bullets
}

[System.Flags]
public enum InvItemPlace
{
	Inventory = 1
}

/// <summary>
/// Result of clicking an item on the fast panel, picking the click sound.
/// </summary>
public enum PanelItemSoundType
{
	Activation,
	Deactivation,
	CantActivate
}

/// <summary>
/// Where an item cell sits: the fast panel or the inventory.
/// </summary>
public enum PanelItemPlaceType
{
	Panel,
	Inventory
}

public enum NotificationColor
{
	White,
	Blue,
	Red,
	Yellow
}

/// <summary>
/// Panels of the select-level screen.
/// </summary>
public enum SLCPanel
{
	None,
	Asteroids,
	Equipment,
	GameStore,
	Intercom,
	Inventory,
	SelectMission,
	MissionDialog,
	Menu
}

/// <summary>
/// Pages of the in-mission control panel.
/// </summary>
public enum CPPage
{
	Info,
	Mission,
	Equipment,
	CargoBay,
	Settings
}

public enum IntercomUIStatus
{
	None,
	ContactList,
	MessageList
}

/// <summary>
/// When a dialog message matters, from the "actuality" attribute of a dialog in levels.xml.
/// </summary>
public enum DialogMessageActuality
{
	Global,
	BeforeMission,
	InMission,
	Moment,
	BeforeNext
}
