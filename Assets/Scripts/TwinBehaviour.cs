/*
 * Runs a pair of twin characters that pair up, walk together to a candy barrel, eat, and react to
 * hazards and to a bully character. In Start each twin looks up its sibling and its own stool by
 * scene object name, and from then on the two instances call straight into each other's state
 * machines. The pink twin picks the first barrel and leads while the blue one follows. The twins
 * share state through public flags (attachedToTwin, atCandyBarrel) that each side writes on the
 * other, and through targetCandyBarrel. Each action is a changeState followed by AddToQueue calls,
 * so states play in the order they are queued.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class TwinBehaviour : CharacterBehaviour
{
	public float			mousetrapDuration 	= 2.0f;

	/// <summary>
	/// Forced to true in Start when the object is named "Pinktwin"; otherwise it keeps its
	/// Inspector value.
	/// </summary>
	public bool isPink;
	[HideInInspector]
	public bool atCandyBarrel;
	/// <summary>
	/// Always written on both twins together; when true, hits and traps become a shared fake scare
	/// instead of a real hit.
	/// </summary>
	public bool attachedToTwin;

	[HideInInspector]
	public BuildGraph.GridPosition 			breadCrumb;
	[HideInInspector]
	public BuildGraph.GridPosition 			currentGridPosition;
	[HideInInspector]
	public List<GameObject>		   			m_usedAppleBarrels = new List<GameObject>();
	[HideInInspector]
	public CandyBarrelBehaviour 			targetCandyBarrel = null;

	private TwinBehaviour					otherTwin;
	/// <summary>
	/// Makes the pink twin choose the first barrel once, on its first physics step instead of in
	/// Start.
	/// </summary>
	private bool 							firstFrame 			= true;
	private GameObject stool;
	/// <summary>
	/// Barrels this twin has already been poisoned by; a second poisoning from the same barrel
	/// skips the puke.
	/// </summary>
	private List<CandyBarrelBehaviour>		knownPoisonedBarrels = null;
	/// <summary>
	/// Measures time spent in a mouse trap; started in GetStuckinMouseTrap and read in FixedUpdate.
	/// </summary>
	private StopWatch					m_watch = new StopWatch();

	override public void Start ()
	{
		base.Start();

		knownPoisonedBarrels = new List<CandyBarrelBehaviour>();
		if (name == "Pinktwin")
		{
			isPink = true;
		}

		// GameObject.Find is case-sensitive, so scene object names must match these strings exactly.
		string otherTwinName 	= isPink ? "Bluetwin" : "Pinktwin";
		string stoolName 		= isPink ? "PinkStool": "BlueStool";
		// GameObject.Find returns null when no object has that name, so a misnamed twin makes this
		// line throw.
		otherTwin = GameObject.Find(otherTwinName).GetComponent<TwinBehaviour>();
		stool = GameObject.Find(stoolName);
	}

	override public void FixedUpdate()
	{
		base.FixedUpdate();

		// Only the pink twin starts the first trip, so the pair is not sent twice.
		if (isPink && firstFrame)
		{
			firstFrame = false;

			GoToFirstBarrel();
		}

		if (GetState() == "TrappedState")
		{
			m_watch.Update();
			if(m_watch.RetrieveTimeElapsed() >= GLOBALS.TWINFREEFROMTRAPTIMER)
			{
				LeaveMouseTrap();
			}
		}
	}

	public void GoToFirstBarrel()
	{
		// When the first entry of currentLevel is 5 or more, no barrel is chosen automatically.
		if(GameManager.instance.currentLevel[0] >= 5)
		{
			return;
		}

		List<GameObject> barrelList = new List<GameObject>(GameObject.FindGameObjectsWithTag("candybarrel"));

		barrelList.RemoveAll((GameObject barrel) => barrel.GetComponent<CandyBarrelBehaviour>().isPoisoned);

		if(barrelList.Count == 0)
			return;

		// Score is squared distance, multiplied by 500 for barrels whose Level is not 1. For
		// example, a Level 1 barrel at squared distance 40 scores 40 and beats a Level 2 barrel at
		// squared distance 1, which scores 500.
		float closestBarrelSqrDist = 
			barrelList.Min ( barrel => (barrel.transform.position - transform.position).sqrMagnitude * (barrel.GetComponent<CandyBarrelBehaviour>().Level == 1 ? 1 : 500));

		// The barrel whose weighted score is the minimum.
		GameObject closestBarrel 			= barrelList.First(barrel =>  
								  Mathf.Abs((barrel.transform.position - transform.position).sqrMagnitude * (barrel.GetComponent<CandyBarrelBehaviour>().Level == 1 ? 1 : 500) - closestBarrelSqrDist) < 0.01f);

		// The score is recomputed and matched within 0.01, so on a tie the first barrel in
		// tag-search order is chosen.
		targetCandyBarrel 		= closestBarrel.GetComponent<CandyBarrelBehaviour>();

		otherTwin.targetCandyBarrel = targetCandyBarrel;

		// Each twin uses the anchor of its own colour; this twin leads and the other follows.
		GameObject leadAnchor 	= targetCandyBarrel.anchorBlue;
		GameObject followAnchor = targetCandyBarrel.anchorPink;
		if (isPink)
		{
			leadAnchor 	= targetCandyBarrel.anchorPink;
			followAnchor 	= targetCandyBarrel.anchorBlue;
		}
        LeadToAnchor(leadAnchor);
        otherTwin.FollowTwin(followAnchor);
    }

	override public void OnTriggerEnter(Collider collider)
	{
		switch(collider.tag)
		{
		case "lollipop":
			LollipopBehaviour lollipop = collider.gameObject.GetComponent<LollipopBehaviour>();
			if (lollipop.hasFallen)
			{
				inIdleLoop = false;
				attachedToTwin = false;
				otherTwin.attachedToTwin = false;
				if (GetComponent<Animator>() != null)
				{
					GetComponent<Animator>().SetBool("IsAlone", true); 
				}

				DisplayFloatingText("FT_FIGHT_LOLLIPOP");
				// Only the twin whose colour matches the lollipop takes it. Both twins are moved
				// to its anchor, this one fights and then holds it, and the other fights, plays a
				// 0.5 s KO loop and then walks back to its stool.
				if (isPink == lollipop.isPink)
				{
					transform.position = lollipop.anchorPosition;
					otherTwin.transform.position = transform.position;

					_machine.changeState<TwinFightingState>();
					_machine.AddToQueue<CustomActionState>(new Action(() => {PlaySoundClip("_Win", false);} ));
					_machine.AddToQueue<TwinLollipopState>(lollipop);

					otherTwin._machine.changeState<TwinFightingState>();
					otherTwin._machine.AddToQueue<TimedLoopState>("KO", string.Empty, 0.5f);

					otherTwin.ReturnToStool(false);
				}
			}
			break;
		}
	}

	override public void OnCollisionEnter(Collision collision)
	{
		if (collision.gameObject.GetComponent<BratBehaviour>() != null)
		{
			BratBehaviour brat = collision.gameObject.GetComponent<BratBehaviour>();

			// This branch runs only when the brat is trapped and the twins are together. This twin
			// beats the brat, the other laughs, both celebrate for 2 s, and then they head back to
			// targetCandyBarrel.
			if (brat.GetState() == "TrappedState" && attachedToTwin)
			{
				// Read before changeState replaces currentState, so the lead and follow roles can
				// be restored afterwards.
				bool wasLeadState = _machine.currentState.GetType() == typeof(TwinLeadState);

				_machine.changeState<BeatingUpState>(collision.gameObject.GetComponent<CharacterBehaviour>());
				_machine.AddToQueue<CustomActionState>(new Action(() => {PlaySoundClip("_Win", false);}));
				_machine.AddToQueue<TwinCelebrateState>(2.0f);

				otherTwin._machine.changeState<TimedAnimateState>("Laugh", "_Laugh");
				otherTwin._machine.AddToQueue<TwinCelebrateState>(2.0f);

				if(wasLeadState)
				{
					if (isPink)
					{
						_machine.AddToQueue<CustomActionState>(new Action(() => {LeadToAnchor(targetCandyBarrel.anchorPink);} ));
						otherTwin._machine.AddToQueue<CustomActionState>(new Action(() => {otherTwin.FollowTwin(targetCandyBarrel.anchorBlue);} ));
					}
					else
					{
						_machine.AddToQueue<CustomActionState>(new Action(() => {LeadToAnchor(targetCandyBarrel.anchorBlue);} ));
						otherTwin._machine.AddToQueue<CustomActionState>(new Action(() => {otherTwin.FollowTwin(targetCandyBarrel.anchorPink);} ));
					}
				}
				else
				{
					if (isPink)
					{
						_machine.AddToQueue<CustomActionState>(new Action(() => {FollowTwin(targetCandyBarrel.anchorPink);} ));
						otherTwin._machine.AddToQueue<CustomActionState>(new Action(() => {otherTwin.LeadToAnchor(targetCandyBarrel.anchorBlue);} ));
					}
					else
					{
						_machine.AddToQueue<CustomActionState>(new Action(() => {FollowTwin(targetCandyBarrel.anchorBlue);} ));
						otherTwin._machine.AddToQueue<CustomActionState>(new Action(() => {otherTwin.LeadToAnchor(targetCandyBarrel.anchorPink);} ));
					}
				}
			}
			else if (GetState() == "TrappedState" && !attachedToTwin)
			{
				// This twin is trapped and alone, so the brat beats it up.
				GetBeatenUp();
			}
			else if (brat.GetState() == "TrappedState" && !attachedToTwin)
			{
				// The brat is trapped but this twin is alone, so the twin is beaten up anyway.
				GetBeatenUp();
			}
		}
		else base.OnCollisionEnter(collision);
	}


	override public void GetBeatenUp()
	{
		base.GetBeatenUp();

		// After the base reaction plays, the twin runs back to its sibling.
		_machine.AddToQueue<TwinRunToTwinState>();
	}

	public void LeadToAnchor(GameObject anchor)
	{
		atCandyBarrel = false;
		// atCandyBarrel is cleared before this early return, so a twin holding the lollipop still
		// counts as not at the barrel.
		if (GetState() == "TwinLollipopState") return;
	
		inIdleLoop = false;
		
		// Expects the anchor to be a direct child of the barrel object.
		targetCandyBarrel = anchor.transform.parent.gameObject.GetComponent<CandyBarrelBehaviour>();
		
		_machine.changeState<SurprisedState>();
		_machine.AddToQueue<TwinLeadState>(anchor);
		// Runs once this twin reaches the anchor. It pops the follower's TwinFollowState so the
		// follower moves on to its own queued walk to its own anchor.
		_machine.AddToQueue<CustomActionState>(new Action(() => {StopFollower();} ));
		_machine.AddToQueue<TurnState>(anchor.transform.position + anchor.transform.forward);
		// Decided on arrival: if the sibling holds the lollipop this twin eats alone; otherwise
		// the shared arrival check runs.
		_machine.AddToQueue<CustomActionState>(new Action(() => 
		{	
			if (otherTwin.GetState() == "TwinLollipopState")
			{
				_machine.AddToQueue<TwinEatState>();
			}
			else
			{
				ArrivedAtCandyBarrel();
			}
		} ));
	}

	public void GoToAppleBarrel(GameObject anchor)
	{
		inIdleLoop = false;
		_machine.changeState<TwinGoToAppleBarrelState>(anchor);
		_machine.AddToQueue<TurnState>(anchor.transform.position );
		// Setting inIdleLoop here mutes PlaySoundClip while the apple is eaten.
		_machine.AddToQueue<CustomActionState>(new Action(() => 
		{	
			inIdleLoop = true;
			if (!m_usedAppleBarrels.Contains(anchor))
			{
				m_usedAppleBarrels.Add(anchor);
				SpawnFloatingSkull(HUDBehaviour.HUDSkullType.good);
			}
		} ));
		_machine.AddToQueue<IdleState>("EatApple");
		// The apple event fires when the walk is ordered, not when the twin arrives.
		GameEventManager.TriggerCharEatsApple(this);
	}
	

	public void FollowTwin(GameObject anchor)
	{
		atCandyBarrel = false;
		if (GetState() == "TwinLollipopState") return;

		// With the sibling busy holding the lollipop there is nobody to follow, so this twin walks
		// to its anchor on its own.
		if (otherTwin.GetState() == "TwinLollipopState")
		{
			LeadToAnchor(anchor);
			return;
		}
	
		SetTwinAttachment(true);
		inIdleLoop = false;
		targetCandyBarrel = anchor.transform.parent.gameObject.GetComponent<CandyBarrelBehaviour>();
		_machine.changeState<SurprisedState>();

		// This state ends when the leader's StopFollower pops it; the queued TwinLeadState then
		// takes this twin to its own anchor.
		_machine.AddToQueue<TwinFollowState>(otherTwin);
		
		_machine.AddToQueue<TwinLeadState>(anchor, false);
		_machine.AddToQueue<TurnState>(anchor.transform.position + anchor.transform.forward);
		_machine.AddToQueue<CustomActionState>(new Action(() => {ArrivedAtCandyBarrel();} ));
	}

	public void StopFollower()
	{
		if (otherTwin.GetState() == "TwinFollowState")
			otherTwin._machine.popState();
	}

	/// <summary>
	/// The twin that arrives second starts eating for both: itself by queuing and the sibling by
	/// changing its state. If pink arrives first it only sets its flag; when blue arrives it sees
	/// that flag, and both eat.
	/// </summary>
	public void ArrivedAtCandyBarrel()
	{
		atCandyBarrel = true;
		if (otherTwin.atCandyBarrel) 
		{
			SetTwinAttachment(true);
			_machine.AddToQueue<TwinEatState>();
			otherTwin._machine.changeState<TwinEatState>();
			if(GameManager.instance.currentLevel[0] == 5 && GameManager.instance.currentLevel[1] == 4)
			{
				SpawnFloatingSkull(HUDBehaviour.HUDSkullType.good);
			}
		}
	}

	public void EatPoisonCandy()
	{
		inIdleLoop = false;
		GameEventManager.TriggerCharFoughtOverPoisonCandy(this);

		// First poisoning from this barrel: puke, then fight unless the sibling holds the
		// lollipop, then walk back to the stool after the queued states.
		if (!knownPoisonedBarrels.Contains(targetCandyBarrel))
		{
			knownPoisonedBarrels.Add(targetCandyBarrel);

			DisplayFloatingText("FT_CANDY_POISON");
			_machine.changeState<TwinPukeState>();
			
			if (otherTwin.GetState() != "TwinLollipopState")
			{
				_machine.AddToQueue<TwinFightingState>();
				ReturnToStool(false);
			}
			else
			{
				ReturnToStool(false);
			}
		}
		else if (otherTwin.GetState() != "TwinLollipopState")
		{
			DisplayFloatingText("FT_FIGHT_VOMIT");
			_machine.changeState<TwinFightingState>();
			ReturnToStool(false);
		}
		else
		{
			// The sibling holds the lollipop, so this twin stops eating and goes straight to the
			// stool, interrupting its current state.
			GetComponent<Animator>().SetBool("EatCandy", false);
			DisplayFloatingText("FT_FIGHT_VOMIT_ALONE");
			ReturnToStool(true);
		}
	}

	public void SetTwinAttachment(bool isAttached)
	{
		attachedToTwin = isAttached;
		otherTwin.attachedToTwin = isAttached;

		if (GetComponent<Animator>() != null)
		{
			// IsAlone is always set to the inverse of the attachment flag on both animators.
			GetComponent<Animator>().SetBool("IsAlone", !isAttached);
		}
		if (otherTwin.GetComponent<Animator>() != null)
		{
			otherTwin.GetComponent<Animator>().SetBool("IsAlone", !isAttached);
		}
	}

	public void ReturnToStool(bool changeState)
	{
		atCandyBarrel = false;
		inIdleLoop = false;

		// True interrupts the current state; false appends the walk after states already queued
		// (puke, fight), detaching only when that point in the queue is reached.
		if (changeState)
		{
			SetTwinAttachment(false);
			_machine.changeState<MovingToState>(stool.GetComponent<StoolBehaviour>().anchorPosition);
			_machine.AddToQueue<TurnState>(stool.transform.position );	
			_machine.AddToQueue<CustomActionState>(new Action(() => {GameEventManager.TriggerCharSatAtStool(this);} ));
			_machine.AddToQueue<TwinSittingState>();	
		}
		else 
		{
			_machine.AddToQueue<CustomActionState>(new Action(() => {SetTwinAttachment(false);} ));
			_machine.AddToQueue<MovingToState>(stool.GetComponent<StoolBehaviour>().anchorPosition);
			_machine.AddToQueue<TurnState>(stool.transform.position );	
			_machine.AddToQueue<CustomActionState>(new Action(() => {GameEventManager.TriggerCharSatAtStool(this);} ));
			_machine.AddToQueue<TwinSittingState>();
		}
	}

	public void FakeScare()
	{
		inIdleLoop = false;
		// The state is captured before the surprise replaces it, so the twin can resume after
		// laughing. For states other than eat, lead and follow, nothing is queued after the laugh.
		string currentState = GetState();

		DisplayFloatingText("FT_LAUGH");
		_machine.changeState<SurprisedState>();
		
		_machine.AddToQueue<TurnState>(otherTwin.transform.position );	
		_machine.AddToQueue<TimedAnimateState>("Laugh", "_Laugh");

		if (currentState == "TwinEatState")
		{
			GameObject anchor = targetCandyBarrel.anchorBlue;
			if (isPink)
				anchor = targetCandyBarrel.anchorPink;
			_machine.AddToQueue<TurnState>(anchor.transform.position + anchor.transform.forward);
			_machine.AddToQueue<TwinEatState>();
		}
		else if(currentState == "TwinLeadState")
		{
			GameObject anchor = targetCandyBarrel.anchorBlue;
			if (isPink)
				anchor = targetCandyBarrel.anchorPink;
			_machine.AddToQueue<CustomActionState>(new Action(() => {LeadToAnchor(anchor);} ));
		}
		else if(currentState == "TwinFollowState")
		{
			GameObject anchor = targetCandyBarrel.anchorBlue;
			if (isPink)
				anchor = targetCandyBarrel.anchorPink;
			_machine.AddToQueue<CustomActionState>(new Action(() => {FollowTwin(anchor);} ));
		}
	}


	/// <summary>
	/// While attached, a hit only makes both twins laugh it off. Alone, this twin takes the base
	/// hit and then runs to its sibling. The cart and arrow handlers follow the same rule.
	/// </summary>
	override public void GetHitByBottle(Vector3 hitSpot)
	{
		if (attachedToTwin == false)
		{
			base.GetHitByBottle(hitSpot);

			_machine.AddToQueue<TwinRunToTwinState>();
		}
		else
		{
			otherTwin.FakeScare();
			FakeScare();
		}
	}

	override public void GetHitByCart()
	{
		if (attachedToTwin == false)
		{
			base.GetHitByCart();

			_machine.AddToQueue<TwinRunToTwinState>();
		}
		else
		{
			otherTwin.FakeScare();
			FakeScare();
		}
	}

	override public void GetHitByArrow()
	{
		if (attachedToTwin == false)
		{
			base.GetHitByArrow();

			_machine.AddToQueue<TwinRunToTwinState>();

		}
		else
		{
			FakeScare();
			otherTwin.FakeScare();
		}
	}

	override public void HandleCharStateChange(CharacterBehaviour machinechanging)
	{
		// Entering idle sets inIdleLoop, which mutes PlaySoundClip.
		if (machinechanging == this && GetState() == "IdleState")
		{
			inIdleLoop = true;
		}

		base.HandleCharStateChange(machinechanging);
	}

	override public void HandleExplosion(ItemBehaviour item)
	{
		// Only explosions within 1.5 units affect the twin.
		if (distanceTo(item.gameObject) <= 1.5f)
		{
			inIdleLoop = false;
			GetComponent<Animator>().SetBool("EatCandy", false);

			_machine.changeState<TimedLoopState>("Spin", GLOBALS.ALERTCLIP, 1.0f);
			_machine.AddToQueue<ScaredState>();
			_machine.AddToQueue<TwinRunToTwinState>();

			DoFearSound();
		}
	}

	override public void GetHitByWallHangingObject(ItemBehaviour item)
	{
		inIdleLoop = false;

		GetComponent<Animator>().SetBool("EatCandy", false);
		
		base.GetHitByWallHangingObject(item);

		_machine.AddToQueue<TwinRunToTwinState>();
	}

	override public void GetHitByGlove()
	{
		inIdleLoop = false;
		base.GetHitByGlove();

		_machine.AddToQueue<TwinRunToTwinState>();
	}

	override public void GetStuckinMouseTrap(MouseTrapBehaviour trap)
	{
		inIdleLoop = false;
		// The trap catches this twin only if the trap is empty and the twin is alone; otherwise an
		// active trap is disarmed and both twins fake a scare.
		if(trap.victim == null && !attachedToTwin)
		{
			PlaySoundClip("_TrapSprung", false);
			DisplayFloatingText("FT_TRAPPED");
			inIdleLoop = false;
			
			trap.TrapVictim(this.gameObject);
			transform.rotation = trap.transform.rotation;
			_machine.changeState<ForceMoveState>(trap.transform.position);
			_machine.AddToQueue<TrappedState>(0.0f);
			
			// The watch keeps running until FixedUpdate sees GLOBALS.TWINFREEFROMTRAPTIMER reached
			// and calls LeaveMouseTrap.
			m_watch.Start(false);
			GameEventManager.TriggerCharStuckInTrap(this);
		}
		else
		{
			if(trap.state == MouseTrapBehaviour.MouseTrapState.active)
			{
				trap.DisarmTrap();
			}
			FakeScare();
			otherTwin.FakeScare();
		}
	}
	
	override public void LeaveMouseTrap()
	{
		base.LeaveMouseTrap();
		_machine.AddToQueue<TwinRunToTwinState>();
	}

	/// <summary>
	/// Gets the other twin
	/// </summary>
	public TwinBehaviour GetTwin () 
	{
		return this.otherTwin;
	}

	public override string GetIdleMusicTrack()
	{
		// When the first entry of currentLevel is 5 or more, the cower track plays instead of the
		// idle one.
		if (GameManager.instance.currentLevel[0] >= 5)
			return "Characters/TWIN/TWIN_Cower";
		return "Characters/TWIN/TWIN_Idle";
	}
	
	override public float PlaySoundClip(string clipname, bool loop)
	{
		// While the twins are attached only the blue twin plays sounds, so paired actions are
		// heard once.
		if (isPink && attachedToTwin)
			return 0.0f;
		if (!GameManager.instance.SOUND_ACTIVE || inIdleLoop || clipname.Length <= 1)
			return 0.0f;
		
		AudioSource clipsource 			= GetComponent<AudioSource>();
		bool playingTogetherSound 		= clipname == GLOBALS.ALERTCLIP || clipname == "_Walk";
		if (playingTogetherSound && attachedToTwin) 
		{
			// For example, "_Walk" while attached loads "Audio/Characters/TWIN/TWIN_WalkTogether".
			clipname += "Together";
		}
		AudioClip clipToPlay 			= Resources.Load("Audio/Characters/TWIN/TWIN" + clipname) as AudioClip;
		
		if (clipToPlay == null)
		{
			Debug.Log("the clip TWIN"+clipname+" could not be found");
			return 0.0f;
		}
		
		clipsource.clip 				= clipToPlay;
		clipsource.loop 				= loop;
		clipsource.Play();
		
		// Returns the clip length in seconds, or 0 whenever nothing is played.
		return clipsource.clip.length;
	}

	public void AE_PullSwitch()
	{
		// Animation event handler; it acts only while the twin is in the switch-pulling state.
		if (GetState() == "TwinPullingSwitchState")
		{
			GloveSwitchBehaviour gloveSwitch = (_machine.currentState as TwinPullingSwitchState).gloveSwitchBehaviour;
			gloveSwitch.StartPulling(this);
		}
	}

	/// <summary>
	/// Left empty, so calls through the base type do nothing for twins.
	/// </summary>
	public override void ReturnToAnchor ()
	{	}
}
