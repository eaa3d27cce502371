using UnityEngine;

public class SteamUser : MonoBehaviour {
    /// <summary>
    /// Stays null when Steam is unavailable, because Start returns before setting it.
    /// </summary>
    public static string Path { get; private set; }

	ManagedSteam.IUser user;

	// Use this for initialization
	void Start ()
	{
	    if(Steamworks.SteamInterface == null)
	        return;

		user = Steamworks.SteamInterface.User;

        Path = user.GetUserDataFolder().Path;
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
