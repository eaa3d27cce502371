/*
 * Holds one achievement's data in the form AchievementManager serializes. SetValuesFromLevelFile
 * fills name, description and ID from the current level's _ACH_n_ text keys. When the profile has
 * no valid record, it seeds one with 10 points, zero progress and not earned, and leaves any
 * existing record untouched.
 */
using UnityEngine;
public class WMAchievement
{

    public string description;
    public string name;
    public string ID;
    public int pointvalue;
    public float progress;
    public bool earned;

    /// <summary>
    /// description is not a parameter, so it stays null until set, and string concatenation writes
    /// a null value as an empty field.
    /// </summary>
    public WMAchievement(string ID, string name, int pointvalue, float progress, bool earned)
    {
        this.ID = ID;        
        this.name = name;        
        this.pointvalue = pointvalue;        
        this.progress = progress;        
        this.earned = earned;
    }

    public void SetValuesFromLevelFile(int achievementNum)
    {
        name = GameManager.instance.level.GetLevelText("_ACH_" + achievementNum.ToString() + "_TITLE_");        
        description = GameManager.instance.level.GetLevelText("_ACH_" + achievementNum.ToString() + "_DESC_");        
        ID = GameManager.instance.level.GetLevelText("_ACH_" + achievementNum.ToString() + "_API_NAME_");

        // if this achievement has no valid record yet, record it in the profile
        string achievementFromProfile = GameManager.instance.getProfileDataString(ID);
        // pointvalue, progress and earned are only set on this branch; with a valid record already
        // present, they keep the values this object already had.
        if ( !AchievementManager.isValidSerializedAchievement( achievementFromProfile ) )
        {
            Debug.Log(ID + " doesnt have a valid ID in playerdata, writing it");
            pointvalue = 10;
            progress = 0;
            earned = false;
            GameManager.instance.recordProfileData(ID, AchievementManager.SerializeAchievementToString(this));
        }
    }
}
