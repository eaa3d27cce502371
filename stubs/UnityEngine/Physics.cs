// Stand-in for Unity 4's UnityEngine.Physics (Unity cannot run here): raycasts and contact messages on collider bounds.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Physics on the colliders' axis-aligned world bounds: raycasts, and once a frame (Step, after FixedUpdate)
	/// Rigidbody motion and the contact messages of colliders whose bounds start or stop overlapping. Bodies do not
	/// push each other apart.
	/// </summary>
	public static class Physics
	{
		#region Fields
		/// <summary>The pairs overlapping after the last step, by their instance ids.</summary>
		private static Dictionary<long, Collider[]> m_contacts = new Dictionary<long, Collider[]>();
		#endregion

		/// <summary>Forgets the overlapping pairs (Player.Reset).</summary>
		internal static void Reset() { m_contacts.Clear(); }

		#region Raycasts
		/// <summary>The nearest enabled collider the ray meets within maxDistance (rays starting inside a collider miss it).</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
		{
			RaycastHit[] hits = Cast(origin, direction, maxDistance);
			hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
			return hits.Length > 0;
		}

		/// <summary>Every enabled collider the ray meets, nearest first.</summary>
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity)
		{
			return Cast(origin, direction, maxDistance);
		}

		private static RaycastHit[] Cast(Vector3 origin, Vector3 direction, float maxDistance)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			Vector3 dir = direction.normalized;
			if (dir == Vector3.zero)
				return hits.ToArray();
			foreach (Collider c in LiveColliders())
			{
				Vector3 min, max;
				c.GetWorldBounds(out min, out max);
				float distance;
				if (IntersectRay(origin, dir, min, max, out distance) && distance <= maxDistance)
					hits.Add(new RaycastHit(c, origin + dir * distance, distance));
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}

		/// <summary>Slab test: the distance at which the ray enters the box; false when it misses or starts inside.</summary>
		private static bool IntersectRay(Vector3 origin, Vector3 dir, Vector3 min, Vector3 max, out float distance)
		{
			float[] o = { origin.x, origin.y, origin.z };
			float[] d = { dir.x, dir.y, dir.z };
			float[] lo = { min.x, min.y, min.z };
			float[] hi = { max.x, max.y, max.z };
			float enter = float.NegativeInfinity;
			float exit = float.PositiveInfinity;
			distance = 0f;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-8f)
				{
					if (o[i] < lo[i] || o[i] > hi[i])
						return false;
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i];
				float t2 = (hi[i] - o[i]) / d[i];
				enter = Math.Max(enter, Math.Min(t1, t2));
				exit = Math.Min(exit, Math.Max(t1, t2));
				if (enter > exit)
					return false;
			}
			if (enter < 0f)
				return false;
			distance = enter;
			return true;
		}
		#endregion

		#region Frame step
		/// <summary>Called by Player.Step after FixedUpdate: moves the bodies, then sends the contact messages.</summary>
		internal static void Step()
		{
			foreach (Rigidbody body in Object.FindObjectsOfType(typeof(Rigidbody)))
				body.Integrate(Time.fixedDeltaTime);

			List<Collider> colliders = LiveColliders();
			Vector3[] mins = new Vector3[colliders.Count];
			Vector3[] maxs = new Vector3[colliders.Count];
			for (int i = 0; i < colliders.Count; i++)
				colliders[i].GetWorldBounds(out mins[i], out maxs[i]);

			Dictionary<long, Collider[]> now = new Dictionary<long, Collider[]>();
			List<Collider[]> entered = new List<Collider[]>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					if (!Overlap(mins[i], maxs[i], mins[j], maxs[j]) || a.gameObject == b.gameObject)
						continue;
					Rigidbody body = a.attachedRigidbody;
					if (body != null && body == b.attachedRigidbody)
						continue;
					long key = Key(a, b);
					now[key] = new Collider[] { a, b };
					if (!m_contacts.ContainsKey(key))
						entered.Add(now[key]);
				}

			// A pair that ended because a collider was destroyed, disabled or deactivated gets no exit, as in Unity 4.
			List<Collider[]> exited = new List<Collider[]>();
			foreach (KeyValuePair<long, Collider[]> pair in m_contacts)
				if (!now.ContainsKey(pair.Key) && colliders.Contains(pair.Value[0]) && colliders.Contains(pair.Value[1]))
					exited.Add(pair.Value);
			m_contacts = now;

			foreach (Collider[] pair in entered)
				SendContact(pair[0], pair[1], true);
			foreach (Collider[] pair in exited)
				SendContact(pair[0], pair[1], false);
		}

		/// <summary>OnTriggerEnter/Exit when either is a trigger, else OnCollisionEnter when either has a Rigidbody; to both objects.</summary>
		private static void SendContact(Collider a, Collider b, bool enter)
		{
			if (a.isTrigger || b.isTrigger)
			{
				string message = enter ? "OnTriggerEnter" : "OnTriggerExit";
				Player.SendMessage(a.gameObject, message, b);
				Player.SendMessage(b.gameObject, message, a);
			}
			else if (enter && (a.attachedRigidbody != null || b.attachedRigidbody != null))
			{
				Player.SendMessage(a.gameObject, "OnCollisionEnter", new Collision(b));
				Player.SendMessage(b.gameObject, "OnCollisionEnter", new Collision(a));
			}
		}
		#endregion

		#region Helpers
		/// <summary>Enabled colliders on active objects.</summary>
		private static List<Collider> LiveColliders()
		{
			List<Collider> result = new List<Collider>();
			foreach (Collider c in Object.FindObjectsOfType(typeof(Collider)))
				if (c.enabled)
					result.Add(c);
			return result;
		}

		/// <summary>Whether the boxes share some volume; boxes that only touch do not overlap (Unity reports no contact).</summary>
		private static bool Overlap(Vector3 minA, Vector3 maxA, Vector3 minB, Vector3 maxB)
		{
			return minA.x < maxB.x && maxA.x > minB.x && minA.y < maxB.y && maxA.y > minB.y && minA.z < maxB.z && maxA.z > minB.z;
		}

		private static long Key(Collider a, Collider b)
		{
			int ia = a.GetInstanceID(), ib = b.GetInstanceID();
			return ia < ib ? ((long)ia << 32) | (uint)ib : ((long)ib << 32) | (uint)ia;
		}
		#endregion
	}
}
