// Stand-in for Super Fast Soft Shadows' SFRenderer: the camera's light renderer; keeps its ambient and scatter colours.
using UnityEngine;

public class SFRenderer : Behaviour
{
	public Color ambientLight = Color.black;
	public Color scatterColor = Color.black;
}
