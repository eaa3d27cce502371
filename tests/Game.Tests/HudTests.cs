using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The in-level meta jobs: talkie, achievements, Steam, pause menu, HUD skull meter, victory, captions,
/// pointer and level camera (M14-M22), and the faults of issue 11 items 2, 3, 4, 5 and 7.
/// </summary>
public class HudTests : TestHost
{
	#region Helpers
	/// <summary>The HUD's menu button, top right (GUI rect 928..1024 x 0..96 at 1024x768); the pause movie loads a frame later.</summary>
	private const string Pause = "click 1000 740";
	private const string Loaded = "frames 1";
	/// <summary>The merged skull once it rests at the top centre.</summary>
	private const string FinalSkull = "click 512 718";
	private const string Shelf = "ACH_1-1_CRASH_CHINA_SHELF";

	/// <summary>
	/// 1-1 with the Maid under six stacked bottles B1..B6, played past its intro zoom.
	/// </summary>
	private void LoadLevelWithBottles()
	{
		Run("place 1-1 Actors/Maid 8 0 8");
		for (int i = 1; i <= 6; i++)
		{
			Run(FormattableString.Invariant($"place 1-1 Items/FallingBottle 8 {0.5 + 1.5 * i} 8 B{i}"));
		}
		Run("load 1-1", "seconds 8");
	}

	/// <summary>
	/// The first scare: its skull levels the ghost to 2, and 1-1 opens its level-up talkie.
	/// </summary>
	private void FirstSkull()
	{
		LoadLevelWithBottles();
		Run("tap B1", "seconds 6");
	}

	/// <summary>
	/// Six scares, each talkie closed, until the merged skull rests at the top centre.
	/// </summary>
	private void SixSkulls()
	{
		FirstSkull();
		Run("movie ExitTalkie");
		for (int i = 2; i <= 6; i++)
		{
			Run("tap B" + i, "seconds 6");
		}
		Run("movie ExitTalkie", "seconds 4");
	}

	private static bool SteamAchieved(string id)
	{
		bool achieved;
		Steamworks.SteamInterface.Stats.GetAchievement(id, out achieved);
		return achieved;
	}
	#endregion

	#region Jobs
	[Fact]
	public void M14_TalkieShowsLinesAndClosingUnpauses()
	{
		LoadLevelWithBottles();
		string shown = Printed("tap B1", "seconds 6");
		Talkie talkie = GameManager.instance.level.cameramgr.talkie;
		Assert.Contains("fillTalkieText(\"...\")", shown);
		Assert.Equal("Wayward Manor", talkie.Root.GetMember("labelNameplate").GetMember("htmlText").Data);
		Assert.Equal(true, talkie.Root.GetMember("visible").Data);
		Assert.True(GameManager.instance.m_isPaused);
		Run("movie ExitTalkie");
		Assert.Equal(false, talkie.Root.GetMember("visible").Data);
		Assert.False(GameManager.instance.m_isPaused);
		Assert.False(GameManager.instance.level.levelcharacters["Maid"].FROZEN);
	}

	[Fact]
	public void M15_AchievementsReportedStoredShownAndCleared()
	{
		const string bottles = "ACH_1-1_ALL_BOTTLES";
		Run("load 1-1", "seconds 8");
		AchievementManager.ReportAchievement(bottles);
		Assert.Equal(bottles + "/Bottle Storm/Hit characters with four bottles./10/100/True", PlayerPrefs.GetString(bottles));
		Assert.True(SteamAchieved(bottles));
		// The next launch: Steam still has it for the user.
		Start();
		Run("load 1-1", "seconds 8", Pause);
		Assert.True(GameManager.instance.level.achievements[2].earned);
		AchievementManager.ClearAchievement(bottles);
		Assert.Equal("", PlayerPrefs.GetString(bottles));
		Assert.False(SteamAchieved(bottles));
		// With Steam down, the profile alone keeps and answers.
		Object.Destroy(GameManager.instance.GetComponent<Steamworks>());
		Run("frames 1");
		AchievementManager.ReportAchievement(Shelf);
		Assert.True(AchievementManager.GetAchievement(Shelf).earned);
	}

