/*
 * Drives the Scaleform victory screen: the constructor builds the level name and takes focus, the
 * movie's registration callback fills in the achievement rows and level name, and the button
 * handlers hand next level, main menu, replay and click sound to GameManager.
 */
using Scaleform;
using Scaleform.GFx;
using UnityEngine;

public class VictoryScreen : Movie
{
  protected Value movieId;
  private Value levelNameField;
  private string level;
	
 	WMAchievement[] achievements;
	
  public VictoryScreen(SFManager sfmgr, SFMovieCreationParams cp) : base(sfmgr, cp)
  {
    // Level name is "world-level", e.g. currentLevel {2, 4} gives "2-4".
    this.level = "" + GameManager.instance.currentLevel[0].ToString() + "-" + GameManager.instance.currentLevel[1].ToString();
	
	this.achievements = GameManager.instance.level.achievements;
		
    this.SFMgr = sfmgr;
    this.SetFocus(true);
  }

  public void SFin_OnRegisterSWFCallback(Value movieRef)
  {
    this.movieId = movieRef;
    // Labels can only be set once movieId is known, so filling them waits for this callback.
    this.SetLabels();
  }

  private void SetLabels()
  {
	// Achievements are read again here, so the rows show their state at registration time.
	achievements = GameManager.instance.level.achievements;
    for(int i = 0; i < achievements.Length; i++)
	{
		// Movie slots are one-based: achievement 0 goes to slot 1.
		movieId.Invoke("setAchievementText", new object[] {(i+1), achievements[i].name});
		movieId.Invoke("setSubtitleText", new object[] {(i+1), achievements[i].description});
		movieId.Invoke("setAchievementEarned", new object[] {(i+1), achievements[i].earned});
	}
    this.movieId.GetMember("labelLevelName").SetText(this.level);
  }
  
  public void SFin_NextLevel()
  {
    GameManager.instance.LoadNextLevel();
  }
  
  public void SFin_MainMenu()
  {
    GameManager.instance.OpenMenu();
  }
  
  public void SFin_Replay()
  {
    GameManager.instance.ResetLevel();
  }
  
  public void SFin_ButtonClick()
  {
    GameManager.instance.MakeClickSound();
  }
}
