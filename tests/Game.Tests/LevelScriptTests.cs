using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The level scripts (P16-P24): levels that the host's place command filled, played through host commands
/// until the script reports its achievements or runs its scripted scenes.
/// </summary>
public class LevelScriptTests : TestHost
{
	#region Helpers
	/// <summary>
	/// Whether the profile record of the achievement says earned.
	/// </summary>
	private static bool Earned(string id)
	{
		return PlayerPrefs.GetString(id).EndsWith("/100/True");
	}

	/// <summary>
	/// Places into the scene six falling bottles B1..B6 at the point "x y z".
	/// </summary>
	private void PlaceBottles(string scene, string at)
	{
		Run(Enumerable.Range(1, 6).Select(i => "place " + scene + " Items/FallingBottle " + at + " B" + i).ToArray());
	}

	/// <summary>
	/// Taps the bottles numbered first to last one after another; each falls on the character below and scares it.
	/// </summary>
	private void DropBottles(int first, int last)
	{
		for (int i = first; i <= last; i++)
		{
			Run("tap B" + i, "seconds 7");
		}
	}

	/// <summary>
	/// Six dress scares: each bottle in turn falls on the dress and messes it, Mom is called to try it on; then the
	/// seconds she takes.
	/// </summary>
	private void DressScares(int seconds)
	{
		for (int i = 1; i <= 6; i++)
		{
			Run("tap B" + i, "seconds 1", "tap Dress", "seconds " + seconds);
		}
	}

	/// <summary>
	/// Which of the 5-7 tentacles sleep: moving, slamming, shooting.
	/// </summary>
	private static bool[] DormantTentacles()
	{
		return new[] { Find<TentacleMovingBehaviour>("TentacleMoving").isDormant,
			Find<TentacleSlammingBehaviour>("TentacleSlamming").state == TentacleSlammingBehaviour.SlammingTentacleState.dormant,
			Find<TentacleShootingBehaviour>("TentacleShooting").state == TentacleShootingBehaviour.ShootingTentacleState.dormant };
	}

	/// <summary>
	/// Clicks the merged final skull at the top centre of the screen (the HUD moves it there after the sixth skull).
	/// </summary>
	private void ClickFinalSkull()
	{
		Run("seconds 3", "click 512 740", "frames 2");
	}
	#endregion

	[Fact]
	public void P16_Level1_1BottlesAchievementAndHouseTalkies()
	{
		Run("place 1-1 Actors/Goon 8 0 8");
		PlaceBottles("1-1", "8 3 8");
		Run("load 1-1", "seconds 4");
		int talkies = 0;
		GameEventManager.TalkieStart += () => talkies++;

		DropBottles(1, 1);
		Assert.Equal(1, talkies);
		Run("movie ExitTalkie");
		DropBottles(2, 3);
		Assert.False(Earned("ACH_1-1_ALL_BOTTLES"));
		DropBottles(4, 6);

		Assert.True(Earned("ACH_1-1_ALL_BOTTLES"));
		Assert.Equal(2, talkies);
	}

	[Fact]
	public void P17_Level1_2RatCaughtInArmedTrap()
	{
		Run("place 1-2 Items/RatHoleWithRat 4 0 6", "place 1-2 Items/MouseTrap 8 0 6 Trap", "place 1-2 Items/RatHole 12 0 6 HoleB", "load 1-2",
			"seconds 4", "tap Trap", "seconds 1.5", "tap HoleB", "seconds 3");

		Assert.Equal(RatBehaviour.RatState.trapped, Find<RatBehaviour>("Rat").state);
		Assert.True(Earned("ACH_1-2_RAT_TRAP"));
	}

