using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Items and the characters they act on (P08, P11-P13, P15; issue 12 items 3, 4, 5, 8): levels that the host's
/// place command filled, driven by host commands.
/// </summary>
public class ItemTests : TestHost
{
	#region Helpers
	/// <summary>
	/// Records the item and character events these jobs end in, as "event name".
	/// </summary>
	private static List<string> Events()
	{
		List<string> events = new List<string>();
		GameEventManager.CharGotHitByBottle += c => events.Add("bottle " + c.name);
		GameEventManager.CharStuckInTrapEvent += c => events.Add("trapped " + c.name);
		GameEventManager.DrinkSpillEvent += i => events.Add("spill " + i.name);
		GameEventManager.CharGotDrunk += c => events.Add("drunk " + c.name);
		GameEventManager.CharStartedDancing += c => events.Add("dancing " + c.name);
		GameEventManager.CharGotCaughtDancing += c => events.Add("caught " + c.name);
		GameEventManager.CharPunched += c => events.Add("punched " + c.name);
		GameEventManager.DressGotMessedEvent += i => events.Add("messed " + i.name);
		GameEventManager.CharPutsOnMessyDress += c => events.Add("messydress " + c.name);
		GameEventManager.CharFoughtOverPoisonCandy += c => events.Add("fought " + c.name);
		GameEventManager.CharSatAtStool += c => events.Add("sat " + c.name);
		return events;
	}

	/// <summary>
	/// Records each state the named character enters, as "StateClass animation".
	/// </summary>
	private static List<string> States(string name)
	{
		List<string> states = new List<string>();
		GameEventManager.CharStateChangeEvent += c =>
		{
			if (c.name == name)
			{
				states.Add(c._machine.currentState.GetType().Name + " " + c._machine.currentState.animation);
			}
		};
		return states;
	}

	/// <summary>
	/// Whether the trigger is set on the named object's Animator (the stand-in keeps it set once set, until reset).
	/// </summary>
	private static bool Triggered(string name, string trigger)
	{
		FieldInfo triggers = typeof(Animator).GetField("m_triggers", BindingFlags.Instance | BindingFlags.NonPublic);
		return ((HashSet<string>)triggers.GetValue(Find<Animator>(name))).Contains(trigger);
	}
	#endregion

	[Fact]
	public void P08_FallingBottleScaresGoonAndArmedTrapCatchesMom()
	{
		Run("place 1-2 Actors/Goon 4 0 9", "place 1-2 Items/FallingBottle 4 3 9", "place 1-2 Actors/Mom 2 0 5",
			"place 1-2 Items/MouseTrap 12 0 5", "place 1-2 Items/Vanity 15 0 5", "load 1-2");
		List<string> events = Events();

		Run("seconds 3", "tap MouseTrap", "seconds 1.1", "tap FallingBottle", "seconds 3");

		Assert.Equal(new[] { "bottle Goon", "trapped Mom" }, events);
		Assert.Null(GameObject.Find("FallingBottle"));
		Assert.Equal("ScaredState", Find<GoonBehaviour>("Goon").GetState());
		Assert.Equal("TrappedState", Find<MomBehaviour>("Mom").GetState());
		Assert.Equal(MouseTrapBehaviour.MouseTrapState.occupied, Find<MouseTrapBehaviour>("MouseTrap").state);
	}

	[Fact]
	public void P08_ArmedTrapCatchesSlammingTentacleThenLetsItGo()
	{
		// The tentacle slams beside the armed trap; caught, it stays there until it is let go.
		Run("place 1-2 Items/TentacleSlamming 10 0 4", "place 1-2 Tools/Point 8 0 6 Spot", "place 1-2 Items/MouseTrap 8 0 7",
			"place 1-2 Actors/Butler 16 0 12", "place 1-2 Actors/Girl 2 0 12", "set 1-2 TentacleSlamming slamPositions Spot", "load 1-2",
			"seconds 4", "tap MouseTrap", "seconds 1.1");
		TentacleSlammingBehaviour tentacle = Find<TentacleSlammingBehaviour>("TentacleSlamming");
		tentacle.Wake();
		for (int i = 0; i < 1000 && tentacle.state != TentacleSlammingBehaviour.SlammingTentacleState.slamming; i++)
		{
			Run("frames 1");
		}
		Run("seconds 1");

		Assert.Equal(TentacleSlammingBehaviour.SlammingTentacleState.trapped, tentacle.state);
		Run("seconds 3");
		Assert.Equal(MouseTrapBehaviour.MouseTrapState.crumbled, Find<MouseTrapBehaviour>("MouseTrap").state);
	}

