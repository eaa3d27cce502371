/*
 * Drives the mother character's reactions to events, collisions and hits through her state machine
 * `_machine`. Most handlers first set `inIdleLoop` false, then either replace the current state or
 * queue states and `CustomActionState` callbacks that run in order. The `state` field records
 * clean or messy. Getting messy sends her along a queued sequence to her vanity anchor, and the
 * last step of that sequence resets her to clean. `b_movingToSpank` is shared between the
 * collision handler, `SpankKid` and the reaction methods so that only one spank walk is pending at
 * a time.
 */
using System;
using UnityEngine;

public class MomBehaviour : CharacterBehaviour
{
    public enum MomState
    {
        clean,
        messy
    }
    /// <summary>
    /// Set to messy by `MakeMomMessy` and back to clean only by the last queued step of that
    /// sequence; the butler's light cycle skips her while she is messy.
    /// </summary>
    public MomState state;
    /// <summary>
    /// Set once a spank walk is queued and cleared in SpankKid, or by a reaction that replaces the
    /// walk, so further collisions cannot queue a second spank meanwhile.
    /// </summary>
    bool b_movingToSpank=false; 
    // Use this for initialization
    public override void OnEnable()
    {
        base.OnEnable();
        GameEventManager.BottleBreakEvent += HandleBottleBreak;
        GameEventManager.DollVomitingEvent += HandleDollVomitingEvent;
        GameEventManager.CharStartedDancing += HandleCharStartedDancing;
    }

    public override void OnDisable()
    {
        base.OnDisable();
        GameEventManager.BottleBreakEvent -= HandleBottleBreak;
        GameEventManager.DollVomitingEvent -= HandleDollVomitingEvent;
		GameEventManager.CharStartedDancing -= HandleCharStartedDancing;
    }
   
    public override void Start()
    {
        // The anchor is looked up before `base.Start()` runs, so the base setup already sees the
        // vanity object.
        m_AnchorObject = GameObject.FindGameObjectWithTag("vanity");
        base.Start();
    }

    //this is when the player catches her dancing and spanks her
    void HandleCharStartedDancing(CharacterBehaviour character)
    {
        //breaks out of idle loop
        inIdleLoop=false;
        // A point one unit in front of her, not a direction vector, because `TurnState` is later
        // given it as a target to face.
        Vector3 oldDirection=this.transform.position+this.transform.forward;//origional direction/angle


        // The turn toward the dancer becomes the current state, and the inserts below go at queue
        // positions 1 to 3 right behind it, so any work she already had queued runs after the
        // scold.
        _machine.InterruptState<TurnState>(character.transform.position);

        _machine.InsertState<CustomActionState>(1,
        () => {
            DisplayFloatingText("FT_SCOLD_DAD");
            DadBehaviour dad=GameManager.instance.level.levelcharacters["Dad"] as DadBehaviour;
            dad.DoCaughtDancingScare(this);
        }
        );
        _machine.InsertState<TimedAnimateState>(2, "Scold", "_Spank");

        _machine.InsertState<TurnState>(3, oldDirection);//turns back to origional direction
    }

    public void PutOnDress(DressBehaviour dress)
    {
        // A messy dress makes her messy and is cleaned in the same call; the messy sequence
        // re-enables dress clicks itself.
        if (dress.state == DressBehaviour.DressState.messy)
        {
            GameEventManager.TriggerCharPutsOnMessyDress(this);
            DisplayFloatingText("FT_MESSY_DRESS");
            MakeMomMessy();
            dress.CleanDress();
        }
        else
        {
            _machine.changeState<TimedAnimateState>("TaDa", "_Dress");
            // Dresses become clickable again only after the `TaDa` animation state finishes.
            _machine.AddToQueue<CustomActionState>(
            () => {
                ToggleAllDressesClickable(true);
            }
            );
            GameEventManager.TriggerCharPutsOnCleanDress(this);
        }
    }

    public void ToggleAllDressesClickable(bool toggle)
    {
        // Tag lookup on every call, so dresses spawned or removed at runtime are included; each
        // tagged object must carry a `DressBehaviour`.
        GameObject[] dresses = GameObject.FindGameObjectsWithTag("dress");
        foreach (GameObject dress in dresses)	{
            dress.GetComponent<DressBehaviour>().clickable = toggle;
        }
    }
    
    public void AE_ScreamShockwave()
    {
        inIdleLoop=false;
        // Animation event: `center` is assigned before `Init()` so the shockwave starts at her
        // position.
        GameObject shockwave = GameObject.Instantiate(Resources.Load("Prefabs/Doodads/Shockwave")) as GameObject;
        shockwave.GetComponent<ShockwaveBehaviour>().center = this.gameObject;
        shockwave.GetComponent<ShockwaveBehaviour>().Init();
    }

    public void AE_ScreamEvent()	{
        GameEventManager.TriggerCharScream(this);
    }
    
