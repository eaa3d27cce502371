// Stand-in for Unity 4's UnityEngine.Font (Unity cannot run here): a font asset with its material.
namespace UnityEngine
{
	/// <summary>A font; it carries the material text drawn in it uses.</summary>
	public class Font : Object
	{
		private Material m_material = new Material();

		public Font() { }

		public Material material { get { return m_material; } set { m_material = value; } }
	}
}
