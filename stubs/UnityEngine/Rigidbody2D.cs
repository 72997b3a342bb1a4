// Stand-in for the Unity engine's Rigidbody2D (UnityEngine): a body moved by Physics2D.Simulate; rotation is not simulated.
namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float mass = 1f;
		public float drag;
		public float gravityScale = 1f;

		// Forces added since the last physics step.
		internal Vector2 m_Force;

		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
		{
			if (mode == ForceMode2D.Impulse)
				velocity += force / Mass;
			else
				m_Force += force;
		}

		// Acts on the centre: no torque, as the body does not turn.
		public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode = ForceMode2D.Force)
		{
			AddForce(force, mode);
		}

		internal float Mass { get { return Mathf.Max(mass, 0.0001f); } }
	}
}
