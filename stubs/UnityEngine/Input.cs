// Stand-in for Unity 4's UnityEngine.Input (Unity cannot run here): the mouse, as the host sets it.
namespace UnityEngine
{
	/// <summary>Mouse position and buttons. The host sets them; each frame gets its down/up edges.</summary>
	public static class Input
	{
		#region Fields
		private static Vector3 m_mousePosition;
		private static readonly bool[] m_pressed = new bool[3];
		private static readonly bool[] m_held = new bool[3];
		private static readonly bool[] m_down = new bool[3];
		private static readonly bool[] m_up = new bool[3];
		private static Vector3 m_downPosition;
		#endregion

		#region Unity API
		/// <summary>The mouse in screen pixels, origin bottom-left.</summary>
		public static Vector3 mousePosition { get { return m_mousePosition; } }

		/// <summary>True while the button is held.</summary>
		public static bool GetMouseButton(int button) { return Valid(button) && m_held[button]; }

		/// <summary>True in the frame the button went down.</summary>
		public static bool GetMouseButtonDown(int button) { return Valid(button) && m_down[button]; }

		/// <summary>True in the frame the button went up.</summary>
		public static bool GetMouseButtonUp(int button) { return Valid(button) && m_up[button]; }
		#endregion

		#region Stand-in API (host)
		/// <summary>Moves the mouse (screen pixels, origin bottom-left).</summary>
		public static void SetMousePosition(Vector3 screenPos) { m_mousePosition = screenPos; }

		/// <summary>Presses or releases a button; the next frame sees the edge.</summary>
		public static void SetMouseButton(int button, bool pressed)
		{
			if (Valid(button))
				m_pressed[button] = pressed;
		}

		/// <summary>Where button 0 last went down (GUI buttons want both ends of a click inside them).</summary>
		internal static Vector3 downPosition { get { return m_downPosition; } }

		/// <summary>Called by Player.Step first: computes this frame's down and up edges.</summary>
		internal static void NewFrame()
		{
			for (int i = 0; i < m_pressed.Length; i++)
			{
				m_down[i] = m_pressed[i] && !m_held[i];
				m_up[i] = !m_pressed[i] && m_held[i];
				m_held[i] = m_pressed[i];
			}
			if (m_down[0])
				m_downPosition = m_mousePosition;
		}

		/// <summary>Called by Player.Reset: no button held, mouse at the origin.</summary>
		internal static void Reset()
		{
			for (int i = 0; i < m_pressed.Length; i++)
				m_pressed[i] = m_held[i] = m_down[i] = m_up[i] = false;
			m_mousePosition = Vector3.zero;
			m_downPosition = Vector3.zero;
		}
		#endregion

		private static bool Valid(int button) { return button >= 0 && button < m_pressed.Length; }
	}
}
