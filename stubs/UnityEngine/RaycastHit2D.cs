// Stand-in for the Unity engine's RaycastHit2D (UnityEngine): the result of Physics2D.Raycast; collider is null on a miss.
namespace UnityEngine
{
	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point;
		public Vector2 normal;
		public float distance;
	}
}
