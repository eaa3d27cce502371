using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs in a level (P01-P10), on level 1-2 filled by the host's place command and played by host commands.
/// </summary>
public class LevelTests : TestHost
{
	#region Helpers
	/// <summary>
	/// Places the objects ("Items/Bumper 3 0 3 [Name]") into 1-2 and loads it; they start on the next frame.
	/// </summary>
	private void Load(params string[] placed)
	{
		Run(placed.Select(p => "place 1-2 " + p).ToArray());
		Run("load 1-2");
	}

	/// <summary>
	/// Loads 1-2 with the objects and plays past the intro.
	/// </summary>
	private void Play(params string[] placed)
	{
		Load(placed);
		Run("seconds 4");
	}

	/// <summary>
	/// Runs frames until done holds, at most for the seconds; eachFrame runs before every frame.
	/// </summary>
	private void RunUntil(Func<bool> done, float seconds, Action eachFrame = null)
	{
		for (float end = Time.time + seconds; !done() && Time.time < end;)
		{
			eachFrame?.Invoke();
			Run("frames 1");
		}
	}

	/// <summary>
	/// From now on, each state change: character, new state, time.
	/// </summary>
	private static List<Tuple<string, string, float>> RecordStates()
	{
		List<Tuple<string, string, float>> log = new List<Tuple<string, string, float>>();
		GameEventManager.CharStateChangeEvent += c => log.Add(Tuple.Create(c.name, c.GetState(), Time.time));
		return log;
	}

	private static string[] StatesOf(List<Tuple<string, string, float>> log, string name)
	{
		return log.Where(e => e.Item1 == name).Select(e => e.Item2).ToArray();
	}

	/// <summary>
	/// Makes the item the character's anchor (an inspector field).
	/// </summary>
	private static void Anchor(CharacterBehaviour character, string item)
	{
		character.m_AnchorObject = GameObject.Find(item);
	}
	#endregion

	[Fact]
	public void P01_LevelBootRegistersCharactersItemsTalkiesAchievements()
	{
		Load("Actors/Mom 8 0 5", "Actors/Maid 5 0 5", "Items/Bumper 3 0 3", "Items/Broom 6 0 3", "Items/Talkie 10 0 3");
		Run("frames 3");

		Assert.Equal(new[] { "Maid", "Mom" }, Level.levelcharacters.Keys.OrderBy(k => k));
		Assert.Equal(new[] { "Broom", "Bumper", "Talkie" }, Level.levelitems.Select(i => i.name).OrderBy(n => n));
		Assert.Equal(1, Find<TalkieBehaviour>("Talkie").index);
		Assert.Equal(new[] { "ACH_1-2_DOUBLE_BOTTLE", "ACH_1-2_RAT_TRAP", "ACH_1-2_TWO_BUMPERS_IN_A_ROW" }, Level.achievements.Select(a => a.ID));
		Assert.Equal("ACH_1-2_RAT_TRAP/Rat Trap/Catch a rat in a mouse trap./10/0/False", PlayerPrefs.GetString("ACH_1-2_RAT_TRAP"));
	}

	[Fact]
	public void P02_IntroHouseBoxesZoomThenPlay()
	{
		UseText("1-2English.txt", "_HOUSE_BOX_1_\nWelcome\n_HOUSE_BOX_2_\nBoo\n");
		Load("Actors/Mom 8 0 5");
		Run("frames 3", "movie ExitTalkie");
		Assert.Equal(LevelBehaviour.WMLevelState.showingintrotextboxes, Level.state);
		Run("movie ExitTalkie");
		List<LevelBehaviour.WMLevelState> states = new List<LevelBehaviour.WMLevelState> { LevelBehaviour.WMLevelState.showingintrotextboxes };
		bool frozenInZoom = false;
		RunUntil(() => Level.state == LevelBehaviour.WMLevelState.playing, 4f, () =>
		{
			if (Level.state != states.Last()) states.Add(Level.state);
			frozenInZoom |= Level.state == LevelBehaviour.WMLevelState.introzoom && Find<CharacterBehaviour>("Mom").FROZEN;
		});

		Assert.Equal(new[] { LevelBehaviour.WMLevelState.showingintrotextboxes, LevelBehaviour.WMLevelState.intro, LevelBehaviour.WMLevelState.introzoom }, states);
		Assert.Equal(LevelBehaviour.WMLevelState.playing, Level.state);
		Assert.True(frozenInZoom);
		Assert.False(Find<CharacterBehaviour>("Mom").FROZEN || Level.isPaused());
		Assert.Equal(60f, Camera.main.fieldOfView);
	}

