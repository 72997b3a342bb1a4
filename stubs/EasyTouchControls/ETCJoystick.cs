// Stand-in for Easy Touch Controls' ETCJoystick: an on-screen stick whose axes' values (-1..1) the host's drag command sets.
using UnityEngine;

public class ETCJoystick : Behaviour
{
	public ETCAxis axisX = new ETCAxis();
	public ETCAxis axisY = new ETCAxis();
}
