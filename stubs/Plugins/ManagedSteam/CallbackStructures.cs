// Stand-in for ManagedSteam's callback structures and Steam result codes (no Steam here): what the
// local Steam delivers to the IStats events.

namespace ManagedSteam.SteamTypes
{
	/// <summary>Steam's result code (EResult); the local Steam always succeeds.</summary>
	public enum Result
	{
		OK = 1
	}
}

namespace ManagedSteam.CallbackStructures
{
	using ManagedSteam.SteamTypes;

	/// <summary>The user's stats arrived after IStats.RequestCurrentStats.</summary>
	public struct UserStatsReceived
	{
		public ulong GameID;
		public Result Result;
	}

	/// <summary>IStats.StoreStats finished.</summary>
	public struct UserStatsStored
	{
		public ulong GameID;
		public Result Result;
	}
}
