// Stand-in for Loom, the main-thread dispatcher helper (its background threads are not used here). The
// scripts only clear it and never queue work, so there is never anything to clear.

/// <summary>
/// Main-thread dispatcher; only ClearLoom is used.
/// </summary>
public class Loom
{
	/// <summary>
	/// Drops the actions queued for the main thread. Nothing is ever queued (no script calls
	/// Loom's queueing), so this has nothing to drop.
	/// </summary>
	public static void ClearLoom()
	{
	}
}
