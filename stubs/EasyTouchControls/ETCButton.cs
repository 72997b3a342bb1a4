// Stand-in for Easy Touch Controls' ETCButton: an on-screen button whose axis is 1 while it is held down, 0 otherwise.
using UnityEngine;

public class ETCButton : Behaviour
{
	public ETCAxis axis = new ETCAxis();
}
