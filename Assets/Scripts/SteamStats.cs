/*
 * When a Steam interface exists, subscribes to the stats-received and stats-stored callbacks and
 * requests the current stats. Once stats arrive for this app, the games-played stat is raised by
 * 1, the time-played stat by 0.5, and both are stored.
 */
using UnityEngine;

public class SteamStats : MonoBehaviour {

	// Use this for initialization
	void Start ()
	{
	    // Without a Steam interface, no callbacks are registered, so the stats are never read or
	    // changed.
	    if(Steamworks.SteamInterface == null)
	        return;
		
		var stats = Steamworks.SteamInterface.Stats;

		stats.UserStatsReceived += UserStatsReceived;
		stats.UserStatsStored += UserStatsStored;

		stats.RequestCurrentStats();
	}

	private void UserStatsReceived(ManagedSteam.CallbackStructures.UserStatsReceived value)
	{
		// Callbacks can arrive for other game IDs. Both values are compared as strings.
		if (value.GameID.ToString() != Steamworks.SteamInterface.AppID.ToString())
			return;
		
		if (value.Result != ManagedSteam.SteamTypes.Result.OK)
		{
			Debug.LogError("Failed to download stats.");
			return;
		}

		var stats = Steamworks.SteamInterface.Stats;

		int gamesPlayed;
		if (!stats.GetStat("STAT_GAMES_PLAYED", out gamesPlayed))
			Debug.LogWarning("Failed to read TestStatInt");

		float timePlayed;
		if (!stats.GetStat("STAT_TIME_PLAYED", out timePlayed))
			Debug.LogWarning("Failed to read TestStatFloat");

		// The stats are changed even when a read failed, using whatever value the out parameter
		// holds.
		gamesPlayed++;
		timePlayed += 0.5f;

		if (!stats.SetStat("STAT_GAMES_PLAYED", gamesPlayed))
			Debug.LogWarning("Failed to write TestStatInt");

		if (!stats.SetStat("STAT_TIME_PLAYED", timePlayed))
			Debug.LogWarning("Failed to write TestStatFloat");

		// This triggers the UserStatsStored callback, which only filters by app ID.
		stats.StoreStats();
	}

	private void UserStatsStored(ManagedSteam.CallbackStructures.UserStatsStored value)
	{
        if (value.GameID.ToString() != Steamworks.SteamInterface.AppID.ToString())
			return;
	}
}