	[Fact]
	public void P03_TapRunsOnTapOnlyAtGhostLevelUnlockedAndClickable()
	{
		Run("set 1-2 High Level 2", "set 1-2 Off clickable false");
		Play("Items/Bumper 5 0 5", "Items/Bumper 8 0 5 Other", "Items/Bumper 11 0 5 High", "Items/Bumper 14 0 5 Off");
		List<string> tapped = new List<string>(), bumped = new List<string>();
		GameEventManager.ItemTappedEvent += item => tapped.Add(item.name);
		GameEventManager.BumperEvent += item => bumped.Add(item.name);

		// Other is tapped while the bumping Bumper holds the gesture lock, then once it is released.
		Run("tap High", "tap Off", "tap Bumper", "tap Other", "seconds 1.1", "tap Other");

		Assert.Equal(new[] { "High", "Bumper", "Other" }, tapped);
		Assert.Equal(new[] { "Bumper", "Other" }, bumped);
	}

	[Fact]
	public void P03_TappedTikisFireballsTurnTheOtherTikiRoundEachTime()
	{
		// The fire-spitting tiki's balls light the tiki in front, which turns half round each time and frees the gestures.
		Run("set 1-2 TikiA shootsFire true");
		Play("Items/Tiki 5 0 5 TikiA", "Items/Tiki 5 0 8 TikiB");
		TikiBehaviour tiki = Find<TikiBehaviour>("TikiB");

		Run("tap TikiA", "seconds 6");
		Assert.Equal(180f, tiki.transform.eulerAngles.y);
		Run("tap TikiA", "seconds 6");

		Assert.Equal(TikiBehaviour.TikiState.idle, tiki.state);
		Assert.Equal(0f, tiki.transform.eulerAngles.y);
		Assert.False(Level.isPaused());
	}

	[Fact]
	public void P03_TikiSpitballFlyingThroughAPauseLandsAndGoes()
	{
		// The game is paused while the ball flies; after the pause it hits the wall, drops and is gone 0.3 s later.
		Play("Items/Tiki 5 0 5", "Items/FlimsyWall 5 0 9");
		Run("tap Tiki", "frames 10", "click 1000 740", "frames 1", "seconds 3", "movie SFIn_Unpause", "seconds 1");

		Assert.Null(GameObject.Find("Spitball"));
	}

	[Fact]
	public void P03_UsableCartShowsItCanBeTapped()
	{
		Load("Items/MovingCart 5 0 5");
		Run("frames 2");

		Assert.Equal(1f, GameObject.Find("MovingCart/movingcartchina").renderer.material.GetFloat("_EffectAmount"));
	}

	[Fact]
	public void P04_SequenceFreezesOthersUntilAwaitedState()
	{
		Play("Actors/Goon 4 0 4", "Actors/Mom 12 0 4", "Items/FlappingObject 8 0 8", "Items/Bumper 14 0 8");
		CharacterBehaviour goon = Find<CharacterBehaviour>("Goon"), mom = Find<CharacterBehaviour>("Mom");
		ItemBehaviour bumper = Find<ItemBehaviour>("Bumper");

		// The Goon walks to his charge point, hoofs, then charges: the sequence awaits his ChargeState.
		Run("tap FlappingObject", "frames 1");
		Assert.True(mom.FROZEN && bumper.FROZEN && Level.isPaused() && !goon.FROZEN);
		RunUntil(() => goon.GetState() == "ChargeState", 10f);
		Assert.False(mom.FROZEN || bumper.FROZEN);
		Run("seconds 2");
		Assert.Equal("IdleState", goon.GetState());
		Assert.False(Level.isPaused());
	}

