// Stand-in for Easy Touch Controls' ETCJoystick: an on-screen stick whose axes (-1..1) the host's drag command sets.
using UnityEngine;

public class ETCJoystick : Behaviour
{
	public float axisX;
	public float axisY;
}
