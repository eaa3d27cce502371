// Stand-in for Unity 4's UnityEngine.GUIStyle and GUIStyleState (Unity cannot run here): how GUI text looks.
namespace UnityEngine
{
	/// <summary>The look of a GUI element in one state.</summary>
	public class GUIStyleState
	{
		/// <summary>Text colour.</summary>
		public Color textColor = Color.black;
	}

	/// <summary>The look of a GUI element. Text is measured with a fixed-size font (7x15 pixels a character).</summary>
	public class GUIStyle
	{
		private const float CharWidth = 7f;
		private const float LineHeight = 15f;
		private GUIStyleState m_normal = new GUIStyleState();

		/// <summary>The look when nothing happens to the element.</summary>
		public GUIStyleState normal { get { return m_normal; } set { m_normal = value; } }

		/// <summary>The size the content takes: longest line by line count.</summary>
		public Vector2 CalcSize(GUIContent content)
		{
			string text = content == null || content.text == null ? string.Empty : content.text;
			string[] lines = text.Split('\n');
			int longest = 0;
			foreach (string line in lines)
				if (line.Length > longest)
					longest = line.Length;
			return new Vector2(longest * CharWidth, lines.Length * LineHeight);
		}
	}
}
