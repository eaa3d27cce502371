using System;
using System.IO;
using Xunit;

// The engine stand-in is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the job tests: each test starts the host afresh (LogoScene) with its own temporary PlayerPrefs file.
/// </summary>
public abstract class TestHost : IDisposable
{
	protected readonly string PrefsFile = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N") + ".prefs");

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

	public void Dispose()
	{
		File.Delete(PrefsFile);
	}
}
