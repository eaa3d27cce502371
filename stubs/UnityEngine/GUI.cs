// Stand-in for Unity 4's UnityEngine.GUI (Unity cannot run here): immediate-mode GUI that answers the host's clicks.
namespace UnityEngine
{
	/// <summary>
	/// Immediate-mode GUI, called from OnGUI. Nothing is rendered; Button and SelectionGrid answer a click of mouse
	/// button 0 that went down and up inside them, in the frame it went up. GUI rects run top-down (y = 0 at the top).
	/// </summary>
	public static class GUI
	{
		#region Fields
		private static Color m_color = Color.white;
		private static GUISkin m_defaultSkin;
		private static GUISkin m_skin;
		#endregion

		#region State
		/// <summary>Tint for everything drawn after it.</summary>
		public static Color color { get { return m_color; } set { m_color = value; } }

		/// <summary>The skin in use (a default skin when none is set).</summary>
		public static GUISkin skin
		{
			get
			{
				if (m_skin != null)
					return m_skin;
				if (m_defaultSkin == null)
					m_defaultSkin = new GUISkin();
				return m_defaultSkin;
			}
			set { m_skin = value; }
		}
		#endregion

		#region Drawing (no pixels)
		public static void Box(Rect position, string text) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static void DrawTexture(Rect position, Texture image) { }
		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) { }
		#endregion

		#region Controls
		/// <summary>True when a click ends inside the button in this frame.</summary>
		public static bool Button(Rect position, string text) { return Clicked(position); }

		/// <summary>True when a click ends inside the button in this frame.</summary>
		public static bool Button(Rect position, string text, GUIStyle style) { return Clicked(position); }

		/// <summary>A grid of buttons, xCount a row; returns the clicked one's index, else the selected one.</summary>
		public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount)
		{
			if (texts == null || texts.Length == 0 || xCount <= 0)
				return selected;
			int rows = (texts.Length + xCount - 1) / xCount;
			float cellWidth = position.width / xCount;
			float cellHeight = position.height / rows;
			for (int i = 0; i < texts.Length; i++)
			{
				Rect cell = new Rect(position.x + (i % xCount) * cellWidth, position.y + (i / xCount) * cellHeight, cellWidth, cellHeight);
				if (Clicked(cell))
					return i;
			}
			return selected;
		}
		#endregion

		/// <summary>Button 0 went up in this frame, and both ends of the click lie inside the rect.</summary>
		private static bool Clicked(Rect rect)
		{
			return Input.GetMouseButtonUp(0) && Inside(rect, Input.mousePosition) && Inside(rect, Input.downPosition);
		}

		/// <summary>Whether a screen point (origin bottom-left) lies inside a GUI rect (origin top-left).</summary>
		private static bool Inside(Rect rect, Vector3 screenPoint)
		{
			float x = screenPoint.x;
			float y = Screen.height - screenPoint.y;
			return x >= rect.x && x < rect.x + rect.width && y >= rect.y && y < rect.y + rect.height;
		}
	}
}
