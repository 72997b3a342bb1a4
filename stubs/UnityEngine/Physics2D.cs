// Stand-in for the Unity engine's Physics2D (UnityEngine): a plain step (gravity, forces, drag, stop on contact), overlap triggers and raycasts.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0f, -9.81f);

		// Pairs touching after the last step: trigger overlaps and solid contacts.
		static HashSet<Pair> s_Triggers = new HashSet<Pair>(new PairComparer());
		static HashSet<Pair> s_Contacts = new HashSet<Pair>(new PairComparer());

		// Moves every body by one step. A body that would newly overlap a solid collider stops at the farthest free point
		// on its way, and both objects get OnCollisionEnter2D when the contact is new; then triggers get
		// enter/stay/exit by overlap.
		internal static void Simulate(float step)
		{
			List<Collider2D> colliders = new List<Collider2D>();
			Dictionary<Collider2D, Rigidbody2D> bodyOf = new Dictionary<Collider2D, Rigidbody2D>();
			Dictionary<Collider2D, Shape> shapes = new Dictionary<Collider2D, Shape>();
			foreach (Collider2D c in Engine.FindAll<Collider2D>())
			{
				if (!c.enabled)
					continue;
				colliders.Add(c);
				bodyOf[c] = c.Body();
				shapes[c] = c.WorldShape();
			}

			HashSet<Pair> contacts = new HashSet<Pair>(new PairComparer());
			List<Collision2D> collisions = new List<Collision2D>();
			foreach (Rigidbody2D rb in new List<Rigidbody2D>(Engine.FindAll<Rigidbody2D>()))
			{
				rb.velocity += (gravity * rb.gravityScale + rb.m_Force / rb.Mass) * step;
				rb.velocity *= Mathf.Clamp01(1f - rb.drag * step);
				rb.m_Force = Vector2.zero;
				if (rb.velocity.x == 0f && rb.velocity.y == 0f)
					continue;
				Vector3 from = rb.transform.position, move = rb.velocity * step;
				rb.transform.position = from + move;

				List<Collider2D> own = new List<Collider2D>();
				foreach (Collider2D c in colliders)
				{
					if ((object)bodyOf[c] == rb)
						own.Add(c);
				}
				Collider2D mine, other;
				if (!Blocked(own, colliders, bodyOf, shapes, out mine, out other))
				{
					foreach (Collider2D a in own)
						shapes[a] = a.WorldShape();
					continue;
				}
				// Halves the way in to the farthest free point, so a body comes to rest against what it met.
				float free = 0f, hit = 1f;
				for (int i = 0; i < 8; i++)
				{
					float mid = (free + hit) * 0.5f;
					rb.transform.position = from + move * mid;
					Collider2D x, y;
					if (Blocked(own, colliders, bodyOf, shapes, out x, out y))
						hit = mid;
					else
						free = mid;
				}
				rb.transform.position = from + move * free;
				foreach (Collider2D a in own)
					shapes[a] = a.WorldShape();
				Pair pair = new Pair(mine, other);
				contacts.Add(pair);
				if (!s_Contacts.Contains(pair))
				{
					Rigidbody2D otherBody = bodyOf[other];
					Vector2 relative = rb.velocity - (otherBody != null ? otherBody.velocity : Vector2.zero);
					collisions.Add(new Collision2D { otherCollider = mine, relativeVelocity = relative });
					collisions.Add(new Collision2D { otherCollider = other, relativeVelocity = -relative });
				}
				rb.velocity = Vector2.zero;
			}
			s_Contacts = contacts;
			foreach (Collision2D c in collisions)
				Engine.Send(c.otherCollider.gameObject, "OnCollisionEnter2D", c);

			// A trigger pair needs a body on at least one side, and colliders of one body never meet.
			HashSet<Pair> triggers = new HashSet<Pair>(new PairComparer());
			for (int i = 0; i < colliders.Count; i++)
			{
				Collider2D a = colliders[i];
				if (bodyOf[a] == null)
					continue;
				for (int j = 0; j < colliders.Count; j++)
				{
					Collider2D b = colliders[j];
					if (i == j || (j < i && bodyOf[b] != null) || (!a.isTrigger && !b.isTrigger) || (object)bodyOf[a] == bodyOf[b])
						continue;
					if (Overlap(shapes[a], shapes[b]))
						triggers.Add(i < j ? new Pair(a, b) : new Pair(b, a));
				}
			}
			HashSet<Pair> before = s_Triggers;
			s_Triggers = triggers;
			foreach (Pair p in triggers)
				SendPair(p, before.Contains(p) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
			foreach (Pair p in before)
			{
				if (!triggers.Contains(p))
					SendPair(p, "OnTriggerExit2D");
			}
		}

		// The first of the body's solid colliders that, where the body now is, overlaps a solid collider it did not
		// overlap before the step (shapes still hold the body's shapes from before it moved).
		static bool Blocked(List<Collider2D> own, List<Collider2D> colliders, Dictionary<Collider2D, Rigidbody2D> bodyOf, Dictionary<Collider2D, Shape> shapes, out Collider2D mine, out Collider2D other)
		{
			foreach (Collider2D a in own)
			{
				if (a.isTrigger)
					continue;
				Shape now = a.WorldShape();
				foreach (Collider2D b in colliders)
				{
					if (b.isTrigger || (object)bodyOf[b] == bodyOf[a])
						continue;
					if (Overlap(now, shapes[b]) && !Overlap(shapes[a], shapes[b]))
					{
						mine = a;
						other = b;
						return true;
					}
				}
			}
			mine = other = null;
			return false;
		}

		// Each side gets the other's collider (Engine.Send skips destroyed and inactive objects).
		static void SendPair(Pair p, string message)
		{
			Engine.Send(p.a.gameObject, message, p.b);
			Engine.Send(p.b.gameObject, message, p.a);
		}

		// The nearest solid collider edge along the ray. Layers are not kept, so the mask is not read: colliders holding
		// the origin (the shooter's own) and triggers are passed through instead.
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			RaycastHit2D best = new RaycastHit2D();
			Vector2 dir = direction.normalized;
			Shape start = new Shape(new Vector2[] { origin }, 0f);
			foreach (Collider2D c in Engine.FindAll<Collider2D>())
			{
				if (!c.enabled || c.isTrigger)
					continue;
				Shape s = c.WorldShape();
				RaycastHit2D hit;
				if (Overlap(start, s) || !Cast(s, origin, dir, distance, out hit))
					continue;
				if (best.collider == null || hit.distance < best.distance)
				{
					hit.collider = c;
					best = hit;
				}
			}
			return best;
		}

		// Where a ray first meets the shape's outline (or circle), within maxDistance.
		static bool Cast(Shape s, Vector2 origin, Vector2 dir, float maxDistance, out RaycastHit2D hit)
		{
			hit = new RaycastHit2D();
			bool found = false;
			float best = maxDistance;
			Vector2[] p = s.points;
			if (s.radius > 0f)
			{
				Vector2 m = origin - p[0];
				float b = Dot(m, dir), disc = b * b - (Dot(m, m) - s.radius * s.radius);
				float t = -b - (float)System.Math.Sqrt(Mathf.Max(disc, 0f));
				if (disc < 0f || t < 0f || t > best)
					return false;
				hit.point = origin + dir * t;
				hit.normal = (hit.point - p[0]) / s.radius;
				hit.distance = t;
				return true;
			}
			for (int i = 0; i < p.Length; i++)
			{
				Vector2 q = p[i], e = p[(i + 1) % p.Length] - q;
				float denom = Cross(dir, e);
				if (Mathf.Abs(denom) < 1e-9f)
					continue;
				float t = Cross(q - origin, e) / denom, u = Cross(q - origin, dir) / denom;
				if (t < 0f || t > best || u < 0f || u > 1f)
					continue;
				Vector2 n = new Vector2(-e.y, e.x).normalized;
				hit.point = origin + dir * t;
				hit.normal = Dot(n, dir) > 0f ? -n : n;
				hit.distance = t;
				best = t;
				found = true;
			}
			return found;
		}

		// Outlines (closed, or a single centre point) widened by their radii overlap when an edge of one comes within
		// the radii of an edge of the other, or one lies inside the other.
		static bool Overlap(Shape a, Shape b)
		{
			float r = a.radius + b.radius;
			if (a.points.Length == 0 || b.points.Length == 0 || a.min.x > b.max.x || b.min.x > a.max.x || a.min.y > b.max.y || b.min.y > a.max.y)
				return false;
			for (int i = 0; i < a.points.Length; i++)
			{
				Vector2 a1 = a.points[i], a2 = a.points[(i + 1) % a.points.Length];
				for (int j = 0; j < b.points.Length; j++)
				{
					if (SegmentDistance(a1, a2, b.points[j], b.points[(j + 1) % b.points.Length]) <= r)
						return true;
				}
			}
			return Inside(b.points[0], a) || Inside(a.points[0], b);
		}

		static bool Inside(Vector2 p, Shape s)
		{
			bool inside = false;
			Vector2[] v = s.points;
			for (int i = 0, j = v.Length - 1; i < v.Length; j = i++)
			{
				if ((v[i].y > p.y) != (v[j].y > p.y) && p.x < (v[j].x - v[i].x) * (p.y - v[i].y) / (v[j].y - v[i].y) + v[i].x)
					inside = !inside;
			}
			return inside;
		}

		static float SegmentDistance(Vector2 p1, Vector2 p2, Vector2 q1, Vector2 q2)
		{
			float d1 = Cross(q2 - q1, p1 - q1), d2 = Cross(q2 - q1, p2 - q1);
			float d3 = Cross(p2 - p1, q1 - p1), d4 = Cross(p2 - p1, q2 - p1);
			if (((d1 > 0f && d2 < 0f) || (d1 < 0f && d2 > 0f)) && ((d3 > 0f && d4 < 0f) || (d3 < 0f && d4 > 0f)))
				return 0f;
			return Mathf.Min(Mathf.Min(PointDistance(p1, q1, q2), PointDistance(p2, q1, q2)), Mathf.Min(PointDistance(q1, p1, p2), PointDistance(q2, p1, p2)));
		}

		static float PointDistance(Vector2 p, Vector2 a, Vector2 b)
		{
			Vector2 e = b - a;
			float len = Dot(e, e);
			float t = len > 0f ? Mathf.Clamp01(Dot(p - a, e) / len) : 0f;
			return (p - (a + e * t)).magnitude;
		}

		static float Dot(Vector2 a, Vector2 b) { return a.x * b.x + a.y * b.y; }

		static float Cross(Vector2 a, Vector2 b) { return a.x * b.y - a.y * b.x; }

		// A collider's outline in world space with its box (radius included).
		internal struct Shape
		{
			public Vector2[] points;
			public float radius;
			public Vector2 min;
			public Vector2 max;

			public Shape(Vector2[] points, float radius)
			{
				this.points = points;
				this.radius = radius;
				min = max = points.Length > 0 ? points[0] : Vector2.zero;
				foreach (Vector2 p in points)
				{
					min = new Vector2(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y));
					max = new Vector2(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y));
				}
				min -= new Vector2(radius, radius);
				max += new Vector2(radius, radius);
			}
		}

		struct Pair
		{
			public Collider2D a;
			public Collider2D b;

			public Pair(Collider2D a, Collider2D b)
			{
				this.a = a;
				this.b = b;
			}
		}

		// By reference: a destroyed collider still names its pair until the exit is sent.
		class PairComparer : IEqualityComparer<Pair>
		{
			public bool Equals(Pair x, Pair y) { return ReferenceEquals(x.a, y.a) && ReferenceEquals(x.b, y.b); }

			public int GetHashCode(Pair p) { return RuntimeHelpers.GetHashCode(p.a) * 31 + RuntimeHelpers.GetHashCode(p.b); }
		}
	}
}
