/*
 * Tests drive the main menu and its meta screens through the host's Run commands and check the
 * results in PlayerPrefs, the loaded scene name, the camera's Animator and the values the C# side
 * set on Scaleform movies. OpenMenu loads the menu scene and hands back the menu movie, and Member
 * reads a value from any movie by a dotted path. Tests that call Start() relaunch the game, so
 * anything saved before "quit" is read on the next launch. Calls made into a movie's ActionScript
 * are checked as text in what Printed returns for a run of commands.
 */
using System;
using System.IO;
using System.Linq;
using Scaleform.GFx;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Menu and meta jobs (M05-M09, M11, M12, M23, M24): the main menu movie driven by the host's movie command,
/// progress in PlayerPrefs, cinematics, credits, the test menus and the render-to-texture sample.
/// </summary>
public class MenuTests : TestHost
{
	#region Helpers
	/// <summary>
	/// Loads the main menu and waits for the black fade and the movie's fade-in; returns the menu movie.
	/// </summary>
	private WaywardMainMenu OpenMenu()
	{
		Run("load WaywardMainMenu", "seconds 3");
		// Takes the mainMenu of the first WaywardMainMenuCameraBehaviour in the scene, so the menu
		// scene must already hold one.
		return ((WaywardMainMenuCameraBehaviour)Object.FindObjectOfType(typeof(WaywardMainMenuCameraBehaviour))).mainMenu;
	}

	/// <summary>
	/// What the C# side last set on the movie at the member path ("a.b").
	/// </summary>
	private static object Member(Movie movie, string path)
	{
		// Each path segment steps one member down from the root:
		// "resolutionDropdown.selectedIndex" reads Root.resolutionDropdown, then its
		// selectedIndex.
		Value value = movie.Root;
		foreach (string name in path.Split('.'))
		{
			value = value.GetMember(name);
		}
		// Data comes back boxed, so the asserts also fix its type: latestWorld is compared as a
		// double (5.0), selectedIndex as an int (1), slider values as floats.
		return value.Data;
	}

	#endregion

	[Fact]
	public void M05_MainMenuFadesInWithSavedProgressAndLastWorld()
	{
		OpenMenu();
		// Unlocking everything saves 5-7 as the furthest level, so after the relaunch the menu
		// shows world 5, level 7.
		Run("movie SFIn_UnlockAllLevels", "quit");
		Start();
		WaywardMainMenu menu = OpenMenu();
		Assert.Equal(255.0, menu.Alpha);
		Assert.Equal(5.0, Member(menu, "latestWorld"));
		Assert.Equal(7.0, Member(menu, "latestLevel"));
		Assert.Equal(true, Member(menu, "clicksActive"));

		// Coming back from a level sends the menu movie to screen 4 rather than the default
		// screen.
		string printed = Printed("load 2-1", "seconds 1", "load WaywardMainMenu", "seconds 3");
		Assert.Contains("_root.gotoScreen(4)", printed);
	}

	[Fact]
	public void M06_SetStateSwitchesScreensAndSetsAnimatorTriggers()
	{
		WaywardMainMenu menu = OpenMenu();
		Animator animator = Camera.main.GetComponent<Animator>();
		// State 2 moves the camera Animator to WorldSelect and turns clicks off until switchScreen
		// is called some frames later.
		Run("movie SFIn_SetState 2");
		Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("WorldSelect"));
		Assert.Equal(false, Member(menu, "clicksActive"));

		Assert.Contains("_root.switchScreen()", Printed("frames 40"));
		Assert.Equal(true, Member(menu, "clicksActive"));

