// Stand-in for Easy Touch Controls' ETCDPad: an on-screen arrow pad whose axes' values (-1, 0 or 1) the host's drag command sets.
using UnityEngine;

public class ETCDPad : Behaviour
{
	public ETCAxis axisX = new ETCAxis();
	public ETCAxis axisY = new ETCAxis();
}