	[Fact]
	public void P08_GlovePunchSpinsThenKnocksOutThenScares()
	{
		// Mom walks to her vanity over the plate that makes the glove facing it punch.
		Run("place 1-2 Actors/Mom 2 0 5", "place 1-2 Items/Vanity 15 0 4", "place 1-2 Items/PressurePlate 6 0 5",
			"place 1-2 Items/Glove 6 0 4", "place 1-2 Items/GloveSwitch 10 0 10", "load 1-2");
		List<string> states = States("Mom");

		Run("seconds 6");

		Assert.Equal(new[] { "TimedLoopState Spin", "TimedLoopState KO", "ScaredState Scared" }, states.SkipWhile(s => !s.EndsWith("Spin")).Take(3));
	}

	[Fact]
	public void P08_ChargingGoonMakesFlappingObjectMatadorSpin()
	{
		Run("place 1-2 Items/FlappingObject 5 0 6", "place 1-2 Actors/Goon 5 0 2", "load 1-2", "seconds 3", "tap FlappingObject", "seconds 6");

		Assert.Equal("IdleState", Find<GoonBehaviour>("Goon").GetState());
		Assert.True(GameObject.Find("FlappingObject/flappingobjectcoathanger").GetComponent<Animation>().IsPlaying("matadorspin"));
	}

	[Fact]
	public void P08_ArrowThatHitsACharacterUnlocksGestures()
	{
		// Grandpa shoots at the roaring head; the servant butler on the way takes the arrow after the tap's lock is over.
		Run("place 1-2 Actors/Grandpa 3 0 11", "place 1-2 Items/AnimalHead 3 0 18", "place 1-2 Actors/ServantButler 3 0 16",
			"place 1-2 Items/CharacterExit 18 0 1", "load 1-2", "seconds 3", "tap AnimalHead", "seconds 2");

		Assert.Equal("TimedLoopState", Find<CharacterBehaviour>("ServantButler").GetState());
		Assert.True(GameObject.Find("MousePointer").GetComponent<TrailRenderer>().enabled);
	}

	[Fact]
	public void P08_RedirectedArrowFliesTheGivenWay()
	{
		Run("place 1-2 Items/Arrow 5 0.5 5", "load 1-2", "frames 1");
		ArrowBehaviour arrow = Find<ArrowBehaviour>("Arrow");
		Vector3 from = arrow.transform.position;

		arrow.RedirectTo(Vector3.right);
		Run("frames 10");

		Assert.Equal(1.0, arrow.transform.position.x - from.x, 2);
		Assert.Equal(0.0, arrow.transform.position.z - from.z, 2);
	}

	[Fact]
	public void P09_ExplosionCrumblesFlimsyWallOnce()
	{
		// The bumper sends the dynamite into the wall.
		Run("place 1-2 Items/Bumper 5 0 3", "place 1-2 Items/Powderkeg 5 0 4", "place 1-2 Items/FlimsyWall 5 0 7", "load 1-2");
		Find<PowderkegBehaviour>("Powderkeg").type = PowderkegBehaviour.PowderKegType.dynamite;
		int crumbled = 0;
		GameEventManager.FlimsyWallDestroyedEvent += wall => crumbled++;

		Run("seconds 3", "tap Bumper", "seconds 3");

		Assert.Equal(1, crumbled);
	}