	[Fact]
	public void P18_Level1_3CentreWallFallsMaidSeesGoonWhoFlees()
	{
		Run("place 1-3 Items/Powderkeg 8 0 6", "place 1-3 Actors/Maid 12 0 4", "place 1-3 Actors/Goon 8 0 4", "place 1-3 Items/FlappingObject 8 0 8",
			"place 1-3 Items/FlimsyWall 9 0 6 WallCenter", "place 1-3 Items/CharacterExit 14 0 8 GoonOptionalExit", "load 1-3", "seconds 4");
		CharacterBehaviour goon = Find<CharacterBehaviour>("Goon");

		Run("tap FlappingObject", "seconds 13");

		Assert.True(Earned("ACH_1-3_MAID_SEES_GOON"));
		Assert.Equal("FinalScaredState", goon.GetState());
		Assert.Equal(new Vector3(14, 0, 6), goon.transform.position);
		Assert.Equal(new[] { "Maid" }, Level.levelcharacters.Keys);
	}

	[Fact]
	public void P19_Level1_4TwoRatTailsScareTheMaid()
	{
		Run("place 1-4 Actors/Maid 8 0 6", "place 1-4 Items/RatTail 8 0 7 TailA", "place 1-4 Items/RatTail 7 0 6 TailB", "load 1-4", "seconds 4");

		Run("tap TailA", "seconds 8");
		Assert.False(Earned("ACH_1-4_TWO_TAIL_SCARES"));
		Run("tap TailB", "seconds 8");

		Assert.True(Earned("ACH_1-4_TWO_TAIL_SCARES"));
		Assert.Equal(RatTailBehaviour.RatTailState.crumbled, Find<RatTailBehaviour>("TailB").state);
	}

	[Fact]
	public void P20_Level1_5GoonTakesTheChestUpTheChimneyKeyThenVictory()
	{
		Run("place 1-5 Actors/Maid 12 0 4", "place 1-5 Actors/Goon 8 0 8", "place 1-5 Items/Chest 8 0 10", "place 1-5 Items/Chimney 4 0 10",
			"place 1-5 Items/CharacterExit 14 0 8");
		PlaceBottles("1-5", "12 3 4");
		Run("load 1-5", "seconds 4");
		DropBottles(1, 6);
		ClickFinalSkull();
		Run("seconds 12");

		Assert.Equal("FinalScaredState", Find<CharacterBehaviour>("Goon").GetState());
		Assert.NotNull(GameObject.FindGameObjectWithTag("key"));
		Assert.Null(Level.cameramgr.victoryScreen);
		Run("movie ExitTalkie", "seconds 1");
		Assert.NotNull(Level.cameramgr.victoryScreen);
		Assert.Equal(1, PlayerPrefs.GetInt("_UNLOCKED_LEVEL_2-1"));
	}

	[Fact]
	public void P21_Level2_1GlovePunchEarnsGloveScare()
	{
		Run("place 2-1 Items/Bumper 8 0 6 Bumper", "place 2-1 Actors/Maid 8 0 7", "place 2-1 Items/PressurePlate 8 0 9", "place 2-1 Items/Glove 9 0 8",
			"place 2-1 Items/GloveSwitch 3 0 3", "load 2-1", "seconds 4");

		Run("tap Bumper", "seconds 3");

		Assert.True(Earned("ACH_2-1_GLOVE_SCARE"));
	}

	[Fact]
	public void P22_Level2_2OnlyDressScaresAwardedOnlyWhenEveryScareWasADress()
	{
		// Six bottle scares of the Maid: no dress scares, so no award.
		Run("place 2-2 Actors/Maid 12 0 4");
		PlaceBottles("2-2", "12 3 4");
		Run("load 2-2", "seconds 4");
		DropBottles(1, 6);
		ClickFinalSkull();
		Assert.Equal(LevelBehaviour.WMLevelState.finalscare, Level.state);
		Assert.False(Earned("ACH_2-2_ONLY_DRESS_SCARES"));

		// Six dress scares: each bottle falls on the dress (Mom waits at its anchor in front) and messes it; Mom tries
		// it on and, with no vanity to clean up at, is scared.
		Start();
		Run("place 2-2 Actors/Mom 8 0 9", "place 2-2 Items/Dress 8 0 8");
		PlaceBottles("2-2", "8 3 7.5");
		Run("load 2-2", "seconds 4");
		DressScares(11);
		ClickFinalSkull();
		Assert.True(Earned("ACH_2-2_ONLY_DRESS_SCARES"));
	}

