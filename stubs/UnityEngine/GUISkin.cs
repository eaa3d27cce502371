// Stand-in for Unity 4's UnityEngine.GUISkin (Unity cannot run here): a set of GUI styles.
namespace UnityEngine
{
	/// <summary>The styles GUI elements use: the button style and the game's own custom styles.</summary>
	public class GUISkin : Object
	{
		private GUIStyle m_button = new GUIStyle();
		private GUIStyle[] m_customStyles = new GUIStyle[0];

		public GUIStyle button { get { return m_button; } set { m_button = value; } }
		public GUIStyle[] customStyles { get { return m_customStyles; } set { m_customStyles = value; } }
	}
}
