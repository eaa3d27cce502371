// Stand-in for Unity 4's UnityEngine.Collision (Unity cannot run here): the argument of OnCollisionEnter.
namespace UnityEngine
{
	/// <summary>A collision as seen by one of the two objects: the other collider and its object.</summary>
	public class Collision
	{
		private readonly Collider m_collider;

		internal Collision(Collider other) { m_collider = other; }

		/// <summary>The collider that was hit.</summary>
		public Collider collider { get { return m_collider; } }

		/// <summary>The object that was hit.</summary>
		public GameObject gameObject { get { return m_collider.gameObject; } }
	}
}