	[Fact]
	public void P22_Level2_2DressScaresCountAlsoWhenMomCleansUpAtHerVanity()
	{
		Run("place 2-2 Actors/Mom 12 0 9", "place 2-2 Items/Vanity 12 0 9", "place 2-2 Items/Dress 8 0 8");
		PlaceBottles("2-2", "8 3 7.5");
		Run("load 2-2", "seconds 4");
		DressScares(19);
		ClickFinalSkull();
		Assert.True(Earned("ACH_2-2_ONLY_DRESS_SCARES"));
	}

	[Fact]
	public void P22_Level2_2TwoBottlesOnMomEarnBottleRain()
	{
		Run("place 2-2 Actors/Mom 12 0 4");
		PlaceBottles("2-2", "12 3 4");
		Run("load 2-2", "seconds 4");
		DropBottles(1, 2);
		Assert.True(Earned("ACH_2-2_BOTTLES_ON_MOM"));
	}

	[Fact]
	public void P23_Level5_7TentaclesFollowSkullsItemsFallFinalScareVictory()
	{
		// From the menu; the level holds its tentacles, butler, girl and item slots. The bottles fall on the butler.
		PlaceBottles("5-7", "9 3 10");
		Run("load WaywardMainMenu", "seconds 3", "movie SFIn_UnlockAllLevels", "movie SFIn_LoadLevel 5-7", "frames 2", "seconds 14");
		Assert.Equal(new[] { false, true, true }, DormantTentacles());
		DropBottles(1, 2);
		Assert.Equal(new[] { true, true, false }, DormantTentacles());
		// Each scare moves a skull from the butler meter to the ghost meter.
		HUDBehaviour hud = GameManager.instance.GetComponent<HUDBehaviour>();
		Assert.Equal(new[] { 2, 4 }, new[] { hud.HighlightedSkulls, hud.HighlightedButlerSkulls });
		Run("seconds 4");
		Assert.Equal(GameObject.Find("Slot2").transform.position, GameObject.Find("reflectingobject2").transform.position);
		DropBottles(3, 6);
		Assert.Equal(new[] { true, true, true }, DormantTentacles());

		ClickFinalSkull();
		Run("seconds 14");
		Assert.NotNull(GameObject.Find("Goon"));
		Assert.NotNull(GameObject.FindGameObjectWithTag("key"));
		Assert.NotNull(Level.cameramgr.victoryScreen);
	}

	[Fact]
	public void P24_Level4_1GirlPeeksWhenMomCatchesDadDancing()
	{
		Run("place 4-1 Actors/Dad 13 0 7", "place 4-1 Items/DrinkTable 5 0 7", "place 4-1 Actors/Mom 9 0 3", "place 4-1 Actors/Girl 14 0 2",
			"place 4-1 Items/CharacterExit 14 0 1", "place 4-1 Items/Gramophone 10 0 6", "place 4-1 Items/FallingBottle 5 3 7 Bottle",
			"set 4-1 Girl startsOffScreen true", "load 4-1");
		GirlBehaviour girl = Find<GirlBehaviour>("Girl");
		DadBehaviour dad = Find<DadBehaviour>("Dad");

		// The bottle poisons the table before Dad sits down at it; he drinks there, then dances to the gramophone.
		Run("seconds 3", "tap Bottle", "seconds 5", "tap Gramophone", "seconds 3");
		Assert.Equal("DadDancingState", dad.GetState());
		Run("seconds 2");
		Assert.Equal(girl.innerAnchor, girl.transform.position);
		Run("seconds 8");
		Assert.Equal(girl.outerAnchor, girl.transform.position);
		Assert.Equal("IdleState", girl.GetState());
	}
}