	[Fact]
	public void P04_SequenceLeavesItsOwnItemsUnfrozen()
	{
		// Dad spills the drink; the Girl's refill sequence holds her and the drink table, and freezes the rest.
		Play("Actors/Dad 5 0 5", "Items/DrinkTable 5 0 7", "Actors/Girl 10 0 2", "Items/Punchbowl 9 0 7", "Items/CharacterExit 10 0 1");
		Run("tap DrinkTable");
		RunUntil(() => Find<CharacterBehaviour>("Girl").GetState() == "MovingToState", 3f);

		Assert.True(Find<ItemBehaviour>("Punchbowl").FROZEN);
		Assert.False(Find<ItemBehaviour>("DrinkTable").FROZEN);
	}

	[Fact]
	public void P04_TwoSequencesAwaitingOneStateEndTogether()
	{
		Play("Actors/Mom 4 0 4", "Actors/Maid 8 0 4");
		CharacterBehaviour mom = Find<CharacterBehaviour>("Mom");
		Level.sequencer.StartSequence("Mom", "TimedLoopState", new[] { mom.gameObject });
		Level.sequencer.StartSequence("Mom", "TimedLoopState", new[] { mom.gameObject });

		mom._machine.changeState<TimedLoopState>("KO", "_KO", 1f);

		Assert.False(Find<CharacterBehaviour>("Maid").FROZEN || Level.isPaused());
	}

	[Fact]
	public void P04_GesturesUnlockPastDestroyedHolders()
	{
		Play("Items/Bumper 4 0 4 A", "Items/Bumper 8 0 4 B");
		Level.lockGestures(GameObject.Find("A"));
		Level.lockGestures(GameObject.Find("B"));
		UnityEngine.Object.Destroy(GameObject.Find("A"));
		UnityEngine.Object.Destroy(GameObject.Find("B"));
		Run("frames 1");
		bool unlocked = false;
		GameEventManager.GesturesUnlocked += () => unlocked = true;

		Level.unlockGestures(Level.gameObject);

		Assert.True(unlocked);
	}

	[Fact]
	public void P05_QueuedStatesRunAndCharacterWalksRoundBlockedCell()
	{
		Play("Actors/Butler 4 0 4", "Items/Bumper 6 0 4 Block");
		CharacterBehaviour butler = Find<CharacterBehaviour>("Butler");
		List<Tuple<string, string, float>> log = RecordStates();
		Vector3 target = new Vector3(8f, 0f, 4f), blocked = new Vector3(6f, 0f, 4f);

		butler._machine.changeState<TurnState>(target);
		butler._machine.AddToQueue<MovingToState>(target);
		butler._machine.AddToQueue<TimedLoopState>("KO", "_KO", 1f);
		float nearest = float.MaxValue;
		RunUntil(() => butler.GetState() == "IdleState", 10f, () => nearest = Mathf.Min(nearest, Vector3.Distance(butler.transform.position, blocked)));

		Assert.Equal(new[] { "TurnState", "MovingToState", "TimedLoopState", "IdleState" }, StatesOf(log, "Butler"));
		Assert.True(nearest >= 1f);
		Assert.Equal(target, butler.transform.position);
	}