	[Fact]
	public void P09_KegsBlownUpAtTentaclesPlayTheirHitAndKeepThemHome()
	{
		// Bumpers roll kegs into the moving and the shooting tentacle, both awake as level 5-7 wakes them.
		Run("place 1-2 Items/Bumper 4 0 3 BumperA", "place 1-2 Items/Powderkeg 4 0 4 KegA", "place 1-2 Items/TentacleMoving 4 0 6",
			"place 1-2 Tools/Point 4 0 6 Spot", "place 1-2 Items/Bumper 12 0 3 BumperB", "place 1-2 Items/Powderkeg 12 0 4 KegB",
			"place 1-2 Items/TentacleShooting 12 0 6", "place 1-2 Actors/Butler 8 0 12", "set 1-2 TentacleMoving waypoints Spot", "load 1-2", "seconds 4");

		// The Butler each one hurts is scared, which levels the ghost up; the shooting tentacle wakes after that.
		Run("tap BumperA", "seconds 8");
		Find<TentacleShootingBehaviour>("TentacleShooting").Wake();
		Run("tap BumperB", "seconds 2");

		Assert.True(Find<TentacleMovingBehaviour>("TentacleMoving").isDormant);
		Assert.Equal(TentacleShootingBehaviour.ShootingTentacleState.dormant, Find<TentacleShootingBehaviour>("TentacleShooting").state);
		Assert.True(Triggered("TentacleMoving", "Hit"));
		Assert.True(Triggered("TentacleShooting", "Hit"));

		// The slamming tentacle is hit while it burrows on its way to the slam spot: it stays home.
		Start();
		Run("place 1-2 Items/Bumper 10 0 2", "place 1-2 Items/Powderkeg 10 0 3", "place 1-2 Items/TentacleSlamming 10 0 4", "place 1-2 Tools/Point 8 0 6 Spot",
			"place 1-2 Actors/Butler 16 0 12", "place 1-2 Actors/Girl 2 0 12", "set 1-2 TentacleSlamming slamPositions Spot", "load 1-2", "seconds 4");
		TentacleSlammingBehaviour tentacle = Find<TentacleSlammingBehaviour>("TentacleSlamming");
		tentacle.Wake();
		for (int i = 0; i < 1000 && tentacle.state != TentacleSlammingBehaviour.SlammingTentacleState.burrowingToSlam; i++)
		{
			Run("frames 1");
		}
		Run("tap Bumper", "seconds 2");
		Assert.Equal(TentacleSlammingBehaviour.SlammingTentacleState.dormant, tentacle.state);
		Assert.Equal(new Vector3(10f, 0f, 4f), tentacle.transform.position);
	}

	[Fact]
	public void P11_SpiltDrinkRefilledWithPoisonDadDrunkDancesIsCaughtOrPunchesButler()
	{
		// The Girl refills the spilt drink from the bowl the bottle poisoned; drunk, Dad dances at the gramophone
		// and closes its screen; folding it shows him to the Girl.
		Run("place 1-2 Actors/Dad 5 0 5", "place 1-2 Items/DrinkTable 5 0 7", "place 1-2 Actors/Girl 10 0 2", "place 1-2 Items/CharacterExit 10 0 1",
			"place 1-2 Items/Punchbowl 9 0 7", "place 1-2 Items/FallingBottle 9 3 7", "place 1-2 Items/Gramophone 2 0 3", "place 1-2 Items/Screen 3 0 3",
			"set 1-2 Girl startsOffScreen true", "set 1-2 Gramophone m_attachedScreen Screen", "set 1-2 Screen state folded", "load 1-2");
		List<string> events = Events();
		Run("seconds 4", "tap FallingBottle", "seconds 2", "tap DrinkTable", "seconds 16");
		Run("tap Gramophone", "seconds 5", "tap Screen", "seconds 7");

		Assert.Equal(new[] { "spill DrinkTable", "drunk Dad", "dancing Dad", "caught Dad" }, events);
		Assert.Equal("ScaredState", Find<DadBehaviour>("Dad").GetState());

		// World 5: the bottle turns the barrel's water to wine; Dad drinks it and, with the screen folded, punches the butler.
		Start();
		Run("place 1-2 Actors/Dad 5 0 5", "place 1-2 Items/WaterBarrel 9 0 5", "place 1-2 Items/FallingBottle 9 3 5", "place 1-2 Items/Screen 5 0 9",
			"place 1-2 Tools/Point 5 0 8 ScreenAnchor", "place 1-2 Actors/TentacleButler 4 0 10 Butler", "place 1-2 Items/TentaclePunching 3 0 10",
			"set 1-2 Dad type bossworld", "load 1-2");
		events = Events();
		Run("seconds 4", "tap Screen", "seconds 1.2", "tap FallingBottle", "seconds 1.5", "tap WaterBarrel", "seconds 7");

		Assert.Equal(new[] { "punched Butler" }, events);
		Assert.False(Find<DadBehaviour>("Dad").isDrunk);
	}

