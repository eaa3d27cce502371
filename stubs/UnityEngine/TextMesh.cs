// Stand-in for Unity 4's UnityEngine.TextMesh (Unity cannot run here): 3D text, as state.
namespace UnityEngine
{
	/// <summary>Text drawn in the world by the object's MeshRenderer (added with it, as in Unity).</summary>
	[RequireComponent(typeof(MeshRenderer))]
	public class TextMesh : Component
	{
		private Font m_font;
		private int m_fontSize;
		private string m_text = string.Empty;

		public Font font { get { return m_font; } set { m_font = value; } }
		public int fontSize { get { return m_fontSize; } set { m_fontSize = value; } }
		public string text { get { return m_text; } set { m_text = value; } }
	}
}