	[Fact]
	public void P05_FallbackIdlePopsAndSelfPoppingInterruptResumesTheQueue()
	{
		Play("Actors/Butler 4 0 4");
		CharacterBehaviour butler = Find<CharacterBehaviour>("Butler");
		// The queue runs out into the idle fallback, which pops like any state.
		butler._machine.changeState<TimedLoopState>("KO", "_KO", 0.5f);
		Run("seconds 1");
		butler._machine.popState();
		Assert.Equal("IdleState", butler.GetState());

		// A state that pops as it begins hands back to the state it interrupted, the queue intact.
		butler._machine.changeState<TimedLoopState>("KO", "_KO", 1f);
		butler._machine.AddToQueue<TurnState>(new Vector3(8f, 0f, 4f));
		butler._machine.InterruptState<ReturnToAnchorState>();
		Assert.Equal("TimedLoopState", butler.GetState());
		Assert.Equal(2, butler._machine.GetSizeofStateQueue());
	}

	[Fact]
	public void P05_LookingAtStateDrawsItsSightLineThenPops()
	{
		Play("Actors/Butler 4 0 4", "Items/Bumper 4 0 8", "Items/Bumper 8 0 8 Gone");
		CharacterBehaviour butler = Find<CharacterBehaviour>("Butler");
		GameObject gone = GameObject.Find("Gone");
		UnityEngine.Object.Destroy(gone);
		Run("frames 1");
		List<Tuple<string, string, float>> log = RecordStates();

		butler._machine.changeState<LookingAtState>(GameObject.Find("Bumper"));
		butler._machine.AddToQueue<LookingAtState>(gone);
		RunUntil(() => butler.GetState() == "IdleState", 5f);

		// The line grows a point each 0.1 s up to the bumper, stays a second, then the state pops; a destroyed target gets no line, only the second.
		Assert.Equal(new[] { "LookingAtState", "LookingAtState", "IdleState" }, StatesOf(log, "Butler"));
		Assert.InRange(log[1].Item3 - log[0].Item3, 1.4f, 1.6f);
		Assert.InRange(log[2].Item3 - log[1].Item3, 1f, 1.05f);
	}

	[Fact]
	public void P06_IdleCharacterReturnsToAnchorBarrierSendsBackIdleTextAndMusic()
	{
		UseText("MaidEnglish.txt", "FT_IDLE\nHum hum\n");
		// Each is bumped from its anchor: the Maid into a wall, the Butler into a scare barrier (placed after him,
		// so his own trigger handler has stopped his backing when the barrier calls ReturnToAnchor).
		Load("Actors/Maid 4 0 4", "Items/Bumper 4 0 3 Post", "Items/Bumper 4 0 8 Wall",
			"Actors/Butler 10 0 4", "Items/Bumper 10 0 3 Post2", "Items/ScareBarrier 10 0 8");
		CharacterBehaviour maid = Find<CharacterBehaviour>("Maid"), butler = Find<CharacterBehaviour>("Butler");
		Anchor(maid, "Post");
		Anchor(butler, "Post2");
		Run("seconds 4");
		Assert.True(maid.inIdleLoop && maid.IsNearAnchorinState());
		Assert.Equal("MAID_Idle", GameManager.instance.GetSoundChannelClip("CharacterIdleMusicChannel"));
		List<Tuple<string, string, float>> log = RecordStates();

		Run("tap Post", "seconds 1.1", "tap Post2", "seconds 9");

		foreach (CharacterBehaviour character in new[] { maid, butler })
		{
			List<Tuple<string, string, float>> own = log.Where(e => e.Item1 == character.name).ToList();
			Assert.Equal(new[] { "TurnState", "BackingState", "IdleState", "MovingToState", "IdleState" }, own.Select(e => e.Item2));
			Assert.InRange(own[3].Item3 - own[2].Item3, character == maid ? 5f : 0f, character == maid ? 5.05f : 0f);
			Assert.True(character.IsNearAnchorinState());
		}
		// The idle text comes after 30 s of idle loop, which began when the Maid started back.
		List<FloatingTextManager.FloatingTextBox> boxes = GameManager.instance.GetComponent<FloatingTextManager>().m_activeFloatingTextboxes;
		RunUntil(() => boxes.Any(b => b.owner == maid.gameObject), 30f);
		Assert.Equal("Hum hum", boxes.Single(b => b.owner == maid.gameObject).text);
		Assert.InRange(Time.time - log.First(e => e.Item1 == "Maid" && e.Item2 == "MovingToState").Item3, 29.9f, 30.1f);
		Assert.Equal("MAID_Idle", GameManager.instance.GetSoundChannelClip("CharacterIdleMusicChannel"));
	}

