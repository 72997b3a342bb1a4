// Stand-in for Easy Touch Controls' ETCButton: an on-screen button that keeps whether it is held down.
using UnityEngine;

public class ETCButton : Behaviour
{
	public bool pressed;
}
