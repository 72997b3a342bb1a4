// Stand-in for the Unity engine's ContactPoint2D (UnityEngine): where two colliders met.
namespace UnityEngine
{
	public struct ContactPoint2D
	{
		public Vector2 point;
		public Vector2 normal;
	}
}
