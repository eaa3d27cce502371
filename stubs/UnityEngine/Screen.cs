// Stand-in for Unity 4's UnityEngine.Screen (Unity cannot run here): a screen whose size the host sets.
namespace UnityEngine
{
	/// <summary>The screen: size (host-set, default 1024x768), modes, full screen, cursor, orientation.</summary>
	public static class Screen
	{
		#region Fields
		private const int RefreshRate = 60;
		private static int m_width = 1024;
		private static int m_height = 768;
		private static int m_refreshRate = RefreshRate;
		private static bool b_fullScreen;
		private static bool b_showCursor = true;
		private static ScreenOrientation m_orientation = ScreenOrientation.LandscapeLeft;
		#endregion

		#region Unity API
		public static int width { get { return m_width; } }
		public static int height { get { return m_height; } }
		public static bool fullScreen { get { return b_fullScreen; } set { b_fullScreen = value; } }
		public static bool showCursor { get { return b_showCursor; } set { b_showCursor = value; } }
		public static ScreenOrientation orientation { get { return m_orientation; } set { m_orientation = value; } }

		/// <summary>The modes the display offers, smallest first (1024x768, the default size, first).</summary>
		public static Resolution[] resolutions
		{
			get
			{
				int[,] sizes = { { 1024, 768 }, { 1280, 720 }, { 1280, 800 }, { 1366, 768 }, { 1600, 900 }, { 1920, 1080 } };
				Resolution[] result = new Resolution[sizes.GetLength(0)];
				for (int i = 0; i < result.Length; i++)
					result[i] = Make(sizes[i, 0], sizes[i, 1], RefreshRate);
				return result;
			}
		}

		/// <summary>The mode the screen is in now.</summary>
		public static Resolution currentResolution { get { return Make(m_width, m_height, m_refreshRate); } }

		/// <summary>Switches the screen mode.</summary>
		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
		{
			m_width = width;
			m_height = height;
			b_fullScreen = fullscreen;
			m_refreshRate = preferredRefreshRate > 0 ? preferredRefreshRate : RefreshRate;
		}
		#endregion

		#region Stand-in API (host)
		/// <summary>Sets the screen size in pixels.</summary>
		public static void SetSize(int width, int height)
		{
			m_width = width;
			m_height = height;
		}
		#endregion

		private static Resolution Make(int width, int height, int refreshRate)
		{
			Resolution r = new Resolution();
			r.width = width;
			r.height = height;
			r.refreshRate = refreshRate;
			return r;
		}
	}
}
