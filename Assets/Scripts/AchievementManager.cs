/*
 * Keeps achievement records in the player profile as slash-separated strings, and mirrors unlocks
 * and clears to the third-party store when one is connected. ReportAchievement and GetAchievement
 * read a record through ReadAchievementFromString, which checks it with
 * isValidSerializedAchievement, and write it back through SerializeAchievementToString, so every
 * side must keep the same six-field order. ClearAchievement blanks the profile entry, and
 * ResetAllAchievements finds IDs in the level text files and clears each one. Every method goes
 * through GameManager.instance, so that instance must exist before any call.
 */
using UnityEngine;

public static class AchievementManager {

    /// <summary>
    /// progress defaults to 100, so a call with only an ID counts as a full unlock; the store
    /// unlock happens only at 100 or more, while the profile also keeps partial progress.
    /// </summary>
    public static void ReportAchievement(string ID, float progress = 100) {
        if (progress >= 100 && GameManager.instance.Is3rdPartyStoreConnected()) {
            GameManager.instance.GetComponent<Steamworks>().UnlockAchievement( ID );
        }
        string achievementdataFromProfile = GameManager.instance.getProfileDataString(ID);
        // An invalid record reads back as an empty achievement with progress 0; it is saved below
        // under the reported ID.
        WMAchievement ach = ReadAchievementFromString(achievementdataFromProfile);
        ach.ID = ID;
        //if progress is less than what is in the player's profile, do nothing
        if (ach.progress < progress) {
            ach.progress = progress;
        }
        // earned is only ever set to true here, and it is read back from the profile, so a record
        // that once reached 100 stays earned.
        if (ach.progress >= 100) {
            ach.earned = true;
        }
        
        GameManager.instance.recordProfileData(ID, SerializeAchievementToString(ach));
    }

    public static void ClearAchievement(string ID) {
        if (GameManager.instance.Is3rdPartyStoreConnected()) {
            GameManager.instance.GetComponent<Steamworks>().ClearAchievement( ID );
        }
        // An empty string fails isValidSerializedAchievement, so later reads treat this ID as
        // having no record, and WMAchievement.SetValuesFromLevelFile writes a fresh one.
        GameManager.instance.recordProfileData(ID, string.Empty);
    }

    public static WMAchievement GetAchievement(string ID) {
        WMAchievement achieve = new WMAchievement(string.Empty, string.Empty, 0, 0, false);
        if (GameManager.instance.Is3rdPartyStoreConnected()) {
            // With a store connected, the store's data wins and overwrites the profile copy, keyed
            // by the ID the store returned.
            achieve = GameManager.instance.GetComponent<Steamworks>().GetAchievementData( ID );
            GameManager.instance.recordProfileData(achieve.ID, SerializeAchievementToString(achieve));
        }
        else {
            string achievementFromProfile = GameManager.instance.getProfileDataString(ID);
            // Entries of zero or one character, such as one left by ClearAchievement, are skipped,
            // so they return the empty default without the error log in ReadAchievementFromString.
            if (achievementFromProfile.Length > 1) {
                achieve = ReadAchievementFromString(achievementFromProfile);
            }
        }
        return achieve;
    }

    public static string SerializeAchievementToString(WMAchievement achievement) {
        // For example, ID ACH_A, name Win, description Beat it, 10 points, progress 50 and not
        // earned becomes ACH_A/Win/Beat it/10/50/False; bool.ToString gives True or False, which
        // the reader lower-cases before comparing.
        return achievement.ID + "" +
            "/" + achievement.name +
            "/" + achievement.description +
            "/" + achievement.pointvalue.ToString() +
            "/" + achievement.progress.ToString() +
            "/" + achievement.earned.ToString()
            ;
    }

    public static WMAchievement ReadAchievementFromString(string serializedAchievement)
	{
        string[] rawAchievementParam = serializedAchievement.Split('/');
        WMAchievement ach = new WMAchievement(string.Empty, string.Empty, 0, 0, false);
        // This achievement's serialization is corrupt -- return empty object
        if ( !isValidSerializedAchievement( serializedAchievement ) )
        {
            Debug.LogError( "tried to read corrupt achievement " + serializedAchievement );
            return ach;
        }
        ach.ID = rawAchievementParam[0];
        ach.name = rawAchievementParam[1];
        ach.description = rawAchievementParam[2];
        // The validity check only counts fields, and these parse calls throw FormatException on
        // text that is not a number.
        ach.pointvalue = int.Parse( rawAchievementParam[3] );
        ach.progress = float.Parse( rawAchievementParam[4] );
        ach.earned = ( rawAchievementParam[5].ToLower() == "true" );
        return ach;
    }

    public static bool isValidSerializedAchievement(string achievementstring) {
        string[] achievementParams = achievementstring.Split('/'); 
        // Has an ID and the expected amount of member variables.
        return ( achievementParams[0].Length > 1 && achievementParams.Length == 6 ); 
    }

    /// <summary>
    /// Clears every achievement the levels' text files name (their _ACH_n_API_NAME_ keys).
    /// </summary>
    public static void ResetAllAchievements() {
        // Scans worlds 1 to GLOBALS.NUMBEROFWORLDS and levels 1 to 7, building names such as 2-3
        // plus the language suffix plus .txt under StreamingAssets. Missing files are skipped, and
        // each file can name up to three achievements.
        for (int world = 1; world <= GLOBALS.NUMBEROFWORLDS; world++) {
            for (int level = 1; level <= 7; level++) {
                string fullpath = Application.dataPath + "/StreamingAssets/" + world + "-" + level + GameManager.instance.language + ".txt";
                if (!System.IO.File.Exists(fullpath)) {
                    continue;
                }
                System.Collections.Hashtable leveltext = TextManager.ReadFile(fullpath);
                for (int n = 1; n <= 3; n++) {
                    string ID = leveltext["_ACH_" + n + "_API_NAME_"] as string;
                    if (ID != null) {
                        ClearAchievement(ID);
                    }
                }
            }
        }
    }
}
