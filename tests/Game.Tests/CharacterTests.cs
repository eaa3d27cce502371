using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The characters' jobs: the Maid with rats, rat holes and mouse traps (P14), the servant butler relighting
/// candles (P25), and the states of the Brat, Grandpa, Goon, Maid and Butler (P26).
/// </summary>
public class CharacterTests : TestHost
{
	[Fact]
	public void P14_RatFromTappedHoleScaresMaidAndSheFreesTrappedGoon()
	{
		Run("place 1-3 Actors/Maid 5 0 5", "place 1-3 Items/RatHoleWithRat 2 0 5", "place 1-3 Items/RatHole 8 0 5",
			"place 1-3 Actors/Goon 1 0 15", "place 1-3 Items/Chest 17 0 15", "place 1-3 Items/MouseTrap 14 0 15", "load 1-3");
		int scaredByRat = 0;
		GameEventManager.CharScaredByRat += character => scaredByRat++;
		// The trap is armed on the Goon's way to the chest; the rat runs from its hole to the tapped one, past the Maid.
		Run("seconds 3", "tap MouseTrap", "seconds 1.1", "tap RatHole", "seconds 2");
		Assert.Equal(1, scaredByRat);
		Assert.Equal(RatHoleBehaviour.RatHoleState.crumbled, Find<RatHoleBehaviour>("RatHoleWithRat").state);
		Assert.True(Find<RatHoleBehaviour>("RatHole").hasRat);
		Run("seconds 9");
		Assert.Equal(MouseTrapBehaviour.MouseTrapState.crumbled, Find<MouseTrapBehaviour>("MouseTrap").state);
		Assert.Equal("IdleState", Find<GoonBehaviour>("Goon").GetState());
		Assert.True(Find<MaidBehaviour>("Maid").distanceTo(GameObject.Find("MouseTrap")) < 0.5f);
	}

	[Fact]
	public void P14_FirecrackerOnFreeRatBlowsItUp()
	{
		Run("place 1-3 Items/RatHoleWithRat 2 0 5", "place 1-3 Items/RatHole 8 0 5", "load 1-3", "seconds 3", "tap RatHole", "seconds 0.5");
		// What BratCrackerState does to a rat in reach, here to one no trap ever held.
		Find<RatBehaviour>("Rat").SetCracker();
		Run("seconds 1.1", "tap Rat", "frames 1");
		Assert.Null(GameObject.Find("Rat"));
	}

	[Fact]
	public void P25_ServantButlerRelightsNextStageOfCandles()
	{
		Run("place 1-2 Actors/ServantButler 18 0 2", "place 1-2 Items/CharacterExit 18 0 1", "place 1-2 Items/CurtainedWindow 10 0 5",
			"place 1-2 Items/Light 10 0 6", "place 1-2 Items/LightStage2 14 0 10", "place 1-2 Actors/Maid 4 0 5", "place 1-2 Items/RatTail 4 0 6", "load 1-2");
		ServantButlerBehaviour butler = Find<ServantButlerBehaviour>("ServantButler");
		// The opened window snuffs the only stage-1 candle; the Maid's rat tail scare then ends a HUD skull animation.
		Run("seconds 3", "tap CurtainedWindow", "seconds 1", "tap RatTail");
		for (int i = 0; i < 1000 && butler.GetState() != "ButlerLightCandleState"; i++)
		{
			Run("frames 1");
		}
		Assert.Equal("StareAtState", Find<MaidBehaviour>("Maid").GetState());
		Run("seconds 0.5"); // half his CandleOn clip, whose event lights it
		Assert.True(Find<LightBehaviour>("LightStage2").isLit());
		Run("seconds 12");
		Assert.Equal(ServantButlerBehaviour.ServantButlerState.idle, butler.state);
		Assert.Equal("IdleState", Find<MaidBehaviour>("Maid").GetState());
	}

	[Fact]
	public void P26_BratGrandpaGoonMaidAndButlerRunTheirStates()
	{
		Run("place 1-2 Actors/Brat 2 0 2", "place 1-2 Items/HidingHole 2 0 6", "place 1-2 Actors/Maid 6 0 2", "place 1-2 Items/Cobweb 6 0 6",
			"place 1-2 Actors/Goon 10 0 2", "place 1-2 Items/Chest 10 0 6", "place 1-2 Items/CurtainedWindow 14 0 4", "place 1-2 Items/Powderkeg 14 0 5",
			"place 1-2 Items/TentacleShooting 14 0 8", "place 1-2 Actors/Butler 17 0 8",
			"place 1-2 Actors/Grandpa 3 0 11", "place 1-2 Items/Bumper 3 0 10", "place 1-2 Items/AnimalHead 3 0 14", "load 1-2");
		HashSet<string> states = new HashSet<string>();
		GameEventManager.CharStateChangeEvent += character => states.Add(character.name + " " + character.GetState());
		// Grandpa shoots at the roaring head, then the bumper backs him off his post.
		Run("seconds 3", "tap AnimalHead", "seconds 1");
		Assert.NotNull(GameObject.FindWithTag("arrow"));
		// The window calls the looting Goon and pushes the keg into the tentacle, which blows up and hurts the Butler.
		Run("seconds 5", "tap Bumper", "seconds 1.1", "tap CurtainedWindow", "seconds 14");
		Assert.Superset(new HashSet<string> { "Brat GoIntoHidingState", "Maid CleaningAnchorState", "Goon GoonCloseWindowState",
			"Grandpa ArrowShootingState", "Grandpa GrandpaMovingToAnchorState", "Grandpa GrandpaPatrolTurnState", "Butler ScaredState" }, states);
		Assert.Equal(HidingHoleBehaviour.HidingHoleState.occupied, Find<HidingHoleBehaviour>("HidingHole").state);
		Assert.Equal(CurtainedWindowBehaviour.CurtainedWindowState.closed, Find<CurtainedWindowBehaviour>("CurtainedWindow").state);
		// The window shut once, he is back at the chest.
		Assert.Equal("GoonTryToLootState", Find<GoonBehaviour>("Goon").GetState());
	}
}
