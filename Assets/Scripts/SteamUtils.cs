using UnityEngine;

/// <summary>
/// Steam utilities component, added by GameManager.Init next to Steamworks, SteamStats and
/// SteamUser. No script calls any member of it, so it is empty.
/// </summary>
public class SteamUtils : MonoBehaviour {
}
