// Stand-in for the Unity engine's BoxCollider2D (UnityEngine): a rectangle collider.
namespace UnityEngine
{
	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1f, 1f);

		internal override Vector2[] LocalPoints()
		{
			float x = size.x * 0.5f, y = size.y * 0.5f;
			return new Vector2[] { new Vector2(-x, -y), new Vector2(x, -y), new Vector2(x, y), new Vector2(-x, y) };
		}
	}
}