	[Fact]
	public void M16_SteamStatsCountTheGameAndUserFolderIsKnown()
	{
		string output = Printed("load 1-1", "frames 3");
		int played;
		float time;
		Steamworks.SteamInterface.Stats.GetStat("STAT_GAMES_PLAYED", out played);
		Steamworks.SteamInterface.Stats.GetStat("STAT_TIME_PLAYED", out time);
		Assert.Equal(1, played);
		Assert.Equal(0.5f, time);
		Assert.Contains("steam: stats stored", output);
		Assert.Equal(Steamworks.SteamInterface.User.GetUserDataFolder().Path, SteamUser.Path);
		// The next launch counts on from the stored stats.
		Start();
		Run("load 1-1", "frames 3");
		Steamworks.SteamInterface.Stats.GetStat("STAT_GAMES_PLAYED", out played);
		Assert.Equal(2, played);
	}

	[Fact]
	public void M17_PauseResumeRestartAndBackToMenu()
	{
		Run("load 1-1", "seconds 8", Pause, Loaded);
		Assert.NotNull(GameManager.instance.level.cameramgr.pauseMenu);
		Assert.Equal(GameManager.WMState.InGameMenu, GameManager.instance.GameState);
		Assert.True(GameManager.instance.m_isPaused);
		Run("movie SFIn_Unpause");
		Assert.Equal(GameManager.WMState.Playing, GameManager.instance.GameState);
		Assert.False(GameManager.instance.m_isPaused);
		LevelBehaviour first = GameManager.instance.level;
		Run(Pause, Loaded, "movie SFIn_Reset", "frames 5");
		Assert.True(first == null);
		Assert.Equal("1-1", Application.loadedLevelName);
		Run("seconds 8", Pause, Loaded, "movie SFIn_GoToMainMenu", "frames 5");
		Assert.Equal("WaywardMainMenu", Application.loadedLevelName);
		Assert.Equal(GameManager.WMState.MainMenu, GameManager.instance.GameState);
	}

	[Fact]
	public void M18_SkullMeterLevelsGhostUpToVictory()
	{
		SixSkulls();
		LevelBehaviour level = GameManager.instance.level;
		HUDBehaviour hud = GameManager.instance.GetComponent<HUDBehaviour>();
		Assert.Equal(6, hud.HighlightedSkulls);
		Assert.Equal(6, level.earnedSkulls);
		Assert.Equal(3, level.ghostLevel);
		Assert.Equal(GameManager.WMState.Victory, GameManager.instance.GameState);
		Assert.Equal(HUDBehaviour.WMSkullHUDState.centerskullbutton, hud.ghostmeterstate);
		// In world 5 the butler meter starts at the level number less one.
		Start();
		Run("load 5-7", "frames 3");
		Assert.Equal(6, GameManager.instance.GetComponent<HUDBehaviour>().HighlightedButlerSkulls);
	}

	[Fact]
	public void M19_FinalSkullLeadsThroughFinalScareToVictoryScreenAndNextLevel()
	{
		SixSkulls();
		Vector3 cameraAt = Camera.main.transform.position;
		Run(FinalSkull, "frames 3");
		Assert.Equal(LevelBehaviour.WMLevelState.finalscare, GameManager.instance.level.state);
		Assert.NotEqual(cameraAt, Camera.main.transform.position);
		Assert.False(Camera.main.GetComponent<Animator>().enabled);
		Run("seconds 9");
		Assert.NotNull(GameManager.instance.level.cameramgr.victoryScreen);
		Assert.Equal(0, Camera.main.cullingMask);
		Assert.Equal(1, PlayerPrefs.GetInt("_UNLOCKED_LEVEL_1-2"));
		Run("movie SFin_NextLevel", "frames 5");
		Assert.Equal("1-2", Application.loadedLevelName);
		Assert.Equal(new[] { 1, 2 }, GameManager.instance.currentLevel);
	}

	/// <summary>Issue 23 find 26: once the final skull is clicked, the HUD leaves the GUI colour for the captions.</summary>
	[Fact]
	public void M19_ClickedFinalSkullLeavesCaptionsTheirColour()
	{
		SixSkulls();
		Run(FinalSkull, "frames 3");
		Assert.Equal(HUDBehaviour.WMSkullHUDState.centerskullbutton, GameManager.instance.GetComponent<HUDBehaviour>().ghostmeterstate);
		GUI.color = Color.white;
		Run("frames 1");
		Assert.Equal(Color.white, GUI.color);
	}

	[Fact]
	public void M19_LastCharacterOutShutsTheExitDoor()
	{
		Run("place 1-2 Actors/Maid 5 0 5", "place 1-2 Items/CharacterExit 10 0 1", "load 1-2", "seconds 4");
		GameManager.instance.level.ShowOutroTextBoxes();

		Assert.Contains("characterexit plays closed", Printed("seconds 9"));
	}