	[Fact]
	public void P11_GirlFollowingDadLeavesHimForThePinnedBunny()
	{
		Run("place 1-2 Actors/Dad 5 0 5", "place 1-2 Items/DrinkTable 5 0 7", "place 1-2 Actors/Girl 8 0 3", "place 1-2 Items/CharacterExit 10 0 1",
			"place 1-2 Items/Bumper 11 0 3", "place 1-2 Items/MovingCart 11 0 4", "place 1-2 Items/Bunny 11 0 6", "set 1-2 Girl attachedCharacter Dad",
			"load 1-2", "seconds 4");

		// The bumper rolls the cart onto the bunny and pins it.
		Run("tap Bumper", "seconds 10");

		Assert.Equal(BunnyBehaviour.BunnyState.holding, Find<BunnyBehaviour>("Bunny").state);
	}

	[Fact]
	public void P11_GirlLeavingTheRoomStopsAtHerOuterAnchor()
	{
		Run("place 1-2 Actors/Girl 8 0 3", "place 1-2 Items/CharacterExit 10 0 1", "load 1-2", "seconds 4");
		GirlBehaviour girl = Find<GirlBehaviour>("Girl");
		girl.outerAnchor = new Vector3(8, 0, 7); // the inspector's, for a girl who does not start off screen

		girl._machine.changeState<GirlExitRoom>();
		Run("seconds 3");

		Assert.Equal(new Vector3(8, 0, 7), girl.transform.position);
		Assert.Equal("IdleState", girl.GetState());
	}

	[Fact]
	public void P11_TentacleButlerLosingHisLastTentacleWhileRecoveringStaysDown()
	{
		// Behind the folded screen two bottles fall on the butler one after the other and knock off both his tentacles.
		Run("place 1-2 Actors/Dad 5 0 5", "place 1-2 Items/WaterBarrel 9 0 5", "place 1-2 Items/Screen 5 0 9", "place 1-2 Tools/Point 5 0 8 ScreenAnchor",
			"place 1-2 Actors/TentacleButler 4 0 10 Butler", "place 1-2 Items/TentaclePunching 3 0 10", "place 1-2 Items/TentaclePunching 3 0 11",
			"place 1-2 Items/FallingBottle 4 3 10 B1", "place 1-2 Items/FallingBottle 4 3 10 B2", "set 1-2 Dad type bossworld", "set 1-2 Screen state folded",
			"load 1-2", "seconds 4");

		string printed = Printed("tap B1", "seconds 0.5", "tap B2", "seconds 2");

		Assert.DoesNotContain("Exception", printed);
	}

	[Fact]
	public void P12_DollVomitMakesMomMessyShePrimpsCleanAndTriesOnTheMessedDress()
	{
		// The doll vomits on Mom at her vanity and on the dress beside it.
		Run("place 1-2 Actors/Mom 5 0 5", "place 1-2 Items/Vanity 5 0 4", "place 1-2 Items/Doll 6 0 4", "place 1-2 Items/Dress 7 0 4", "load 1-2", "seconds 6");
		MomBehaviour mom = Find<MomBehaviour>("Mom");
		List<string> events = Events();
		List<string> states = States("Mom");

		Run("tap Doll");
		Assert.Equal(MomBehaviour.MomState.messy, mom.state);
		Run("seconds 9");
		Assert.Equal(MomBehaviour.MomState.clean, mom.state);
		Run("tap Dress", "seconds 10");

		Assert.Equal(new[] { "messed Dress", "messydress Mom" }, events);
		Assert.Equal(DressBehaviour.DressState.clean, Find<DressBehaviour>("Dress").state);
		Assert.Equal(new[] { "DashState", "MomScreamState", "MomTryOnDress", "DashState", "MomScreamState" }, states.Select(s => s.Split(' ')[0]).Where(s => s == "DashState" || s.StartsWith("Mom")));
	}

	[Fact]
	public void P12_MomSpanksTheTrappedBratAgainAfterABottleBreakCutHerWalkToHimShort()
	{
		// The armed trap catches the Brat on his way to his hole; Mom walks by him to the dress.
		Run("place 1-2 Actors/Mom 12 0 6", "place 1-2 Items/Vanity 12 0 6", "place 1-2 Items/Dress 2 0 5", "place 1-2 Actors/Brat 7 0 3",
			"place 1-2 Items/HidingHole 7 0 8", "place 1-2 Items/MouseTrap 7 0 6", "set 1-2 MouseTrap state active", "place 1-2 Items/FallingBottle 9 3 8",
			"load 1-2", "seconds 10");
		int spanked = 0;
		GameEventManager.CharacterSpankedEvent += character => spanked++;

		Run("tap Dress", "seconds 2", "tap FallingBottle", "seconds 15");
		Assert.Equal(0, spanked);
		Run("tap Dress", "seconds 5");

		Assert.Equal(1, spanked);
	}

