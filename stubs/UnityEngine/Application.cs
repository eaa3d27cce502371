// Stand-in for Unity 4's UnityEngine.Application (Unity cannot run here): level loading through the host's scene builders, dataPath, Quit.
namespace UnityEngine
{
	/// <summary>The running player: levels, data folder, quitting.</summary>
	public static class Application
	{
		/// <summary>Folder holding StreamingAssets; set by the host (the setter is the stand-in's).</summary>
		public static string dataPath { get; set; } = System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), "Assets");

		public static string loadedLevelName { get; internal set; } = "";

		/// <summary>Switches to the level at the end of this frame.</summary>
		public static void LoadLevel(string name) { Player.RequestLoad(name, null); }

		/// <summary>As LoadLevel; the operation is done once the switch has happened.</summary>
		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			Player.RequestLoad(name, op);
			return op;
		}

		/// <summary>Sends OnApplicationQuit to all scripts, saves PlayerPrefs, and tells the host to stop.</summary>
		public static void Quit() { Player.Quit(); }
	}
}
