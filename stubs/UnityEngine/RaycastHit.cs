// Stand-in for Unity 4's UnityEngine.RaycastHit (Unity cannot run here): where a ray met a collider.
namespace UnityEngine
{
	/// <summary>What a Physics raycast hit: the collider, the point and the distance from the ray's origin.</summary>
	public struct RaycastHit
	{
		private Collider m_collider;
		private Vector3 m_point;
		private float m_distance;

		internal RaycastHit(Collider collider, Vector3 point, float distance)
		{
			m_collider = collider;
			m_point = point;
			m_distance = distance;
		}

		public Collider collider { get { return m_collider; } }
		public Vector3 point { get { return m_point; } }
		public float distance { get { return m_distance; } }
	}
}