	[Fact]
	public void M20_CaptionFloatsOverCharacterForItsTime()
	{
		// The shipped MaidEnglish.txt holds her captions.
		Run("place 1-1 Actors/Maid 8 0 8", "place 1-1 Items/FallingBottle 8 2 8 B1", "load 1-1", "seconds 8", "tap B1", "seconds 0.5");
		FloatingTextManager captions = GameManager.instance.GetComponent<FloatingTextManager>();
		Assert.Contains(captions.GetTextBoxes(), box => box.text == "..." && box.owner.name == "Maid");
		Run("seconds 1");
		Assert.DoesNotContain(captions.GetTextBoxes(), box => box.owner.name == "Maid");
	}

	[Fact]
	public void M21_PointerFollowsMouseWithHoverAndLockEffects()
	{
		Run("place 1-1 Items/Bumper 8 0 8", "load 1-1", "seconds 8", "click 200 150");
		Transform pointer = GameObject.Find("MousePointer").transform;
		ParticleSystem ghostLoop = pointer.Find("GhostLoop").GetComponent<ParticleSystem>();
		Vector3 onScreen = Camera.main.WorldToScreenPoint(pointer.position);
		Assert.Equal(200.0, onScreen.x, 0.5);
		Assert.Equal(150.0, onScreen.y, 0.5);
		Assert.False(ghostLoop.isPlaying);
		// Over a usable item; its push locks gestures for a second.
		Run("tap Bumper");
		Assert.False(pointer.GetComponent<TrailRenderer>().enabled);
		Assert.False(ghostLoop.gameObject.activeSelf);
		Run("seconds 1.5");
		Assert.True(pointer.GetComponent<TrailRenderer>().enabled);
		Assert.True(ghostLoop.isPlaying);
		Run("click 200 150");
		Assert.False(ghostLoop.isPlaying);
	}

	[Fact]
	public void M22_CameraFadesInTriggerCuesOnceAndLightFacesCamera()
	{
		Run("place 1-1 Tools/CameraTrigger 8 0 8", "place 1-1 Actors/Maid 8 0 8 Maid1", "place 1-1 Actors/Maid 8 0 8 Maid2",
			"place 1-1 Doodads/BillboardLight 12 1 6");
		string output = Printed("load 1-1", "seconds 1");
		Assert.Equal(0.8, GUI.color.a, 0.05);
		Assert.Single(Regex.Matches(output, "trigger Cam3"));
		Assert.True(Camera.main.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Cam3"));
		Transform light = GameObject.Find("BillboardLight").transform;
		Vector3 toCamera = Camera.main.transform.position - light.position;
		toCamera.y = 0f;
		Assert.True(Vector3.Angle(light.forward, toCamera) < 1f);
		Run("seconds 5");
		Assert.True(GUI.color.a <= 0f);
	}
	#endregion

	#region Issue 11
	/// <summary>
	/// A level loaded while another is up goes through GameManager.OnLevelWasLoaded, as Next and the cinematics do
	/// (the scenes here offer neither into world 5; the menu sets currentLevel itself).
	/// </summary>
	[Fact]
	public void Issue11_2_LevelLoadedAfterAnotherGetsItsOwnHud()
	{
		Run("load 1-1", "seconds 1", "load 5-7", "frames 3");
		Assert.Equal(6, GameManager.instance.GetComponent<HUDBehaviour>().HighlightedButlerSkulls);
	}

	[Fact]
	public void Issue11_3_OneEventPerSkullGained()
	{
		int gained = 0;
		GameEventManager.GhostGainedSkull += () => gained++;
		FirstSkull();
		Assert.Equal(1, gained);
	}

	[Fact]
	public void Issue11_4_SecondPauseMenuTakesInput()
	{
		Run("load 1-1", "seconds 8", Pause, Loaded, "movie SFIn_Unpause", Pause);
		Assert.True(GameManager.instance.level.cameramgr.pauseMenu.HasFocus);
	}

	[Fact]
	public void Issue11_5_ReportWithoutRecordSavesItUnderItsId()
	{
		Run("load 1-1", "seconds 1");
		AchievementManager.ClearAchievement(Shelf);
		AchievementManager.ReportAchievement(Shelf);
		Assert.Equal(Shelf + "///0/100/True", PlayerPrefs.GetString(Shelf));
	}

	[Fact]
	public void Issue11_7_FirstTalkieMarksTextBoxActive()
	{
		FirstSkull();
		Assert.NotNull(GameManager.instance.level.cameramgr.talkie);
		Assert.True(GameManager.instance.isTextBoxActive);
	}
	#endregion
}
