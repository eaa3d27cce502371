using System;
using Scaleform;
using Scaleform.GFx;
using UnityEngine;

/// <summary>
/// Pause overlay with level info, achievements and options; its methods prefixed SFIn_ are called
/// from the Flash movie.
/// </summary>
public class PauseMenu : Movie
{
	protected Value movieId;
	private Value levelNameField;
  	private string level;
	
	WMAchievement[] achievements;
	
	OptionsScreen options;
	
	public PauseMenu(SFManager sfmgr, SFMovieCreationParams cp) : base(sfmgr, cp)
  	{
    	this.level = GameManager.instance.currentLevel[0] + "-" + GameManager.instance.currentLevel[1];
		this.achievements = GameManager.instance.level.achievements;
		
		this.SFMgr = sfmgr;
   		this.SetFocus(true);
  	}
	
	public void SFIn_ButtonClicked()
	{
		GameManager.instance.MakeClickSound();
	}
	
	// Called when the scaleform pause menu is started
	public void SFIn_OnRegisterSWFCallback(Value movieRef)
  	{
    	this.movieId = movieRef;
    	this.SetLabels();
		options = new OptionsScreen(movieId);
  	}
	
	public void SFIn_GoToMainMenu()
	{
		// Unpauses first, as SFIn_Reset does, so the sound channels are not left paused.
		SFIn_Unpause();
		GameManager.instance.OpenMenu();
	}
	
	// Called when a button is clicked in the scaleformpause menu
	public void SFIn_SetState(int frame)
	{
		// Clicks before the movie has registered are ignored.
		if(movieId != null)
		{
			switch(frame)
			{
				// Frame 1 is the info page and frame 3 the options page; other frames need no
				// setup.
				case 1: SetLabels(); break; /* info */
				case 3: options.SetOptions(); break; /* options */
			}
		}
	}
	
	public void Pause()
	{
		SetLabels();
		// Needs the movie to have registered; before that movieId is null.
		movieId.SetMember("visible", new Value(true, movieId.GetMovieId()));
		this.SetFocus(true);
	}
	
	// Called by the scaleform pause menu's continue button
	public void SFIn_Unpause()
	{
		movieId.SetMember("visible", new Value(false, movieId.GetMovieId()));
		this.SetFocus(false);
		
		GameEventManager.TriggerGameUnpause();
	}
	
	// Called by the scaleform pause menu's reset button
	public void SFIn_Reset()
	{
		// Unpauses first so the level reloads with the overlay hidden.
		SFIn_Unpause();
		GameManager.instance.ResetLevel();
	}
	
	// Sets all the labels in the scaleform pause menu
  	private void SetLabels()
  	{
		// Read again each time because achievements may have been earned since the menu was built.
		achievements = GameManager.instance.level.achievements;
		for(int i = 0; i < achievements.Length; i++)
		{
			// The movie numbers its achievement slots from 1.
			movieId.Invoke("setAchievementText", new object[] {(i+1), achievements[i].name});
			movieId.Invoke("setSubtitleText", new object[] {(i+1), achievements[i].description});
			movieId.Invoke("setAchievementEarned", new object[] {(i+1), achievements[i].earned});
		}
		
		this.movieId.GetMember("labelLevelName").SetText(level);
    	
		movieId.Invoke("setSkulls", new object[] {GameManager.instance.level.earnedSkulls});
	
	}
	
	public void SFIn_SetResolution(string resolution)
	{
		Resolution newRes = new Resolution();
		// Expects the "W X H" form built in OptionsScreen; any other text makes int.Parse throw.
		string[] parts = resolution.Split('X');
    	newRes.width = int.Parse(parts[0].Trim());
    	newRes.height = int.Parse(parts[1].Trim());
		
		GameManager.instance._screenresolution = newRes;
	}
	
	public void SFIn_SetSfxVolume(double volume)
	{
		GameManager.instance.SOUND_VOLUME = (float) volume;
	}
	
	public void SFIn_SetMusicVolume(double volume)
	{
		GameManager.instance.MUSIC_VOLUME = (float) volume;
	}
	
	public void SFIn_SetFullscreen(bool isFullscreen)
	{
		GameManager.instance._fullScreen = isFullscreen;
	}
	
	public void SFIn_LockAllLevels()
	{
		WMLevelDataManager.ResetLevelProgress();
	}
	
	public void SFIn_UnlockAllLevels()
	{
		WMLevelDataManager.UnlockAllLevels();
	}
	
}
