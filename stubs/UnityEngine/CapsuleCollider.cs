// Stand-in for Unity 4's UnityEngine.CapsuleCollider (Unity cannot run here): an upright capsule collider.
namespace UnityEngine
{
	/// <summary>A capsule along the object's Y axis: centre, radius and height (default radius 0.5, height 1).</summary>
	public class CapsuleCollider : Collider
	{
		private Vector3 m_center = Vector3.zero;
		private float m_radius = 0.5f;
		private float m_height = 1f;

		public Vector3 center { get { return m_center; } set { m_center = value; } }
		public float radius { get { return m_radius; } set { m_radius = value; } }
		public float height { get { return m_height; } set { m_height = value; } }

		/// <summary>The box round the capsule: 2r wide and deep, the height (at least 2r) tall.</summary>
		internal override void GetLocalBox(out Vector3 center, out Vector3 size)
		{
			float diameter = m_radius * 2f;
			center = m_center;
			size = new Vector3(diameter, Mathf.Max(m_height, diameter), diameter);
		}
	}
}