		// The end of the camera's clip to the world shows that world's stage.
		Run("movie SFIn_SetState 4", "frames 50");
		Assert.NotNull(GameObject.Find("W2"));
		Assert.Null(GameObject.Find("Manor_scene"));
		Run("movie SFIn_SetState 1", "frames 40");
		Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("MainMenu"));
		Assert.True(GameObject.Find("Manor_scene").activeSelf);
		Assert.Null(GameObject.Find("W2"));
	}

	[Fact]
	public void M07_OptionsAreSavedAndFillBothPanels()
	{
		WaywardMainMenu menu = OpenMenu();
		Run("movie SFIn_SetResolution 1280X720", "movie SFIn_SetFullscreen true", "movie SFIn_SetMusicVolume 0.5",
			"movie SFIn_SetSfxVolume 0.25", "movie SFIn_SetState 9", "frames 40");
		// The resolution "1280X720" is stored as width/height/0, and fullscreen as the int 1.
		Assert.Equal("1280/720/0", PlayerPrefs.GetString("_SCREEN_RESOLUTION_"));
		Assert.Equal(1280, Screen.width);
		Assert.True(Screen.fullScreen);
		Assert.Equal(1, PlayerPrefs.GetInt("_FULL_SCREEN_PREFERENCE_"));
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("_MUSIC_VOLUME_"));
		Assert.Equal(0.25f, PlayerPrefs.GetFloat("_SFX_VOLUME_"));
		Assert.Equal(1, Member(menu, "resolutionDropdown.selectedIndex"));
		Assert.Equal(0.5f, Member(menu, "musicSlider.value"));

		// The pause menu's options page (pause button at the top right of the HUD).
		Run("load 2-1", "seconds 4", "click " + (Screen.width - 10) + " " + (Screen.height - 10), "frames 2", "movie SFIn_SetState 3");
		Movie pause = SFCamera.SFMgr.GetTopMovie()[0];
		Assert.IsType<PauseMenu>(pause);
		Assert.Equal(0.25f, Member(pause, "sfxSlider.value"));
		Assert.Equal(true, Member(pause, "fullscreenCheckbox.selected"));
		Assert.Equal(1, Member(pause, "resolutionDropdown.selectedIndex"));
	}

	[Fact]
	public void M08_LoadLevelFromMenuOpensWithCinematicForLevelOne()
	{
		OpenMenu();
		// Level 1-1 goes through the world 1 opening cinematic and only reaches the level after it
		// ends, while 1-2 loads directly.
		Run("movie SFIn_LoadLevel 1-1", "frames 3");
		Assert.Equal("Cinematic_World1Open", Application.loadedLevelName);
		Run("seconds 3");
		Assert.Equal("1-1", Application.loadedLevelName);

		OpenMenu();
		Run("movie SFIn_LoadLevel 1-2", "frames 3");
		Assert.Equal("1-2", Application.loadedLevelName);
		Assert.Equal(new[] { 1, 2 }, GameManager.instance.currentLevel);
	}

	[Fact]
	public void M09_VictoryUnlocksNextLevelAndMenuUnlocksOrLocksAll()
	{
		Run("load 1-5", "seconds 1");
		// Winning 1-5, the last level of world 1, unlocks 2-1 and makes it the furthest level.
		GameManager.instance.OpenVictoryMenu();
		Assert.Equal(1, PlayerPrefs.GetInt("_UNLOCKED_LEVEL_2-1"));
		Assert.Equal("2-1", PlayerPrefs.GetString("_FURTHESTLEVELUNLOCKED_"));

		Run("frames 2", "movie SFin_MainMenu", "seconds 4");
		WaywardMainMenu menu = ((WaywardMainMenuCameraBehaviour)Object.FindObjectOfType(typeof(WaywardMainMenuCameraBehaviour))).mainMenu;
		Assert.Equal(2.0, Member(menu, "latestWorld"));
		Assert.Equal(1.0, Member(menu, "latestLevel"));

		Run("movie SFIn_UnlockAllLevels");
		Assert.Equal("5-7", PlayerPrefs.GetString("_FURTHESTLEVELUNLOCKED_"));
		Assert.Equal(1, PlayerPrefs.GetInt("_UNLOCKED_LEVEL_5-7"));
		Run("movie SFIn_LockAllLevels");
		Assert.Equal("1-1", PlayerPrefs.GetString("_FURTHESTLEVELUNLOCKED_"));
		Assert.Equal(0, PlayerPrefs.GetInt("_UNLOCKED_LEVEL_2-1"));
	}

	/// <summary>Issue 23 finds 22 and 34: locking a level leaves the furthest level on the one before it.</summary>
	[Fact]
	public void M09_LockingALevelLeavesTheFurthestOnTheLevelBefore()
	{
		OpenMenu();
		Run("movie SFIn_UnlockAllLevels");
		// Locking a level moves the furthest level back one step, and across a world edge when
		// needed: locking 2-1 leaves 1-5, the last level of world 1.
		WMLevelDataManager.Lock(new WMLevel(3, 3));
		Assert.Equal("3-2", PlayerPrefs.GetString("_FURTHESTLEVELUNLOCKED_"));
		WMLevelDataManager.Lock(new WMLevel(2, 4));
		Assert.Equal("2-3", PlayerPrefs.GetString("_FURTHESTLEVELUNLOCKED_"));
		WMLevelDataManager.Lock(new WMLevel(2, 1));
		Assert.Equal("1-5", PlayerPrefs.GetString("_FURTHESTLEVELUNLOCKED_"));
	}

	/// <summary>Issue 11 item 6: locking all levels clears the achievements the level files name.</summary>
	[Fact]
	public void M09_LockAllLevelsClearsEveryAchievement()
	{
		Run("load 1-1", "seconds 1");
		string[] ids = GameManager.instance.level.achievements.Select(a => a.ID).ToArray();
		Assert.Equal(3, ids.Length);
		// Each achievement's saved string begins with its own ID followed by "/".
		Assert.All(ids, id => Assert.StartsWith(id + "/", PlayerPrefs.GetString(id)));

		OpenMenu();
		Run("movie SFIn_LockAllLevels");
		// GetString also returns "" for a missing key, so this passes whether the entries are
		// emptied or deleted.
		Assert.All(ids, id => Assert.Equal("", PlayerPrefs.GetString(id)));
	}

	[Fact]
	public void M11_CinematicPlaysOrIsHeldToSkipThenGoesOn()
	{
		OpenMenu();
		Run("movie SFIn_LoadLevel 2-1", "frames 3");
		Assert.Equal("Cinematic_World2Open", Application.loadedLevelName);
		Run("seconds 2");
		// The cinematic is still running after 2 s and has moved on to 2-1 by 3 s.
		Assert.Equal("Cinematic_World2Open", Application.loadedLevelName);
		Run("seconds 1");
		Assert.Equal("2-1", Application.loadedLevelName);

		// Holding for 1.1 s skips a cinematic: the end of world 2 goes on to world 3's opening,
		// and the end of world 5 goes on to the credits.
		Run("load Cinematic_World2End", "hold 500 400 1.1", "frames 2");
		Assert.Equal("Cinematic_World3Open", Application.loadedLevelName);
		Run("load Cinematic_World5End", "hold 500 400 1.1", "frames 2");
		Assert.Equal("CreditsScene", Application.loadedLevelName);
	}

	[Fact]
	public void M12_CreditsShowEachLineAndBackButtonOpensMenu()
	{
		OpenMenu();
		Run("movie SFIn_GoToCredits", "frames 3");
		Assert.Equal("CreditsScene", Application.loadedLevelName);
		string[] lines = File.ReadAllLines(Application.dataPath + "/StreamingAssets/Credits.txt");
		Transform group = GameObject.Find("CreditParentGroup").transform;
		// Each line of Credits.txt becomes a child of CreditParentGroup with that line as its
		// name, in file order.
		Assert.Equal(lines, group.Cast<Transform>().Select(line => line.name));

		Run("click 58 " + (Screen.height - 58), "frames 1");
		Assert.Equal("WaywardMainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void M23_TestMenusLoadTheChosenLevel()
	{
		// World grid at x 100-410, level grid at x 480-790, five rows of 92 px from GUI y 50; Load below them.
		Run("place WaywardMainMenu Tools/TestMenus 0 0 0", "load WaywardMainMenu", "seconds 3",
			"click 255 580", "click 635 580", "click 445 168", "frames 3");
		Assert.Equal("2-2", Application.loadedLevelName);

		// The LevelButton movie command loads level 3 of world 1.
		Run("load WaywardMainMenu", "movie LevelButton 3", "frames 3");
		Assert.Equal("1-3", Application.loadedLevelName);
	}

	[Fact]
	public void M24_RenderTextureMovieGetsCameraTextureAndGate()
	{
		Run("place WaywardMainMenu Tools/RenderTextureCamera 0 0 0", "load WaywardMainMenu", "frames 3");
		RenderTextureDemo demo = RenderTextureDemo.instance;
		Assert.True(demo.IsLoaded);
		Assert.Same(SFCamera.SFMgr.GetTopMovie()[0], demo);
		// The camera renders into the same texture the movie holds under "texture1".
		Assert.Same(GameObject.Find("RenderTextureCamera").camera.targetTexture, demo.Textures["texture1"]);

		string printed = Printed("movie OpenGate", "movie CloseGate");
		Assert.Contains("_root.openGate()", printed);
		Assert.Contains("_root.closeGate()", printed);
	}
}
