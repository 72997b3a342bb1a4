// Stand-in for the Unity engine's Collision2D (UnityEngine): what a body met, as sent with OnCollisionEnter2D.
namespace UnityEngine
{
	public class Collision2D
	{
		// This object's own collider, which the message goes to.
		public Collider2D otherCollider;
		public Vector2 relativeVelocity;
	}
}
