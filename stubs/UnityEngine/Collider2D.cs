// Stand-in for the Unity engine's Collider2D (UnityEngine): a 2D shape placed by its transform, for the plain physics step.
namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public bool isTrigger;

		// The outline in local space (a circle is its centre plus WorldRadius).
		internal virtual Vector2[] LocalPoints() { return new Vector2[0]; }

		internal virtual float WorldRadius() { return 0f; }

		internal Physics2D.Shape WorldShape()
		{
			Vector2[] p = LocalPoints();
			for (int i = 0; i < p.Length; i++)
				p[i] = transform.TransformPoint(p[i]);
			return new Physics2D.Shape(p, WorldRadius());
		}

		// The Rigidbody2D on this object or the nearest parent that has one.
		internal Rigidbody2D Body()
		{
			for (Transform t = transform; (object)t != null; t = t.parent)
			{
				Rigidbody2D rb = t.GetComponent<Rigidbody2D>();
				if (rb != null)
					return rb;
			}
			return null;
		}
	}
}
