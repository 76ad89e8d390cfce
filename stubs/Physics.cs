// Stand-in for Unity's physics and navigation: upright cylinders, rigidbodies, ray and sphere queries, agents that walk straight.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool isTrigger;
	}

	// An upright cylinder around center, whatever the object's rotation.
	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f, height = 2;

		Vector3 Middle => transform.position + center;

		internal float Bottom => Middle.y - height / 2;

		internal float Top => Middle.y + height / 2;

		// Horizontal distance from the axis.
		internal float Off(Vector3 p) => (float)Math.Sqrt((p.x - Middle.x) * (p.x - Middle.x) + (p.z - Middle.z) * (p.z - Middle.z));

		internal bool Overlaps(CapsuleCollider other)
		{
			Vector3 o = other.Middle;
			return Off(new Vector3(o.x, 0, o.z)) < radius + other.radius && Bottom < other.Top && other.Bottom < Top;
		}

		// Where a ray enters the cylinder, or -1 where it misses or starts in it (its surface counts).
		internal float Enter(Vector3 origin, Vector3 dir)
		{
			if (Off(origin) <= radius && origin.y >= Bottom && origin.y <= Top)
				return -1;
			double near = double.NegativeInfinity, far = double.PositiveInfinity;
			double ox = origin.x - Middle.x, oz = origin.z - Middle.z, a = dir.x * dir.x + dir.z * dir.z;
			if (a > 1e-9)
			{
				double b = ox * dir.x + oz * dir.z, disc = b * b - a * (ox * ox + oz * oz - radius * radius);
				if (disc < 0)
					return -1;
				near = (-b - Math.Sqrt(disc)) / a;
				far = (-b + Math.Sqrt(disc)) / a;
			}
			else if (Off(origin) > radius)
				return -1;
			if (Math.Abs(dir.y) > 1e-9)
			{
				double t0 = (Bottom - origin.y) / dir.y, t1 = (Top - origin.y) / dir.y;
				near = Math.Max(near, Math.Min(t0, t1));
				far = Math.Min(far, Math.Max(t0, t1));
			}
			else if (origin.y < Bottom || origin.y > Top)
				return -1;
			return near <= far && near >= 0 ? (float)near : -1;
		}
	}

	public class Collision
	{
		public Collider collider;
	}

	public struct RaycastHit
	{
		public Collider collider;

		public Transform transform => collider.transform;
	}

	public class Rigidbody : Component
	{
		internal Vector3 velocity;
		public float mass = 1;
		public bool useGravity = true;
		Vector3? moveTo;

		public void AddForce(Vector3 force) => velocity += force / mass * 0.02f;

		public void MovePosition(Vector3 position) => moveTo = position;

		internal void Step(float dt)
		{
			if (useGravity)
				velocity += new Vector3(0, -9.81f, 0) * dt;
			transform.position = moveTo ?? transform.position + velocity * dt;
			moveTo = null;
		}
	}

	public static class Physics
	{
		internal static HashSet<(CapsuleCollider, CapsuleCollider)> contacts = new HashSet<(CapsuleCollider, CapsuleCollider)>();

		// Moves the rigidbodies, then tells each new overlap to both objects, once until they part.
		internal static void Step()
		{
			foreach (Rigidbody body in Engine.Live<Rigidbody>())
				body.Step(Time.deltaTime);
			List<CapsuleCollider> all = Engine.Live<CapsuleCollider>();
			HashSet<(CapsuleCollider, CapsuleCollider)> now = new HashSet<(CapsuleCollider, CapsuleCollider)>();
			List<(CapsuleCollider, CapsuleCollider)> met = new List<(CapsuleCollider, CapsuleCollider)>();
			// Overlapping capsules report here even with no Rigidbody on either, are not pushed
			// apart, and get no stay or exit message, whereas Unity needs a Rigidbody on one of
			// the pair before it sends these messages.
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
					if (all[i].Overlaps(all[j]))
					{
						now.Add((all[i], all[j]));
						if (!contacts.Contains((all[i], all[j])))
							met.Add((all[i], all[j]));
					}
			contacts = now;
			foreach ((CapsuleCollider a, CapsuleCollider b) in met)
			{
				if (a.isTrigger || b.isTrigger)
				{
					a.gameObject.Message("OnTriggerEnter", b);
					b.gameObject.Message("OnTriggerEnter", a);
				}
				else
				{
					a.gameObject.Message("OnCollisionEnter", new Collision { collider = b });
					b.gameObject.Message("OnCollisionEnter", new Collision { collider = a });
				}
			}
		}

		// The nearest collider along the ray, triggers included.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
		{
			hitInfo = default;
			float best = maxDistance;
			foreach (CapsuleCollider c in Engine.Live<CapsuleCollider>())
			{
				float t = c.Enter(origin, direction.normalized);
				if (t >= 0 && t <= best)
				{
					best = t;
					hitInfo.collider = c;
				}
			}
			return hitInfo.collider != null;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			List<Collider> found = new List<Collider>();
			foreach (CapsuleCollider c in Engine.Live<CapsuleCollider>())
			{
				float side = Math.Max(0, c.Off(position) - c.radius), up = Math.Max(0, Math.Max(c.Bottom - position.y, position.y - c.Top));
				if (side * side + up * up <= radius * radius)
					found.Add(c);
			}
			return found.ToArray();
		}
	}

	// The arena is open: no path search, the agent walks straight on the ground.
	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f, stoppingDistance;
		Vector3? destination;

		public bool SetDestination(Vector3 target)
		{
			destination = target;
			// This stub always accepts the target, while Unity returns false when the destination
			// cannot be set on the navmesh.
			return true;
		}

		public float remainingDistance => destination.HasValue ? Flat(destination.Value - transform.position).magnitude : 0;

		static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0, v.z);

		internal void Step()
		{
			if (!destination.HasValue)
				return;
			Vector3 way = Flat(destination.Value - transform.position);
			float step = Math.Min(speed * Time.deltaTime, way.magnitude - stoppingDistance);
			if (step <= 0)
				return;
			transform.position += way.normalized * step;
			transform.rotation = Quaternion.LookRotation(way);
		}
	}

	// Only a switch here.
	public class NavMeshObstacle : Behaviour
	{
	}
}
