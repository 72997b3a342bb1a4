// Stand-in for Input.Touches' ChargedInfo: where a press is held and how far it has charged (0..1).
using UnityEngine;

public class ChargedInfo
{
	public Vector2 pos;
	public float percent;
}