	[Fact]
	public void P07_ScareRaisesSkullWhichFliesToHudAndLevelsGhost()
	{
		Play("Actors/Maid 6 0 6", "Items/FallingBottle 6 3 6");
		List<string> events = new List<string>();
		GameEventManager.FloatingSkullAppeared += (c, t) => events.Add("appeared " + t);
		GameEventManager.GhostSkullParticleFinished += p => events.Add("particle");
		GameEventManager.GhostGainedSkull += () => events.Add("gained " + Level.earnedSkulls);
		GameEventManager.GhostLeveledEvent += () => events.Add("leveled " + Level.ghostLevel);
		GameEventManager.HUDScareAnimationFinishedEvent += () => events.Add("hud");
		GameEventManager.CharScaredEvent += (c, t) => events.Add("scared " + c.name);

		Run("tap FallingBottle", "seconds 1.5");
		Assert.Equal("ScaredState", Find<CharacterBehaviour>("Maid").GetState());
		Assert.NotNull(GameObject.Find("Maid/FloatingSkull"));
		Run("seconds 5");

		Assert.Equal(new[] { "appeared normal", "gained 1", "leveled 2", "hud", "particle", "scared Maid" }, events);
		Assert.Null(GameObject.Find("Maid/FloatingSkull"));
		Assert.NotEqual("ScaredState", Find<CharacterBehaviour>("Maid").GetState());
		Assert.False(Level.isPaused());
	}

