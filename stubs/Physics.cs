// Stand-in for the game engine's UnityEngine API (the engine is not on these machines):
// 2D box colliders and point queries. Trigger messages are sent by EngineLoop.
namespace UnityEngine
{
	// An axis-aligned box centred at the object's world position plus offset.
	public class Collider2D : Behaviour
	{
		public Vector2 size { get; set; } = new Vector2(1f, 1f);
		public Vector2 offset { get; set; }

		internal Vector2 Centre
		{
			get
			{
				Vector3 p = transform.position;
				return new Vector2(p.x + offset.x, p.y + offset.y);
			}
		}

		// Edges count.
		internal bool Holds(Vector2 point)
		{
			Vector2 c = Centre;
			return System.Math.Abs(point.x - c.x) <= size.x / 2f && System.Math.Abs(point.y - c.y) <= size.y / 2f;
		}

		// Touching edges do not count.
		internal bool Overlaps(Collider2D other)
		{
			Vector2 a = Centre;
			Vector2 b = other.Centre;
			return System.Math.Abs(a.x - b.x) < (size.x + other.size.x) / 2f
				&& System.Math.Abs(a.y - b.y) < (size.y + other.size.y) / 2f;
		}

		internal override void CopyStateFrom(Component source)
		{
			Collider2D other = (Collider2D)source;
			size = other.size;
			offset = other.offset;
		}
	}

	public static class Physics2D
	{
		// Where several colliders hold the point, the one with the lowest world z wins; ties go to the earliest made.
		public static Collider2D OverlapPoint(Vector2 point)
		{
			Collider2D best = null;
			foreach (Component c in EngineLoop.components)
			{
				if (c is Collider2D collider && EngineLoop.IsLive(c) && collider.Holds(point))
				{
					if (best is null || c.transform.position.z < best.transform.position.z)
					{
						best = collider;
					}
				}
			}
			return best;
		}
	}
}
