// Stand-in for Super Fast Soft Shadows' SFLight: a 2D light that keeps its colour and intensity, lights nothing.
using UnityEngine;

public class SFLight : Behaviour
{
	public Color color = Color.white;
	public float intensity = 1f;
}
