// Stand-in for Super Fast Soft Shadows' SFPolygon: a shadow caster that keeps its outline, casts nothing.
using UnityEngine;

public class SFPolygon : Behaviour
{
	public Vector2[] verts;
	public bool looped;
	public float lightPenetration;
	public float opacity = 1f;
}
