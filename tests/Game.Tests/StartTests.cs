using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The program's start and frame: splash screens, game manager, scene switching, sound, quit, text files.
/// </summary>
public class StartTests : TestHost
{
	#region Helpers
	/// <summary>Opens the main menu and waits for its movie.</summary>
	private GameManager Menu()
	{
		Run("load WaywardMainMenu", "seconds 3");
		return GameManager.instance;
	}

	private static AudioSource Channel(GameManager gm, string name)
	{
		return gm.transform.Find(name).GetComponent<AudioSource>();
	}
	#endregion

	#region Jobs
	[Fact]
	public void M01_SplashScreensLeadToMainMenu()
	{
		Run("seconds 2.5");
		for (int logo = 0; logo < 3; logo++)
		{
			Assert.Equal("LogoScene", Application.loadedLevelName);
			Run("click 5 5", "seconds 4.4");
		}
		// Three tapped logos take under 16 s; untapped they take 18.
		Assert.Equal("WaywardMainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void M02_FirstLaunchDefaultsThenSecondLaunchReadsSavedSettings()
	{
		GameManager gm = Menu();
		Assert.Equal(1, PlayerPrefs.GetInt("_TIMESAPPPLAYED_"));
		Assert.Equal(1f, PlayerPrefs.GetFloat("_MUSIC_VOLUME_"));
		Assert.Equal("1-1", PlayerPrefs.GetString("_FURTHESTLEVELUNLOCKED_"));
		Assert.NotNull(gm.GetComponent<Steamworks>());
		Assert.NotNull(gm.GetComponent<SteamStats>());
		Assert.NotNull(gm.GetComponent<SteamUser>());
		Assert.NotNull(gm.GetComponent<SteamUtils>());
		Run("movie SFIn_SetSfxVolume 0.25", "quit");

		Start();
		gm = Menu();
		Assert.Equal(2, PlayerPrefs.GetInt("_TIMESAPPPLAYED_"));
		Assert.Equal(0.25f, gm.SOUND_VOLUME);
	}

	/// <summary>Issue 23 find 25: a later launch with no saved resolution keeps the display.</summary>
	[Fact]
	public void M02_SecondLaunchWithNoSavedResolutionKeepsTheDisplay()
	{
		Menu();
		Run("quit");
		Start(1280, 800);
		Menu();
		Assert.Equal(1280, Screen.width);
		Assert.False(PlayerPrefs.HasKey("_SCREEN_RESOLUTION_"));
	}

	[Fact]
	public void M03_LevelLoadsThroughLoadingSceneWithItsStateAndMusic()
	{
		GameManager gm = Menu();
		Assert.Equal(GameManager.WMState.MainMenu, gm.GameState);
		Assert.Equal("BGM_MainMenu", gm.GetSoundChannelClip("MusicSourceChannel"));
		Run("movie SFIn_LoadLevel 2-2", "frames 1");
		Assert.Equal("LoadingScene", Application.loadedLevelName);
		Run("frames 1");
		Assert.Equal("2-2", Application.loadedLevelName);
		Assert.Equal(GameManager.WMState.Playing, gm.GameState);
		Assert.Equal(new[] { 2, 2 }, gm.currentLevel);
		Assert.Equal("BGM_World2", gm.GetSoundChannelClip("MusicSourceChannel"));
	}

	/// <summary>Issue 22 find 4: a manager that starts in the boot scene goes on to the main menu.</summary>
	[Fact]
	public void M03_BootSceneOpensTheMainMenu()
	{
		Player.RegisterScene("bootscene", () => Object.Instantiate(Resources.Load("Prefabs/GameManager")));
		Run("load bootscene", "frames 2");
		Assert.Equal("WaywardMainMenu", Application.loadedLevelName);
		Assert.Equal(GameManager.WMState.MainMenu, GameManager.instance.GameState);
	}

	[Fact]
	public void M04_ClickMelodyOnRecycledChannelsAtSetVolumeAndIdleMusic()
	{
		GameManager gm = Menu();
		Run("movie SFIn_SetSfxVolume 0.5");
		for (int click = 0; click < 6; click++)
		{
			Run("movie SFIn_ButtonClicked");
		}
		string[] clips = Enumerable.Range(1, 6).Select(i => gm.GetSoundChannelClip("SFXChannel" + i)).ToArray();
		Assert.Equal(new[] { "CLICK_01", "CLICK_02", "CLICK_03", "CLICK_04", "CLICK_05", "CLICK_01" }, clips);
		Assert.Equal(0.5f, Channel(gm, "SFXChannel1").volume);
		Assert.Equal(26, gm.m_UnusedSoundChannels.Count);
		Run("seconds 1.1");
		Assert.Equal(32, gm.m_UnusedSoundChannels.Count);

		Run("place 1-1 Actors/Maid 8 0 8 Maid", "place 1-1 Items/Cobweb 12 0 8", "load 1-1", "seconds 1");
		Assert.Equal("MAID_Idle", gm.GetSoundChannelClip("CharacterIdleMusicChannel"));
		Assert.Equal("BGM_World1", gm.GetSoundChannelClip("MusicSourceChannel"));
	}

	/// <summary>Issue 16: a muted click and a pause left by way of the main menu give their channels back.</summary>
	[Fact]
	public void M04_MutedClicksAndPauseThenMenuGiveChannelsBack()
	{
		GameManager gm = Menu();
		Run("movie SFIn_SetSfxVolume 0");
		Run(Enumerable.Repeat("movie SFIn_ButtonClicked", 33).ToArray());
		Run("movie SFIn_SetSfxVolume 1", "movie SFIn_ButtonClicked");
		Assert.Equal(31, gm.m_UnusedSoundChannels.Count);

		Run("load 1-1", "seconds 8", "click 1000 740", "frames 1", "movie SFIn_GoToMainMenu", "seconds 3", "movie SFIn_ButtonClicked", "seconds 1.1");
		Assert.Equal(32, gm.m_UnusedSoundChannels.Count);
	}

	/// <summary>Issue 22 find 14: a clip stopped while paused stays stopped on resume and its channel is free.</summary>
	[Fact]
	public void M04_ClipStoppedWhilePausedStaysStoppedAndFreesItsChannel()
	{
		Run("load 1-1", "seconds 8");
		GameManager gm = GameManager.instance;
		gm.PlayClip("Interface/CLICK_01");
		Run("click 1000 740", "frames 1");
		gm.CullSoundChannels();
		Run("movie SFIn_Unpause");
		Assert.Equal("", gm.GetSoundChannelClip("MusicSourceChannel"));
		Assert.Equal("", gm.GetSoundChannelClip("SFXChannel1"));
		Run("seconds 1.1");
		Assert.Equal(32, gm.m_UnusedSoundChannels.Count);
	}

	/// <summary>Issue 23 find 38: music faded in comes back at the player's volume.</summary>
	[Fact]
	public void M04_MusicFadesInAtTheChosenVolume()
	{
		GameManager gm = Menu();
		Run("movie SFIn_SetMusicVolume 0.5");
		gm.FadeMusic(false);
		gm.FadeMusic(true);
		Assert.Equal(0.5f, Channel(gm, "MusicSourceChannel").volume);
		gm.transform.Find("MusicSourceChannel").GetComponent<SoundChannelBehaviour>().FadeIn();
		Assert.Equal(0.5f, Channel(gm, "MusicSourceChannel").volume);
	}

	[Fact]
	public void M10_QuitSendsOnApplicationQuitSavesPrefsAndEnds()
	{
		Menu();
		Assert.False(Run("movie SFIn_Exit"));
		Assert.Null(GameManager.instance);
		Assert.Contains("_TIMESAPPPLAYED_", File.ReadAllText(PrefsFile));
		Assert.False(Run("frames 1"));
	}

	[Fact]
	public void M13_LevelAndCharacterTextFromStreamingAssets()
	{
		UseText("TellerEnglish.txt", "FT_BOTTLE_HIT\nMind the glass\n");
		Run("place 1-1 Actors/Maid 8 0 8 Teller", "place 1-1 Items/FallingBottle 8 3 8", "load 1-1", "seconds 3");
		Assert.Equal("China Crasher", GameManager.instance.level.GetLevelText("_ACH_1_TITLE_"));
		Run("tap FallingBottle", "seconds 1");
		Assert.Contains(GameManager.instance.GetComponent<FloatingTextManager>().m_activeFloatingTextboxes, box => box.text == "Mind the glass");
	}
	#endregion

	#region Faults of issue 11
	/// <summary>Item 1: after a replay the level's items do their OnDestroy work again.</summary>
	[Fact]
	public void M03_ReplayedLevelStillBreaksBottles()
	{
		Run("place 1-1 Actors/Maid 8 0 8", "place 1-1 Items/FallingBottle 8 3 8", "load 1-1", "seconds 3", "click 1000 740", "frames 1", "movie SFIn_Reset", "seconds 3");
		Run("tap FallingBottle", "seconds 2");
		Assert.NotNull(GameObject.Find("FallingbottleBroken(Clone)"));
	}

	/// <summary>Item 8: the game manager made from its prefab counts the launch once and saves no resolution.</summary>
	[Fact]
	public void M02_FirstLaunchCountsOnceAndSavesNoResolution()
	{
		Menu();
		Assert.Equal(1, PlayerPrefs.GetInt("_TIMESAPPPLAYED_"));
		Assert.False(PlayerPrefs.HasKey("_SCREEN_RESOLUTION_"));
	}

	/// <summary>Item 9: the pitch and reset helpers reach the music channel.</summary>
	[Fact]
	public void M04_PitchAndResetReachTheMusicChannel()
	{
		GameManager gm = Menu();
		AudioSource music = Channel(gm, "MusicSourceChannel");
		gm.setPitch(0.7f);
		Assert.Equal(0.7f, music.pitch);
		gm.resetPitch();
		Assert.Equal(1f, music.pitch);
		gm.togglePitch(true);
		Run("seconds 2");
		Assert.True(music.pitch < 0.9f);
		music.Stop();
		gm.ResetSoundTrack();
		Assert.True(music.isPlaying);
	}
	#endregion
}
