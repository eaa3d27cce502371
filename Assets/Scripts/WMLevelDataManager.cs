using UnityEngine;

/// <summary>
/// Helps manage saving the unlocked levels in the save file.
/// </summary>
public static class WMLevelDataManager
{
    /// <summary>
    /// Unlocks all levels in the game, helpful for debugging purposes.
    /// </summary>
    public static void UnlockAllLevels()
    {
        // iterate from World 1 to World 5
        for (int i = 1; i <= GLOBALS.NUMBEROFWORLDS; i++)
        {
            // iterate from Level 1 to Level 5 for Worlds 1 - 4, and Level 1 to 7 for World 5
            int numLevels = (i == 5) ? GLOBALS.LEVELSINWORLD5 : GLOBALS.LEVELSPERWORLD;
            for (int j = 1; j <= numLevels; j++)
            {
                Unlock(new WMLevel(i, j));
            }
        }

        // set the furthest world to unlock and level to select to the last level on World 5
        WMLevel level = new WMLevel(5, GLOBALS.LEVELSINWORLD5);
        // The Unlock calls already raise the furthest level to 5-7. Setting it here fixes that
        // value directly as well.
        SetFurthestLevelPlayed(level);
    }

    /// <summary>
    /// Locks all levels in the game, helpful for debugging purposes.
    /// </summary>
    public static void ResetLevelProgress()
    {
        // iterate from World 1 to World 5
        for (int i = 1; i <= GLOBALS.NUMBEROFWORLDS; i++)
        {
            // iterate from Level 1 to Level 5 for Worlds 1 - 4, and Level 1 to 7 for World 5
            int numLevels = (i == 5) ? GLOBALS.LEVELSINWORLD5 : GLOBALS.LEVELSPERWORLD;
            for (int j = 1; j <= numLevels; j++)
            {
                // Each Lock call may move the furthest level. The SetFurthestLevelPlayed call below
                // overwrites whatever value is left after the loop.
                Lock(new WMLevel(i, j));
            }
        }

        // hard set the world 1, level 1 to unlocked
        WMLevel level = new WMLevel(1, 1);
        // The furthest level must be set before Unlock. Unlock only raises the furthest level, so
        // this order leaves it at exactly 1-1.
        SetFurthestLevelPlayed(level);
        Unlock(level);
    }

    private static void SetFurthestLevelPlayed(WMLevel level)
    {
        GameManager.instance.recordProfileData(SAVESETTINGS.FURTHESTLEVELPLAYEDKEY, level.ToString());
    }

    /// <summary>
    /// Lock the specified level.
    /// </summary>
    /// <param name="level">Level to lock.</param>
    public static void Lock(WMLevel level)
    {
        // clamp the level so it is valid
        level.world = Mathf.Clamp(level.world, 1, GLOBALS.NUMBEROFWORLDS);
        // The world is clamped first because the level range depends on it: world 5 allows levels
        // 1 to 7, other worlds allow 1 to 5. For example, 9-9 becomes 5-7.
        level.level = Mathf.Clamp(level.level, 1, (level.world == 5) ? GLOBALS.LEVELSINWORLD5 : GLOBALS.LEVELSPERWORLD);

        // set in save data
        GameManager.instance.recordProfileData(SAVESETTINGS.LEVELUNLOCKEDKEYPREFIX + level.ToString(), false);
        Debug.Log("locked level: " + level.ToString());

        // update furthest world level accordingly
        WMLevel furthest = FurthestLevelPlayed();
        // The furthest level is only pulled back when it is in the same world as the locked level
        // or a later one. A furthest level in an earlier world is left unchanged.
        if (furthest.world >= level.world)
        {
            if (furthest.world > level.world || furthest.level >= level.level)
            {
                // This moves the furthest level back to the level before the one being locked. For
                // example, locking 2-3 while the furthest is 3-2 makes the furthest 2-2, and locking
                // 2-1 makes it 1-5.
                furthest.world = (level.level > 1) ? level.world : (level.world - 1);
                furthest.level = (level.level > 1) ? (level.level - 1) : GLOBALS.LEVELSPERWORLD;
            }
            SetFurthestLevelPlayed(furthest);
        }
    }

