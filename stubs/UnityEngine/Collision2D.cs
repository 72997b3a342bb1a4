// Stand-in for the Unity engine's Collision2D (UnityEngine): what a body met, as sent with OnCollisionEnter2D.
namespace UnityEngine
{
	public class Collision2D
	{
		// The other object's collider and body, and this object's own collider.
		public Collider2D collider;
		public Collider2D otherCollider;
		public Rigidbody2D rigidbody;
		public Vector2 relativeVelocity;
		public ContactPoint2D[] contacts;

		public GameObject gameObject { get { return collider.gameObject; } }
	}
}
