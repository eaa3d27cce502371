using System;
using System.IO;

/// <summary>
/// Starts the player (options: the screen size and the PlayerPrefs file) and runs the commands read
/// from standard input until quit or the end of input, which quits as closing the player does.
/// </summary>
static class Program
{
	public static int Main(string[] args)
	{
		string prefsFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-playerprefs");
		int width = 1024;
		int height = 768;
		for (int i = 0; i < args.Length; i += 2)
		{
			string value = i + 1 < args.Length ? args[i + 1] : null;
			string[] size = value == null ? new string[0] : value.Split('x');
			bool known = value != null && (args[i] == "--prefs"
				|| (args[i] == "--size" && size.Length == 2 && int.TryParse(size[0], out width) && int.TryParse(size[1], out height)));
			if (!known)
			{
				Console.Error.WriteLine("usage: host [--size WIDTHxHEIGHT] [--prefs FILE]   (defaults: 1024x768, " + prefsFile + ")");
				return 2;
			}
			if (args[i] == "--prefs")
			{
				prefsFile = value;
			}
		}
		Host.Start(prefsFile, width, height);
		string line;
		while ((line = Console.ReadLine()) != null && Host.Execute(line))
		{
		}
		Host.Execute("quit");
		return 0;
	}
}