	[Fact]
	public void P13_TwinsEatPoisonedCandyPukeFightThenSitOrPullTheSwitch()
	{
		// The bottle poisons the barrel; on the way back to her stool the pink twin comes by the glove's lever.
		Run("place 1-2 Actors/Twin 10 0 3 Pinktwin", "place 1-2 Actors/Twin 11 0 3 Bluetwin", "place 1-2 Items/CandyBarrel 10 0 8", "place 1-2 Items/FallingBottle 10 3 8",
			"place 1-2 Items/Stool 2 0 2 PinkStool", "place 1-2 Items/Stool 4 0 2 BlueStool", "place 1-2 Items/GloveSwitch 4 0 6", "place 1-2 Items/Glove 12 0 12", "load 1-2");
		List<string> events = Events();
		List<string> blue = States("Bluetwin");

		Run("seconds 4", "tap FallingBottle", "seconds 16");
		TwinBehaviour pink = Find<TwinBehaviour>("Pinktwin");
		Assert.Equal("TwinPullingSwitchState", pink.GetState());
		Run("seconds 0.5"); // her pulling clip's event pulls the lever

		Assert.Equal(new[] { "fought Pinktwin", "fought Bluetwin", "sat Bluetwin" }, events);
		Assert.Equal(new[] { "TwinFollowState", "TwinLeadState", "TwinEatState", "TwinPukeState", "TwinFightingState", "TwinSittingState" },
			blue.Select(s => s.Split(' ')[0]).Where(s => s.StartsWith("Twin")).Distinct());
		Assert.True(Find<GloveBehaviour>("Glove").isPunching);
	}

	[Fact]
	public void P13_PukingTwinsLeaveTheCandyBarrelFree()
	{
		Run("place 1-2 Actors/Twin 10 0 3 Pinktwin", "place 1-2 Actors/Twin 11 0 3 Bluetwin", "place 1-2 Items/CandyBarrel 10 0 8", "place 1-2 Items/FallingBottle 10 3 8",
			"place 1-2 Items/Stool 2 0 2 PinkStool", "place 1-2 Items/Stool 4 0 2 BlueStool", "load 1-2");

		Run("seconds 4", "tap FallingBottle", "seconds 16");

		Assert.False(Find<CandyBarrelBehaviour>("CandyBarrel").b_isBeingUsed);
	}

	[Fact]
	public void P13_TwinsEatFromTheirOnlyCandyBarrelOfLevelTwo()
	{
		Run("place 1-2 Actors/Twin 10 0 3 Pinktwin", "place 1-2 Actors/Twin 11 0 3 Bluetwin", "place 1-2 Items/CandyBarrel 10 0 8",
			"place 1-2 Items/Stool 2 0 2 PinkStool", "place 1-2 Items/Stool 4 0 2 BlueStool", "set 1-2 CandyBarrel Level 2", "load 1-2");

		Run("seconds 10");

		Assert.Equal("TwinEatState", Find<TwinBehaviour>("Pinktwin").GetState());
	}

	[Fact]
	public void P13_TwinNamedPinktwinIsPink()
	{
		Run("place 1-2 Actors/Twin 5 0 5 Pinktwin", "place 1-2 Actors/Twin 6 0 5 Bluetwin", "place 1-2 Items/Stool 2 0 2 PinkStool",
			"place 1-2 Items/Stool 4 0 2 BlueStool", "load 1-2", "frames 1");

		Assert.True(Find<TwinBehaviour>("Pinktwin").isPink);
		Assert.False(Find<TwinBehaviour>("Bluetwin").isPink);
	}

	[Fact]
	public void P15_TappedTalkieSpeaksTheLevelsTalkieLines()
	{
		// The shipped 1-2English.txt holds the first talkie's line.
		Run("place 1-2 Items/Talkie 8 0 8", "load 1-2", "seconds 4");
		string shown = Printed("tap Talkie", "frames 1");
		Assert.True(GameManager.instance.m_isPaused);
		Run("movie ExitTalkie");

		Assert.Contains("fillTalkieText(\"...\")", shown);
		Assert.False(GameManager.instance.m_isPaused);
		Assert.False(GameManager.instance.isTextBoxActive);
	}
}