    /// <summary>
    /// Unlocks the next level based upon the current level in GameManager.instance.currentLevel[0] (world),
    /// and GameManager.instance.currentLevel[1] (level).
    /// </summary>
    public static void UnlockNextLevel()
    {
        // the current level/world progress
        int currentWorld = GameManager.instance.currentLevel[0];
        int currentLevel = GameManager.instance.currentLevel[1];

        // The starting value of 1-1 is overwritten on every path that reaches Unlock.
        WMLevel level = new WMLevel(1,1);
        // if we are in last level, no level to unlock
        if ((currentWorld == 5) && (currentLevel == GLOBALS.LEVELSINWORLD5))
        {
            return;
        }
        // if we are in the last world, unlock levels within the world
        else if (currentWorld == 5)
        {
            level.world = 5;
            // This is a guard for out-of-range values above 7 in world 5.
            if (currentLevel >= GLOBALS.LEVELSINWORLD5)
                return;
            else
                level.level = currentLevel + 1;
        }
        // if we are at the last level in a world, unlock next world
        else if (currentLevel >= GLOBALS.LEVELSPERWORLD)
        {
            // This applies to the last level of worlds 1 to 4. It opens level 1 of the next world,
            // so 4-5 leads to 5-1.
            level.world = currentWorld + 1;
            level.level = 1;
        }
        // otherwise unlock the next level within the world
        else
        {
            level.world = currentWorld;
            level.level = currentLevel + 1;
        }

        // unlock this level
        Unlock(level);
    }

    /// <summary>
    /// Unlock the specified level and its world.
    /// </summary>
    /// <param name="level">Level to unlock.</param>
    public static void Unlock(WMLevel level)
    {
        // clamp the level so it is valid
        level.world = Mathf.Clamp(level.world, 1, GLOBALS.NUMBEROFWORLDS);
        level.level = Mathf.Clamp(level.level, 1, (level.world == 5) ? GLOBALS.LEVELSINWORLD5 : GLOBALS.LEVELSPERWORLD);

        // set in save data
        GameManager.instance.recordProfileData(SAVESETTINGS.LEVELUNLOCKEDKEYPREFIX + level.ToString(), true);
        // The world flag is set here. Lock never clears it, so a world stays marked unlocked after
        // its levels are locked.
        GameManager.instance.recordProfileData(SAVESETTINGS.WORLDUNLOCKEDKEYPREFIX + level.world.ToString(), true);

        // update furthest world level accordingly
        WMLevel furthest = FurthestLevelPlayed();
        // The furthest level only moves forward here. Unlocking a level behind it leaves it
        // unchanged, but it is still written back below.
        if (furthest.world < level.world)
        {
            furthest.world = level.world;
            furthest.level = level.level;
        }
        else if ((furthest.world == level.world) && (furthest.level < level.level))
        {
            furthest.level = level.level;
        }
        SetFurthestLevelPlayed(furthest);
    }

    /// <summary>
    /// Gets whether the specified level has been unlocked.
    /// </summary>
    /// <returns><c>true</c> if the level is unlocked; otherwise, <c>false</c>.</returns>
    /// <param name="level">Level to check.</param>
    public static bool isUnlocked(WMLevel level)
    {
        // There is no clamping here, unlike Lock and Unlock. An out-of-range level is looked up
        // with its own key as given.
        return GameManager.instance.getProfileDataBool(SAVESETTINGS.LEVELUNLOCKEDKEYPREFIX + level.ToString());
    }

    /// <summary>
    /// Print the unlocked status of all levels.
    /// </summary>
    public static void PrintLevelProgress()
    {
        // iterate from World 1 to World 5
        for (int i = 1; i <= GLOBALS.NUMBEROFWORLDS; i++)
        {
            // iterate from Level 1 to Level 5 for Worlds 1 - 4, and Level 1 to 7 for World 5
            int numLevels = (i == 5) ? GLOBALS.LEVELSINWORLD5 : GLOBALS.LEVELSPERWORLD;
            for (int j = 1; j <= numLevels; j++)
            {
                WMLevel level = new WMLevel(i, j);
                bool unlocked = WMLevelDataManager.isUnlocked(level);

                Debug.Log(level.ToString() + " " + unlocked);
            }
        }
    }

    /// <summary>
    /// Gets the furthest level that has been played.
    /// </summary>
    /// <returns>
    /// A WMLevel structure containing the world and level index of furthest level.
    /// This is the level that the player should start playing from next.
    /// If the furthest level data is not readable, World 1 - Level 1 is returned.
    /// </returns>
    public static WMLevel FurthestLevelPlayed()
    {
        string furthestLevelString = GameManager.instance.getProfileDataString(SAVESETTINGS.FURTHESTLEVELPLAYEDKEY);

        // An unreadable or missing saved value falls back to 1-1, so callers always get a level.
        if (WMLevel.IsReadableString(furthestLevelString))
        {
            return new WMLevel(furthestLevelString);
        }
        else
        {
            return new WMLevel(1, 1);
        }
    }
}
