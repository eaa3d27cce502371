// Stand-in for Unity 4's UnityEngine.Plane (Unity cannot run here): a plane by normal and point, with Raycast.
namespace UnityEngine
{
	/// <summary>A plane, as Unity defines it.</summary>
	public struct Plane
	{
		Vector3 m_normal;
		float m_distance;

		public Plane(Vector3 inNormal, Vector3 inPoint)
		{
			m_normal = inNormal.normalized;
			m_distance = -Vector3.Dot(m_normal, inPoint);
		}

		public Vector3 normal { get { return m_normal; } }
		public float distance { get { return m_distance; } }

		/// <summary>Distance along the ray to the plane; false when parallel or behind (enter then is negative or 0).</summary>
		public bool Raycast(Ray ray, out float enter)
		{
			float a = Vector3.Dot(ray.direction, m_normal);
			float num = -Vector3.Dot(ray.origin, m_normal) - m_distance;
			if (Mathf.Abs(a) < 1E-06f)
			{
				enter = 0f;
				return false;
			}
			enter = num / a;
			return enter > 0f;
		}
	}
}
