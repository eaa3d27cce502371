/*
 * Runs the Scaleform main-menu movie and links it to the camera behaviour that owns it. Once
 * ActionScript registers the movie, it pushes the furthest-played level to the movie and may jump
 * to the last world's level select. It then starts the menu at alpha 0. The SFIn_ methods are
 * called from ActionScript and pass screen changes on to the parent camera, or write settings and
 * progress to the game's managers. The Alpha setter and FadeInMenu work as a pair: a fade-out that
 * reaches alpha 0.1 or less flips the menu back to fading in, which makes the movie switch screens
 * and turns clicks back on.
 */
using Scaleform;
using Scaleform.GFx;
using UnityEngine;

public class WaywardMainMenu : Movie
{
    /// <summary>
    /// Null until SFIn_OnRegisterSWFCallback runs, so every method that touches the movie needs
    /// that callback to have happened first.
    /// </summary>
    protected Value movieId;
    WaywardMainMenuCameraBehaviour parent;
	/// <summary>
	/// Raw value of the last screen requested through SFIn_SetState; it lets the next call see
	/// which screen came before.
	/// </summary>
	int frameToSet = 0;

	/// <summary>
	/// Each member's name is a frame label in the movie, and its value is the number that
	/// ActionScript sends to SFIn_SetState.
	/// </summary>
	public enum MenuScreen
	{
		mainMenu = 1,
		worldSelect = 2,
		levelSelect1 = 3,
		levelSelect2 = 4,
		levelSelect3 = 5,
		levelSelect4 = 6,
		levelSelect5 = 7,
		confirmation = 8,
		options = 9
	}

    /// <summary>
    /// Stays null until registration; the camera's FixedUpdate skips fading while it is null.
    /// </summary>
    public SFDisplayInfo displayInfo = null;

    public bool b_fadeInMenu = true;
    /// <summary>
    /// Alpha units per second; the camera adds or subtracts this times the fixed timestep.
    /// </summary>
    public float alphaSpeed = 750f;
    
    OptionsScreen options;

	public WaywardMainMenu(SFManager sfmgr, SFMovieCreationParams cp, WaywardMainMenuCameraBehaviour parent)
		: base(sfmgr, cp)
	{
		SFMgr = sfmgr;
		this.SetFocus(true);
		this.parent = parent;
	}
	
	/// <summary>
	/// Alpha runs from 0 to 255. Setting it to 0.1 or less also sets FadeInMenu to true before the
	/// value is written, so a finished fade-out starts the fade-in on its own.
	/// </summary>
	public double Alpha
	{
		get
		{
			return displayInfo.Alpha;
		}
		set
		{
			if (value <= 0.1f)
			{
				FadeInMenu = true;
			}
			displayInfo.Alpha = Mathf.Clamp((float)value, 0f, 255f);
			movieId.SetDisplayInfo(displayInfo);
		}
	}

    public bool FadeInMenu
    {
        get
        {
            return b_fadeInMenu;
        }
        // Turning the fade off blocks clicks while the menu fades out. Turning it on tells the
        // movie to switch screen, re-enables clicks and, on the options stage, refreshes the
        // options display.
        set
        {
            b_fadeInMenu = value;

			if (!b_fadeInMenu)
			{
				ButtonsEnabled(false);
			}
			else
			{
				movieId.Invoke("switchScreen");
				ButtonsEnabled(true);
				if (parent.currentStage == "Options")
				{
					options.SetOptions();
				}
			}
        }
    }

	/// <summary>
	/// Jumps to the frame named after frameToSet; for example, 3 becomes the label "levelSelect1".
	/// </summary>
	public void SetFrame()
	{
		movieId.GotoAndStopFrame(((MenuScreen)frameToSet).ToString());
	}

	public void SetFrame(MenuScreen screen)
	{
		movieId.GotoAndStopFrame(screen.ToString());
	}

	/// <summary>
	/// Unlike SetFrame, this passes the screen number to the movie's own gotoScreen function rather
	/// than jumping to a frame label.
	/// </summary>
	public void InvokeSetFrame(MenuScreen screen)
	{
		movieId.Invoke("gotoScreen", (int)screen);
	}
	
