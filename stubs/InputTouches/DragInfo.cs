// Stand-in for Input.Touches' DragInfo: where a drag is.
using UnityEngine;

public class DragInfo
{
	public Vector2 pos;
}