	[Fact]
	public void P09_BroadcastEffectsReachCharactersAndItemsNearby()
	{
		// Bumpers push the Maid and a dynamite keg; the keg blows up at a wall: the wall, a vase and the Maid react once.
		Load("Items/Bumper 7 0 3 BumperA", "Actors/Maid 7 0 4", "Items/Bumper 7 0 9", "Items/Bumper 8 0 3 BumperB",
			"Items/Powderkeg 8 0 4 Keg", "Items/FlimsyWall 8 0 8", "Items/Vase 9 0 8");
		Find<PowderkegBehaviour>("Keg").type = PowderkegBehaviour.PowderKegType.dynamite;
		Run("seconds 4");
		List<string> events = new List<string>();
		GameEventManager.ExplosionEvent += i => events.Add("explosion");
		GameEventManager.FlimsyWallDestroyedEvent += i => events.Add("wall");
		GameEventManager.VaseDestroyedEvent += i => events.Add("vase");
		GameEventManager.CharacterExplodedEvent += c => events.Add(c.name);
		Run("tap BumperA", "seconds 1.1", "tap BumperB", "seconds 4");
		Assert.Equal(new Vector3(7f, 0f, 8f), GameObject.Find("Maid").transform.position);
		Assert.Equal(new Vector3(8f, 0f, 7f), GameObject.Find("Keg").transform.position);
		Assert.Equal(new[] { "Maid", "wall", "vase", "explosion" }, events);

		// A curtained window pushes the keg in front of it; the Goon goes and shuts the window.
		Start();
		Play("Items/CurtainedWindow 3 0 10 Window", "Items/Powderkeg 3 0 12 Keg", "Items/Bumper 3 0 16", "Actors/Goon 6 0 6");
		Run("tap Window", "seconds 6");
		Assert.Equal(new Vector3(3f, 0f, 15f), GameObject.Find("Keg").transform.position);
		Assert.Equal(CurtainedWindowBehaviour.CurtainedWindowState.closed, Find<CurtainedWindowBehaviour>("Window").state);

		// A character on the pressure plate starts the glove, which punches the Butler beside it.
		Start();
		List<Tuple<string, string, float>> log = RecordStates();
		Play("Items/PressurePlate 12 0 4", "Actors/Maid 12 0 4", "Items/Glove 14 0 4", "Items/GloveSwitch 16 0 2", "Actors/Butler 14 0 5");
		Run("seconds 2");
		Assert.Equal(new[] { "TimedLoopState", "TimedLoopState", "ScaredState" }, StatesOf(log, "Butler").Take(3));

		// The bunny the Maid takes from the Girl and throws away (to no anchor) turns monster and roars when tapped.
		Start();
		Run("place 2-1 Items/Bunny 10 3 12", "place 2-1 Actors/Girl 10 0 12", "place 2-1 Actors/Maid 13 0 12", "place 2-1 Items/CharacterExit 16 0 1",
			"load 2-1", "seconds 4", "tap Bunny", "seconds 16");
		Assert.True(Find<BunnyBehaviour>("Bunny").isMonster);
		Assert.Contains("bunny plays monster", Printed("tap Bunny", "frames 1"));

		// A monster bunny's roar scares its neighbour, who throws it away.
		Start();
		Run("set 1-2 Bunny isMonster true");
		Load("Items/Bunny 10 0 12", "Actors/Mom 11 0 12");
		Run("seconds 4", "tap Bunny", "frames 1");
		Assert.Equal("ScaredState", Find<CharacterBehaviour>("Mom").GetState());
		Assert.True(Find<CharacterBehaviour>("Mom")._machine.QueueContainsState<ThrowingState>());

		// A charge crash makes the bottles fall: this one breaks on the floor and hangs again.
		Start();
		Play("Actors/Goon 4 0 4", "Items/FlappingObject 8 0 8", "Items/FallingBottle 14 3 14");
		Run("tap FlappingObject", "seconds 8");
		Assert.NotNull(GameObject.Find("FallingbottleBroken(Clone)"));
		Assert.Equal(FallingBottleBehaviour.FallingBottleState.idle, Find<FallingBottleBehaviour>("FallingBottle").state);
	}

	[Fact]
	public void P10_PushedAndTappedItemsSlideAndStopOnGrid()
	{
		// Items at rest beside the bumpers touch them but do not meet them: nothing stops before it moves.
		List<string> stopped = new List<string>();
		GameEventManager.SlidingItemHasStoppedEvent += item => stopped.Add(item.name + " " + item.transform.position);
		Run("set 1-2 Chest b_isMovable true");
		Play("Items/Bumper 8 0 3", "Items/Chest 8 0 4", "Items/Bumper 8 0 9", "Items/Broom 5 0 4", "Items/Bumper 5 0 9");

		Run("tap Bumper", "seconds 4", "tap Broom", "seconds 6");

		Assert.Equal(new[] { "Chest (8.0, 0.0, 8.0)", "Broom (5.0, 0.0, 8.0)" }, stopped);
		Assert.False(BuildGraph.instance.GetCell(new BuildGraph.GridPosition(8, 8)).walkable);
		Assert.True(BuildGraph.instance.GetCell(new BuildGraph.GridPosition(8, 4)).walkable);
		Assert.False(Level.isPaused());
	}

	[Fact]
	public void P10_BumpedVanityStopsAtTheWallAndStays()
	{
		Run("set 1-2 Vanity b_isMovable true");
		Play("Items/Bumper 8 0 3", "Items/Vanity 8 0 4", "Items/Bumper 8 0 9 Wall");

		Run("tap Bumper", "seconds 6");

		Assert.Equal(new Vector3(8f, 0f, 8f), GameObject.Find("Vanity").transform.position);
	}
}
