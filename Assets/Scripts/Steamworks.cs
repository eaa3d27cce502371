using UnityEngine;

/// <summary>
/// The game's link to Steam: starts Steam (through ManagedSteam) when it starts, runs Steam's
/// callbacks every frame and shuts Steam down on quit. Achievements go to Steam through it.
/// Added to the GameManager by GameManager.Init; SteamStats and SteamUser use SteamInterface.
/// </summary>
public class Steamworks : MonoBehaviour {

	#region Steam state
	/// <summary>
	/// The running Steam session, null while Steam is not up.
	/// </summary>
	public static ManagedSteam.ISteam SteamInterface { get; private set; }

	/// <summary>
	/// True while SteamInterface is up; GameManager.Is3rdPartyStoreConnected reads it.
	/// </summary>
	public static bool SteamInterfaceReady { get; private set; }

	/// <summary>
	/// Only the component that started Steam runs its callbacks and shuts it down.
	/// </summary>
	bool b_ownsSteam = false;
	#endregion

	#region Unity messages
	/// <summary>
	/// Steam starts in Awake so that SteamStats and SteamUser, added right after this component,
	/// find it up in their Start.
	/// </summary>
	void Awake ()
	{
		if (SteamInterface != null)
			return;

		SteamInterface = ManagedSteam.Steam.Initialize((uint)GLOBALS.STEAMWORKSAPPID);
		if (SteamInterface == null)
		{
			Debug.LogWarning("Steam is not running.");
			return;
		}
		b_ownsSteam = true;
		SteamInterfaceReady = true;
	}

	/// <summary>
	/// Tells the game that the store is connected, once the scene's listeners are awake.
	/// </summary>
	void Start ()
	{
		if (b_ownsSteam)
			GameEventManager.TriggerSteamInterfaceConnected();
	}

	void Update ()
	{
		if (b_ownsSteam && SteamInterface != null)
			SteamInterface.RunCallbacks();
	}

	void OnApplicationQuit ()
	{
		ShutdownSteam();
	}

	void OnDestroy ()
	{
		ShutdownSteam();
	}
	#endregion

	#region Achievements
	/// <summary>
	/// Marks the achievement earned on Steam and uploads it.
	/// </summary>
	public void UnlockAchievement(string id)
	{
		if (SteamInterface == null)
			return;
		SteamInterface.Stats.SetAchievement(id);
		SteamInterface.Stats.StoreStats();
	}

	/// <summary>
	/// Takes the achievement back on Steam and uploads that.
	/// </summary>
	public void ClearAchievement(string id)
	{
		if (SteamInterface == null)
			return;
		SteamInterface.Stats.ClearAchievement(id);
		SteamInterface.Stats.StoreStats();
	}

	/// <summary>
	/// The achievement as Steam has it: earned (progress 100) or not (progress 0). Name,
	/// description and points are not kept by Steam here, so they come from the profile record
	/// (empty, 0 when there is none).
	/// </summary>
	public WMAchievement GetAchievementData(string id)
	{
		WMAchievement ach = new WMAchievement(id, string.Empty, 0, 0, false);
		string record = GameManager.instance.getProfileDataString(id);
		if (AchievementManager.isValidSerializedAchievement(record))
		{
			ach = AchievementManager.ReadAchievementFromString(record);
			ach.ID = id;
		}

		bool achieved = false;
		if (SteamInterface != null)
			SteamInterface.Stats.GetAchievement(id, out achieved);
		ach.earned = achieved;
		ach.progress = achieved ? 100 : 0;
		return ach;
	}
	#endregion

	/// <summary>
	/// Ends the Steam session this component started; SteamInterface is null again afterwards.
	/// </summary>
	void ShutdownSteam ()
	{
		if (!b_ownsSteam)
			return;
		b_ownsSteam = false;
		SteamInterfaceReady = false;
		if (SteamInterface != null)
			SteamInterface.Shutdown();
		SteamInterface = null;
	}
}
