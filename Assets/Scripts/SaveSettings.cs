using UnityEngine;

/// <summary>
/// Only holds PlayerPrefs key names. Changing any string here orphans values already saved under
/// the old key.
/// </summary>
public class SAVESETTINGS
{

    /// <summary>
    /// All of these statics are used as setting and retieving settings using PlayerPrefs
    /// </summary>

    public static string TIMESAPPPLAYEDKEY = "_TIMESAPPPLAYED_";

    //video screen settings
    public static string FULLSCREENTOGGLEKEY = "_FULL_SCREEN_PREFERENCE_";
    public static string SCREENRESOLUTIONKEY = "_SCREEN_RESOLUTION_"; 

    //audio settings
    public static string MUSICVOLUMEKEY = "_MUSIC_VOLUME_";
    public static string SFXVOLUMEKEY = "_SFX_VOLUME_";

    //save slot unlocks
    public static string WORLDUNLOCKEDKEYPREFIX = "_UNLOCKED_WORLD_";
    public static string LEVELUNLOCKEDKEYPREFIX = "_UNLOCKED_LEVEL_";
    public static string FURTHESTLEVELPLAYEDKEY = "_FURTHESTLEVELUNLOCKED_";

    //achievement collections
    public static string LEVELACHIEVEMENTSEARNED = "_ALL_ACHIEVEMENTS_EARNED_LEVEL_";
}