    public override void GetHitByArrow()
    {
        inIdleLoop=false;
        b_movingToSpank=false;
        GrandpaBehaviour grandpa = GameManager.instance.level.levelcharacters["Grandpa"] as GrandpaBehaviour;
        // With no grandpa cast from the level table, the base reaction is used; otherwise she
        // screams, turns to grandpa and scolds him.
        if (grandpa == null)
        {
            base.GetHitByArrow();
        }
        else
        {
			// The fire variant of the text is used only when an object tagged arrow still exists
			// and reports it is on fire; otherwise the plain text is shown.
			if (GameObject.FindGameObjectWithTag ("arrow") != null) {
				if (GameObject.FindGameObjectWithTag ("arrow").GetComponent<ArrowBehaviour> ().IsOnFire ()) {
					DisplayFloatingText ("FT_FIREARROW_HIT");
				} 
				else {
					DisplayFloatingText ("FT_ARROW_HIT");
				}
			} 
			else {
				DisplayFloatingText ("FT_ARROW_HIT");
			}

			_machine.changeState<MomScreamState>();//wait
			_machine.AddToQueue<TurnState>(grandpa.transform.position);//look at grandpa
	        _machine.AddToQueue<CustomActionState>(
	            () => {
	                PlayBeatAnimation("Scold");//begin scolding
	                PlaySoundClip("_Scold",loop:false);
	                ScoldGrandpa(grandpa);//call scare
	            }
	            
	        );
        }
                
        // Raised in both branches.
        GameEventManager.TriggerCharShot(this);
    }
    
    void ScoldGrandpa(GrandpaBehaviour grandpa)
    {
        // Grandpa's own machine is reset: he turns to face her, then becomes scared.
        grandpa._machine.changeState<TurnState>(this.transform.position);
        grandpa._machine.AddToQueue<ScaredState>();
    }

    void HandleDollVomitingEvent(ItemBehaviour item)
    {
        // Reacts only to a doll within graph range 1 and only while she is clean; emptying the
        // doll keeps the same doll from dirtying her again.
        if (BuildGraph.instance.AreNeighbors(this.gameObject, item.gameObject, 1) && state != MomState.messy)
        {
			DisplayFloatingText("FT_DOLL_MESS");
			MakeMomMessy();
            item.GetComponent<DollBehaviour>().RunOutOfVomit();
        }
        
    }
    void HandleBottleBreak(ItemBehaviour item)
    {
        // Range 2 of `BuildGraph` but not range 0, so a break on the range-0 test is excluded from
        // this scream.
        if (BuildGraph.instance.AreNeighbors(this.gameObject, item.gameObject, 2) 
            && !BuildGraph.instance.AreNeighbors(this.gameObject, item.gameObject, 0))
        {
            inIdleLoop=false;
            b_movingToSpank=false;
            DisplayFloatingText("FT_BOTTLE_CRASH_NEAR");
            _machine.changeState<MomScreamState>();
            ToggleAllDressesClickable(true);
		}
    }
    
    public override void GetHitByBottle(Vector3 hitSpot)
    {
        MakeMomMessy();
        GameEventManager.TriggerCharGotHitByBottle(this);
    }

    public override void GetHitByCart()
    {
		// While messy a cart hit only inserts a surprise after the current state and keeps her
		// queue; while clean the base reaction applies.
		if (state == MomState.messy) 
		{
			DisplayFloatingText ("FT_CRASH");
			SpawnFloatingSkull (HUDBehaviour.HUDSkullType.normal);
			_machine.InsertState<SurprisedState>(1);
            DoFearSound();
		} 
		else {
            base.GetHitByCart ();

		}
    }

    public void SpankKid(CharacterBehaviour kid)
    {
        PlayBeatAnimation("Spank");
        DisplayFloatingText("FT_SPANK_KID");
        kid.LeaveMouseTrap();
        kid._machine.changeState<TimedAnimateState>("Spank", "_Spank");
        kid.SpawnFloatingSkull(HUDBehaviour.HUDSkullType.normal);
        GameEventManager.TriggerCharSpanked(kid);
        // Cleared last, which lets a later collision queue a new spank.
        b_movingToSpank = false;
    }

