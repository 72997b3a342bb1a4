// Stand-in for the Unity engine's PolygonCollider2D (UnityEngine): a closed outline collider.
namespace UnityEngine
{
	public class PolygonCollider2D : Collider2D
	{
		// A unit square until the points are set.
		public Vector2[] points = new Vector2[] { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };

		internal override Vector2[] LocalPoints() { return (Vector2[])points.Clone(); }
	}
}
