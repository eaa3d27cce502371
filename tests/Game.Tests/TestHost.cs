using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the job tests: each test starts the host afresh (LogoScene) with its own temporary PlayerPrefs file.
/// </summary>
public abstract class TestHost : IDisposable
{
	protected readonly string PrefsFile = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N") + ".prefs");
	/// <summary>The data files this test wrote, with what they held before (null: none).</summary>
	private readonly Dictionary<string, string> m_texts = new Dictionary<string, string>();

	protected TestHost()
	{
		Start();
	}

	/// <summary>
	/// Starts the host again on this test's PlayerPrefs file (a new launch of the game).
	/// </summary>
	protected void Start(int width = 1024, int height = 768)
	{
		Host.Start(PrefsFile, width, height);
	}

	/// <summary>
	/// Runs the host commands in order; false once the game has quit.
	/// </summary>
	protected bool Run(params string[] commands)
	{
		bool running = true;
		foreach (string command in commands)
		{
			running = Host.Execute(command);
		}
		return running;
	}

	/// <summary>
	/// Runs the commands and returns what the game and the stand-ins printed meanwhile.
	/// </summary>
	protected string Printed(params string[] commands)
	{
		TextWriter console = Console.Out;
		StringWriter printed = new StringWriter();
		Console.SetOut(printed);
		try
		{
			Run(commands);
		}
		finally
		{
			Console.SetOut(console);
		}
		return printed.ToString();
	}

	/// <summary>
	/// Text content the game does not ship (captions, house boxes, talkie lines): writes the StreamingAssets file
	/// for this test; the end of the test puts back what was there.
	/// </summary>
	protected void UseText(string file, string text)
	{
		string path = Path.Combine(Application.dataPath, "StreamingAssets", file);
		if (!m_texts.ContainsKey(path))
		{
			m_texts[path] = File.Exists(path) ? File.ReadAllText(path) : null;
		}
		File.WriteAllText(path, text);
	}

	protected static LevelBehaviour Level
	{
		get { return GameManager.instance.level; }
	}

	protected static T Find<T>(string name) where T : Component
	{
		return GameObject.Find(name).GetComponent<T>();
	}

	public void Dispose()
	{
		File.Delete(PrefsFile);
		if (Directory.Exists(PrefsFile + ".steam"))
		{
			Directory.Delete(PrefsFile + ".steam", true);
		}
		foreach (KeyValuePair<string, string> text in m_texts)
		{
			if (text.Value == null)
			{
				File.Delete(text.Key);
			}
			else
			{
				File.WriteAllText(text.Key, text.Value);
			}
		}
	}
}
