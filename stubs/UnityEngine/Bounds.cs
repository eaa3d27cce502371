// Stand-in for Unity 4's UnityEngine.Bounds (Unity cannot run here): an axis-aligned box used for collider bounds.
using System;

namespace UnityEngine
{
	/// <summary>An axis-aligned bounding box, as Unity defines it.</summary>
	public struct Bounds
	{
		/// <summary>
		/// This stub keeps only a centre and extents with the members shown, whereas Unity's Bounds
		/// also offers Encapsulate and Expand for growing the box.
		/// </summary>
		Vector3 m_center;
		Vector3 m_extents;

		public Bounds(Vector3 center, Vector3 size) { m_center = center; m_extents = size * 0.5f; }

		public Vector3 center { get { return m_center; } set { m_center = value; } }
		public Vector3 size { get { return m_extents * 2f; } set { m_extents = value * 0.5f; } }
		public Vector3 extents { get { return m_extents; } set { m_extents = value; } }
		public Vector3 min { get { return m_center - m_extents; } }
		public Vector3 max { get { return m_center + m_extents; } }

		public bool Contains(Vector3 point)
		{
			Vector3 a = min, b = max;
			return point.x >= a.x && point.x <= b.x && point.y >= a.y && point.y <= b.y && point.z >= a.z && point.z <= b.z;
		}

		public bool Intersects(Bounds other)
		{
			Vector3 a = min, b = max, c = other.min, d = other.max;
			return a.x <= d.x && b.x >= c.x && a.y <= d.y && b.y >= c.y && a.z <= d.z && b.z >= c.z;
		}

		/// <summary>Slab test; distance is where the ray enters (0 when it starts inside).</summary>
		public bool IntersectRay(Ray ray, out float distance)
		{
			float tmin = 0f, tmax = float.MaxValue;
			Vector3 o = ray.origin, dir = ray.direction, lo = min, hi = max;
			for (int i = 0; i < 3; i++)
			{
				float oi = i == 0 ? o.x : i == 1 ? o.y : o.z;
				float di = i == 0 ? dir.x : i == 1 ? dir.y : dir.z;
				float li = i == 0 ? lo.x : i == 1 ? lo.y : lo.z;
				float hi2 = i == 0 ? hi.x : i == 1 ? hi.y : hi.z;
				if (Math.Abs(di) < 1E-09f)
				{
					if (oi < li || oi > hi2) { distance = 0f; return false; }
					continue;
				}
				float t1 = (li - oi) / di, t2 = (hi2 - oi) / di;
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
				tmin = Math.Max(tmin, t1);
				tmax = Math.Min(tmax, t2);
				if (tmin > tmax) { distance = 0f; return false; }
			}
			distance = tmin;
			return true;
		}

		public override string ToString() { return "Center: " + m_center + ", Extents: " + m_extents; }
	}
}