	////******* Actionscript Calls*********
	public void SFIn_OnRegisterSWFCallback(Value movieRef)
	{
		// Store the movie handle first, because InvokeSetFrame and the Alpha setter both use it.
		movieId = movieRef;
		WMLevel furthestlevel = WMLevelDataManager.FurthestLevelPlayed();
		movieId.SetMember("latestWorld", new Value((double)furthestlevel.world, movieId.GetMovieId()));
		movieId.SetMember("latestLevel", new Value((double)furthestlevel.level, movieId.GetMovieId()));
		if (GameManager.instance.lastWorld != 0)
		{
			// Builds the enum name from the world number; lastWorld 3 parses to levelSelect3,
			// which is sent to the movie as 5.
			MenuScreen lastWorldScreen = (MenuScreen)System.Enum.Parse(typeof(MenuScreen), "levelSelect" + GameManager.instance.lastWorld);
			InvokeSetFrame(lastWorldScreen);
		}
		movieId.SetMember("visible", true);
		// displayInfo has to be fetched before Alpha is set, since the setter writes it back to
		// the movie.
		displayInfo = movieId.GetDisplayInfo();
		Alpha = 0;
		options = new OptionsScreen(movieId);
	}

	public void SFIn_SetState(int newState)
	{
		// Captured before frameToSet is overwritten, for the confirmation and options checks
		// below.
		int priorFrameToSet = frameToSet;
		frameToSet = newState;
		switch ((MenuScreen)newState)
		{
			case MenuScreen.mainMenu:
				parent.GoToMain();
				break;
			case MenuScreen.worldSelect:
				parent.GoToWorldSelect();
				break;
			case MenuScreen.levelSelect1: 
				parent.GoToWorld(1);
				break;
			case MenuScreen.levelSelect2: 
				parent.GoToWorld(2);
				break;
			case MenuScreen.levelSelect3:
				parent.GoToWorld(3);
				break;
			case MenuScreen.levelSelect4: 
				parent.GoToWorld(4);
				break;
			case MenuScreen.levelSelect5:
				parent.GoToWorld(5);
				break;
			case MenuScreen.confirmation:
				parent.GoToExitPrompt();
				// MoveToStage has just set the ExitPrompt trigger; clearing it when coming from
				// any screen but the main menu stops the animator from acting on it, while the
				// stage name still changes.
				if (priorFrameToSet != (int)MenuScreen.mainMenu)
				{
					parent.GetComponent<Animator>().ResetTrigger("ExitPrompt"); 
				}
				break;
			case MenuScreen.options:
				parent.GoToOptionsScreen();
				// In the same way, clears the Options trigger when options is opened from the
				// confirmation screen.
				if (priorFrameToSet == (int)MenuScreen.confirmation)
				{
					parent.GetComponent<Animator>().ResetTrigger("Options");
				}
				break;
		}
	}

	public void SFIn_LoadLevel(string level)
	{
		parent.LoadLevel(level);
	}

	public void SFIn_Exit()
	{
		Application.Quit();
	}
	
	/// <summary>
	/// Expects text such as "1280 X 720": splitting on the capital X gives "1280 " and " 720", and
	/// each part is trimmed before it is parsed.
	/// </summary>
	public void SFIn_SetResolution(string resolution)
	{
		Resolution res = new Resolution();
		string[] resDimensions = resolution.Split('X');
		res.width = int.Parse(resDimensions[0].Trim());
		res.height = int.Parse(resDimensions[1].Trim());
		GameManager.instance._screenresolution = res;
	}

	public void SFIn_SetSfxVolume(double volume)
	{
		GameManager.instance.SOUND_VOLUME = (float)volume;		
	}

	public void SFIn_SetMusicVolume(double volume)
	{
		GameManager.instance.MUSIC_VOLUME = (float)volume;		
	}

	public void SFIn_SetFullscreen(bool isFullscreen)
	{
		GameManager.instance._fullScreen = isFullscreen;		
	}

	/// <summary>
	/// Clears level progress and resets every achievement together.
	/// </summary>
	public void SFIn_LockAllLevels()
	{
		WMLevelDataManager.ResetLevelProgress();
		AchievementManager.ResetAllAchievements();
	}

	public void SFIn_UnlockAllLevels()
	{
		WMLevelDataManager.UnlockAllLevels();
	}

	public void SFIn_ButtonClicked()
	{
		GameManager.instance.MakeClickSound();		
	}

	public void SFIn_GoToCredits()
	{
		GameManager.instance.LoadAsyncLevel("CreditsScene");
	}

	public void ButtonsEnabled(bool enabled)
	{
		movieId.SetMember("clicksActive", enabled);
	}
}
