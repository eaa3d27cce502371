// Stand-in for Unity 4's UnityEngine.Renderer (Unity cannot run here): what an object is drawn with, as state.
namespace UnityEngine
{
	/// <summary>
	/// Draws an object (as state only): enabled, its materials (one placeholder Material unless set), and whether
	/// the main camera sees it.
	/// </summary>
	public class Renderer : Component
	{
		private bool b_enabled = true;
		private Material[] m_materials;

		/// <summary>A disabled renderer is not drawn.</summary>
		public bool enabled { get { return b_enabled; } set { b_enabled = value; } }

		/// <summary>The first material.</summary>
		public Material material
		{
			get { return materials[0]; }
			set { Ensure(); m_materials[0] = value; }
		}

		/// <summary>All materials, one per sub-mesh.</summary>
		public Material[] materials
		{
			get { Ensure(); return m_materials; }
			set { m_materials = value; }
		}

		/// <summary>Enabled, and the object's position lies inside the main camera's view.</summary>
		public bool isVisible
		{
			get
			{
				Camera cam = Camera.main;
				return b_enabled && cam != null && cam.Sees(transform.position);
			}
		}

		/// <summary>A copy made by Instantiate gets its own material slots (sharing the materials).</summary>
		internal override void ResetForCopy(GameObject owner)
		{
			base.ResetForCopy(owner);
			if (m_materials != null)
				m_materials = (Material[])m_materials.Clone();
		}

		private void Ensure()
		{
			if (m_materials == null || m_materials.Length == 0)
				m_materials = new Material[] { new Material() };
		}
	}
}