    public override void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.tag == "character" && !b_movingToSpank)
        {
            CharacterBehaviour otherCharacter = collision.gameObject.GetComponent<CharacterBehaviour>();
            // Only the character named Brat or a name containing twin, checked case-insensitively,
            // can be spanked here.
            bool b_potentialTunnelGuy =otherCharacter.name=="Brat" || otherCharacter.name.ToLower().Contains("twin");
            if ( otherCharacter.GetState() == "TrappedState" && b_potentialTunnelGuy)
            {
                Vector3 positionAdjacent = otherCharacter.transform.position;
                Vector3 orientationInversed = -otherCharacter.transform.forward;
                float distanceBetweenCenters = 1;
                // The meeting spot is one unit behind the kid. For example, a kid at (4,0,2)
                // facing +z gives (4,0,1).
                Vector3 meetingSpot = positionAdjacent + orientationInversed.normalized * distanceBetweenCenters;
                b_movingToSpank = true;
                _machine.changeState<TimedAnimateState> ("Scold", "_Scold");
                _machine.AddToQueue<MovingToState>(meetingSpot);
                _machine.AddToQueue<TurnState>(otherCharacter.transform.position);
                _machine.AddToQueue<CustomActionState>(
                    ()=> {
                        SpankKid(otherCharacter);
                    }
                );
            }
        }
        // The base handler runs for every collision, whether or not a spank was queued.
        base.OnCollisionEnter(collision);
    }
    
	public void MakeMomMessy()
	{
		inIdleLoop=false;
		b_movingToSpank=false;
		// The current state and any pending spank walk are dropped before this point, so the
		// sequence below is not mixed with them.
		if (this.state == MomState.clean) {
			state = MomState.messy;
		}

		// Without a vanity anchor she is only scared for 2.5 seconds; the skin is not swapped, and
		// nothing in this method resets her to clean.
		if (m_AnchorObject == null) {
			_machine.changeState<ScaredState> ("Scared", true, 2.5f);
			return;
		}

		transform.Find ("R:mother").GetComponent<Renderer> ().material.mainTexture =  Resources.Load(GLOBALS.MOMMESSSKIN) as Texture;
		ItemBehaviour anchor = m_AnchorObject.GetComponent<ItemBehaviour> ();

		PlayBeatAnimation("Alert");//begin scolding

		string sequenceState = "MomScreamState";
		GameObject[] sequenceObjects = new GameObject[] { this.gameObject };
		GameManager.instance.level.sequencer.StartSequence(this.name, sequenceState, sequenceObjects);

		_machine.changeState<TimedAnimateState> ("Idle");
		// She dashes to the anchor's approach position, faces the vanity, then `ForceMoveState`
		// places her exactly on it.
		_machine.AddToQueue<DashState> (anchor.anchorPosition, 1.2f);

		_machine.AddToQueue<CustomActionState>(
			()=>{
				transform.LookAt(anchor.transform.position - anchor.transform.forward);
			}
		);

		_machine.AddToQueue<ForceMoveState> (anchor.transform.position); //force this to do an exact move
		_machine.AddToQueue<CustomActionState>(
			()=> {
				DisplayFloatingText("FT_VANITY_BAD");
				transform.LookAt(anchor.transform.position - anchor.transform.forward);
				ToggleAllDressesClickable(true);
				SpawnFloatingSkull(HUDBehaviour.HUDSkullType.normal);
				GameEventManager.TriggerActorScared(gameObject, HUDBehaviour.HUDSkullType.normal);
            }
		);
		_machine.AddToQueue<MomScreamState> ();
		_machine.AddToQueue<CustomActionState>(
			()=> {
				// Last queued step: she is clean again and her skin is restored only once the
				// scream state has been popped, which `AE_AnimationEnded` does.
				state=MomState.clean;
				transform.Find("R:mother").GetComponent<Renderer>().material.mainTexture=Resources.Load(GLOBALS.MOMCLEANSKIN) as Texture;
			}
		);
	}

    public override void ReturnToAnchor()
    {
        // The flag is cleared before the early returns, so a new return can be requested even when
        // nothing happens here.
        b_returnToAnchorQueued = false;
        
        if (m_AnchorObject == null)
        {
            return;
        }
        ItemBehaviour anchor = m_AnchorObject.GetComponent<ItemBehaviour>();
        // She acts only while at most one state is queued, so a longer queued reaction is not
        // overwritten.
        if (anchor != null && _machine.GetSizeofStateQueue() <= 1)//this is confusing. if there is an anchor, there's no point to returning, except maybe a one-time occurance
        {
            inIdleLoop=true;
            string idleType="IdlePrimp";
            float dist = distanceTo(anchor.gameObject);
            // At 1 unit or closer she does not move, but `inIdleLoop` has already been set to
            // true.
            if (dist > 1)//this dist check is supposed to stall multiple away from an anchor
            {
                _machine.changeState<MovingToState> (
                        anchor.anchorPosition, "Walk" , true);//continue with move

                _machine.AddToQueue<CustomActionState>(
                    ()=> {
                        transform.LookAt(anchor.transform.position - anchor.transform.forward);
                    }
                );
                _machine.AddToQueue<ForceMoveState> (anchor.transform.position);
                _machine.AddToQueue<CustomActionState>(
                    ()=> {
                        transform.LookAt(anchor.transform.position - anchor.transform.forward);
                        DisplayFloatingText("FT_VANITY_GOOD");
                    }
                );
                _machine.AddToQueue<IdleState>(idleType); //lol, primp
            }
          
        }
        
    }

    public override void GetStuckinMouseTrap(MouseTrapBehaviour trap)
    {
        // While dashing she disarms the trap instead of getting stuck in it.
        if(GetState()!="DashState"){
            base.GetStuckinMouseTrap(trap);
        }
        else{
            trap.DisarmTrap();
        }
    }

    public override void AE_AnimationEnded(string animationName){
        base.AE_AnimationEnded(animationName);
        // The scream state has no end of its own; it is popped when an animation named scream (any
        // case) ends.
        if(GetState()=="MomScreamState" && animationName.ToUpper()=="SCREAM"){
            _machine.popState();
        }
    }
}
