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
