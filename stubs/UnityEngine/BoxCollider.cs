// Stand-in for Unity 4's UnityEngine.BoxCollider (Unity cannot run here): a box collider.
namespace UnityEngine
{
	/// <summary>A box: centre and size in the object's own space (default a unit cube).</summary>
	public class BoxCollider : Collider
	{
		private Vector3 m_center = Vector3.zero;
		private Vector3 m_size = Vector3.one;

		public Vector3 center { get { return m_center; } set { m_center = value; } }
		public Vector3 size { get { return m_size; } set { m_size = value; } }

		internal override void GetLocalBox(out Vector3 center, out Vector3 size)
		{
			center = m_center;
			size = m_size;
		}
	}
}
