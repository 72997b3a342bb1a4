// Stand-in for the Unity engine's CircleCollider2D (UnityEngine): a circle collider.
namespace UnityEngine
{
	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		internal override Vector2[] LocalPoints() { return new Vector2[] { Vector2.zero }; }

		// Scaled by the larger of the object's world x and y scales.
		internal override float WorldRadius()
		{
			Vector3 s = transform.lossyScale;
			return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
		}
	}
}
