/*
 * Tracks level 1-3 events. It reports achievements for rat scares made without tapping rat holes
 * and for a plate hitting the maid. When the center flimsy wall breaks, it runs a scripted scene
 * in which the maid sees the goon and the goon flees through an alternate exit.
 */
using UnityEngine;
using System;



public class w1l3Behaviour : LevelBehaviour
{
	bool b_GoonHasBeenSeenByMaid = false;
	/// <summary>
	/// Once any rat hole is tapped, rat scares no longer count toward the achievement.
	/// </summary>
	bool b_hasTappedRatHoles = false;

	public override void OnEnable()
	{
		base.OnEnable();
		GameEventManager.FlimsyWallDestroyedEvent+=HandleFlimsyWallDestroyed;
		GameEventManager.CharScaredByRat+=HandleCharScaredByRat;
		GameEventManager.CharHitByWallHangingObject+=HandleCharHitByWallHangingObject;
	}
	public override void OnDisable()
	{
		base.OnDisable();
		GameEventManager.FlimsyWallDestroyedEvent-=HandleFlimsyWallDestroyed;
		GameEventManager.CharScaredByRat-=HandleCharScaredByRat;
		GameEventManager.CharHitByWallHangingObject-=HandleCharHitByWallHangingObject;
	}

	void HandleCharScaredByRat(CharacterBehaviour character)
	{
		if(!b_hasTappedRatHoles)
			AchievementManager.ReportAchievement("ACH_1-3_MOUSE_SCARES_WITH_CHARGE", 100.0f);
	}
	
	void HandleCharHitByWallHangingObject(CharacterBehaviour character)
	{
		Debug.Log("char hit by plate " + character.name);
		// Matches on the exact object name "Maid".
		if (character.name == "Maid")
			AchievementManager.ReportAchievement("ACH_1-3_PLATE_ON_MAID", 100.0f);
	}

	public override void HandleItemTapped(ItemBehaviour item)
	{
		// The base tap handling runs first; after it, rat-hole taps are recorded.
		base.HandleItemTapped(item);
		if (item.tag == "rathole")
			b_hasTappedRatHoles = true;
	}

	void HandleFlimsyWallDestroyed(ItemBehaviour item)
	{
		// The name is lower-cased before the check, so "Center" and "CENTER" match too. The flag
		// makes the scene run only once.
		if (item.name.ToLower().Contains("center") && !b_GoonHasBeenSeenByMaid) {
			AchievementManager.ReportAchievement("ACH_1-3_MAID_SEES_GOON", 100.0f);
			b_GoonHasBeenSeenByMaid = true;
			MakeGoonFleeRoom();
		}
	}
	
	public override void MakeCharactersFleeRoom()
	{
		MakeCharacterFleeRoom("Maid");
		// The goon leaves through the object named GoonOptionalExit, not the default exit.
		MakeCharacterFleeRoom("Goon", GameObject.Find("GoonOptionalExit"));
	}

	private void MakeGoonFleeRoom()
	{
		MaidBehaviour maid = levelcharacters["Maid"] as MaidBehaviour;
		GoonBehaviour goon = levelcharacters["Goon"] as GoonBehaviour;
		GameObject[] sequenceObjs = new GameObject[2] { maid.gameObject, goon.gameObject };
		// The goon's target position below is read when the queue entry is added, not when the
		// maid turns.
		sequencer.StartSequence("Maid", "ScaredState", sequenceObjs);
		goon._machine.changeState<SurprisedState>();
		maid._machine.changeState<SurprisedState>();
		maid._machine.AddToQueue<TurnState>(new object[] { goon.transform.position });
		maid._machine.AddToQueue<LookingAtState>(new object[] { goon.gameObject });
		// Runs after the maid has turned to face and looked at the goon: shows both floating
		// texts, then sends the goon out before the maid's scared state starts.
		maid._machine.AddToQueue<CustomActionState>(new Action(() =>
		                                                      {
			goon.DisplayFloatingText("FT_SEES_MAID");
			maid.DisplayFloatingText("FT_SEES_GOON");
			MakeCharacterFleeRoom("Goon", GameObject.Find("GoonOptionalExit"));
		}));
		maid._machine.AddToQueue<ScaredState>();
	}
}
