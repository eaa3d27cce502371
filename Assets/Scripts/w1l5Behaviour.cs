/*
 * Runs level 1-5. It reports chest and powder-keg achievements and scripts the final scare. In
 * that scene the goon carries the chest into the chimney and drops a key. The final house talkie
 * then leads into the victory menu.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

public class w1l5Behaviour : LevelBehaviour
{
	/// <summary>
	/// Counts every character-exploded event, whichever character it was.
	/// </summary>
	int m_explosionsonBenny = 0;
	bool b_OpenedLastTalkieBox = false;

	public override void OnEnable()
	{
		base.OnEnable();
		GameEventManager.SlidingItemHasStoppedEvent += HandleSlidingitemHasStopped;
		GameEventManager.CharBumpedByChest += HandleCharBumpedByChest;
		GameEventManager.CharScaredByChestSliding += HandleCharScaredByChestSliding;
		GameEventManager.CharacterExplodedEvent+=HandleCharacterExplodedEvent;
	}
	public override void OnDisable()
	{
		base.OnDisable();
		GameEventManager.SlidingItemHasStoppedEvent -= HandleSlidingitemHasStopped;
		GameEventManager.CharBumpedByChest -= HandleCharBumpedByChest;
		GameEventManager.CharScaredByChestSliding -= HandleCharScaredByChestSliding;
		GameEventManager.CharacterExplodedEvent-=HandleCharacterExplodedEvent;
	}

	void HandleCharacterExplodedEvent(CharacterBehaviour character)
	{
		m_explosionsonBenny++;
		if(m_explosionsonBenny>=3) {
			AchievementManager.ReportAchievement("ACH_1-5_THREE_POWDERKEGS", 100.0f);
		}
	}

	void HandleCharScaredByChestSliding(CharacterBehaviour character)
	{
		AchievementManager.ReportAchievement("ACH_1-5_SLIDING_CHEST_SCARE", 100.0f);
	}

	void HandleCharBumpedByChest(CharacterBehaviour character)
	{
		AchievementManager.ReportAchievement("ACH_1-5_COLLIDING_CHEST_SCARE", 100.0f);
	}

	void HandleSlidingitemHasStopped(ItemBehaviour item)
	{
		// A chest that stops sliding has its anchor reset to one unit left of it in local space.
		if (item.tag == "chest")
		{
			item.GetComponent<ChestBehaviour>().m_anchor.localPosition = new Vector3(-1,0,0);
		}
	}

	public override IEnumerator DoFinalScare()
	{
		// Sets the final-scare state first; HandleTalkieStop checks this state before opening the
		// victory menu.
		state = WMLevelState.finalscare;
		lockGestures(this.gameObject, true);
		GoonBehaviour goon = levelcharacters["Goon"] as GoonBehaviour;
		ChimneyBehaviour chimney = GameObject.FindGameObjectWithTag("chimney").GetComponent<ChimneyBehaviour>();
		ChestBehaviour chest = goon.m_AnchorObject.GetComponent<ChestBehaviour>();
		// Marks the chest walkable and rescans the path graph so the goon's dash can path onto it.
		chest.b_walkable = true;
		BuildGraph.instance.DynamicScan();
		
		goon.DoFearSound();

		
		// The queued states run in order: alert animation, dash to the chest, grab and move it,
		// drop a key 0.5 units above it, dash to the chimney, play the entry animations, then
		// FinalScaredState.
		goon._machine.changeState<TimedAnimateState>("Alert");
		goon._machine.AddToQueue<DashState>(chest.anchorPosition, 1.0f);
		goon._machine.AddToQueue<TurnState>(chest.transform.position);
		goon._machine.AddToQueue<GoonGrabChest>(chest);
		goon._machine.AddToQueue<ForceMoveState>(chest.transform.position);
		goon._machine.AddToQueue<CustomActionState>(new Action(() => {
			UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Items/Key"),chest.transform.position + new Vector3 (0,0.5f,0),Quaternion.identity);
		}));
		goon._machine.AddToQueue<DashState>(chimney.anchorPosition, 1.0f);
		goon._machine.AddToQueue<TurnState>(chimney.transform.position);
		goon._machine.AddToQueue<CustomActionState>(new Action(() => {
			goon.PlayBeatAnimation("ChimneyIn");
			chest.PlayAnimation("chimneyin");
			chimney.PlayAnimation("In");
			goon.PlaySoundClip("_ChimneyEnter",false);
		}));
		goon._machine.AddToQueue<FinalScaredState>();
		// Waits one second after queuing; the queued states run on the goon's own machine.
		yield return new WaitForSeconds(1.0f);
	}

	protected override void HandleTalkieStop ()
	{
		base.HandleTalkieStop ();
		// Needs the final talkie to have been opened during the final scare. The IsInvoking check
		// schedules the victory menu only once, even if several talkies stop.
		if (state == WMLevelState.finalscare && b_OpenedLastTalkieBox && !GameManager.instance.IsInvoking("OpenVictoryMenu"))
			GameManager.instance.Invoke ("OpenVictoryMenu", 0.5f);
	}

	void ShowFinalTalkie()
	{
		GameManager.instance.ShowTalkie(this.gameObject, "Wayward Manor", GetLevelTextQueue("_HOUSE_BOX_FINAL_"), Talkie.Portrait.HOUSE );
		b_OpenedLastTalkieBox = true;
	}

	public override void HandleCharStateChange(CharacterBehaviour machinechanging)
	{
		if (machinechanging == null)
			return;
		// Entering FinalScaredState opens the last house talkie after 3 seconds, which starts the
		// victory menu path above.
		if (machinechanging.GetState() == "FinalScaredState")
		{
			Invoke("ShowFinalTalkie",3.0f);
		}
	}
}
