using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// This is the class for all the behaviour that all the characters have, it has
/// all the basic characters properties.
/// </summary>
[RequireComponent( typeof (Animator))]
[RequireComponent( typeof (Seeker))]
[RequireComponent( typeof (MeshRenderer) )]
[RequireComponent( typeof (CapsuleCollider) )]
[RequireComponent( typeof (Rigidbody) )]
[RequireComponent( typeof (AudioSource) )]

public abstract class  CharacterBehaviour: MonoBehaviour {
	#region variables

	public GameObject 							m_AnchorObject;						//Indicates the GameObject this character should return to if no action must be taken
	public GameObject 							m_destinationObject;				//Indicates the GameObject this Character is currently attempting to reach.
	
	[HideInInspector]public string 				m_currentAnimationLoop 		= "idle";	//Name of the animation currently looping
	public	Color								floatingTextColor			= Color.white;
	
	protected bool								b_canGetStuckinTrap			= true;
	private bool 								b_Frozen;
	public float 								m_idleTimeBeforeReturningToAnchor = 5.0f;		

	protected bool								b_returnToAnchorQueued;
	protected StopWatch							m_stopwatch					= new StopWatch();
	protected bool 								b_inIdleLoop;
	public bool traceStateChanges;
	protected Hashtable overheadTextKeysTable;

	#region Movement & Rotation
	
	public float 								reactiontime 	= 0.5f; //the amount of time the character waits before willing to rotate
	public float 								rotationspeed 	= 10.0f;//the character's rotation rate
	public float 								speed 			= 3.0f; //the speed the character moves at

	[HideInInspector]protected int 				snapangle 		= 45;	//Related with making sure a character will always look to an angle defined by multiplies of the snapangle variable
	
	#endregion Movement & Rotation

	#region Idle State Specific

	protected StopWatch 						m_IdleTextStopwatch 	= new StopWatch();

	#endregion

	#region State Machine
	[HideInInspector]public SKStateMachine<CharacterBehaviour> _machine; // A reference to the state machine
	[HideInInspector]public bool hiding;
	#endregion

	#region Character events specific stuff
	private BumperBehaviour lastBumperHit;
	#endregion

	#endregion

	#region Properties
	public bool FROZEN //when true, these characters cant move
	{
		get { return b_Frozen; }
		set
		{
			if(value)
			{
				// Freezing also stops animation by setting its speed to 0. Unfreezing restores it
				// to 1.
				animationSpeed = 0.0f;
			}
			else
			{
				animationSpeed = 1.0f;
			}
			b_Frozen = value;
		}
	}
	/// <summary>
	/// Whether the object is currently in the idle loop (should return to anchor & be affected by events)
	/// </summary>
	public virtual bool inIdleLoop
	{
		get { return b_inIdleLoop; }
		set
		{
			if(value)
			{
				// The text timer starts only on a false to true change, so setting true again does
				// not restart the 30 second countdown. Idle music is still requested every time.
				if(!b_inIdleLoop)
				{
					m_IdleTextStopwatch.Start(false);
				}

				b_inIdleLoop = value;
				GameManager.instance.level.StartIdleMusic(this);
			}
			else
			{
				b_inIdleLoop = value;
				m_IdleTextStopwatch.Stop();
				GameManager.instance.level.StopIdleMusic();
			}
		}
	}

	#endregion

	#region Initialization and input managment
	public virtual void Start()
	{
		//Load the language from Text Manager for the character
		LoadCharacterLanguage();

		//Set basic physics for the character
		rigidbody.useGravity = false;
		// All rigidbody motion is frozen. Movement is done by setting the transform directly.
		rigidbody.constraints = RigidbodyConstraints.FreezeAll;
		
		//Set a size to the collider depending on what models that are at
		CapsuleCollider capsule = GetComponent<CapsuleCollider>();
		capsule.center = new Vector3(0.0f,0.5f,0.0f);
		capsule.radius = 0.4f;

		// The machine must exist before ReturnToAnchor is called, because that method queries and
		// changes it.
		_machine = new SKStateMachine<CharacterBehaviour>(this, new IdleState("Idle"));

		//Whether the character should start in idle coming back to anchor
		if(m_AnchorObject != null)
		{
			ReturnToAnchor();
		}
	}
	
	public virtual void OnEnable()
	{
		// Each subscription here has a matching removal in OnDisable, so a disabled character
		// receives no events.
		GameEventManager.GloveStartedPunchingEvent	+= HandleGloveStartedPunchingEvent;
		GameEventManager.BumperEvent 				+= HandleBumper;
		GameEventManager.CharStateChangeEvent 		+= HandleCharStateChange;
		GameEventManager.ExplosionEvent				+= HandleExplosion;
		GameEventManager.BunnyHoldingEvent 			+= HandleBunnyHoldingEvent;
		GameEventManager.BunnyRoarEvent += HandleBunnyRoarEvent;

	}
	
	public virtual void OnDisable()
	{
		GameEventManager.GloveStartedPunchingEvent	-= HandleGloveStartedPunchingEvent;
		GameEventManager.BumperEvent 				-= HandleBumper;
		GameEventManager.CharStateChangeEvent 		-= HandleCharStateChange;	
		GameEventManager.ExplosionEvent 			-= HandleExplosion;
		GameEventManager.BunnyHoldingEvent 			-= HandleBunnyHoldingEvent;
		GameEventManager.BunnyRoarEvent -= HandleBunnyRoarEvent;
	}

	public virtual void LoadCharacterLanguage()
	{
		overheadTextKeysTable = TextManager.LoadCharacterLanguage(name);
	}
	#endregion

	#region Update Logic
	public virtual void FixedUpdate() // always on
	{
		Debug.DrawRay(transform.position, transform.forward, Color.red);
		// While FROZEN, the state machine, the return countdown and the idle text timer are all
		// paused.
		if(!FROZEN) // checks whether to update state machine
		{
			// The state name is compared as a plain string all over this class (for example
			// "TrappedState" or "BackingState"), so renaming a state class silently breaks those
			// checks.
			_machine.update(Time.deltaTime);

			if(b_returnToAnchorQueued)
			{
				m_stopwatch.Update();
				if(m_stopwatch.RetrieveTimeElapsed() >= m_idleTimeBeforeReturningToAnchor)
				{
					ReturnToAnchor();
				}
			}

			if(inIdleLoop)
			{
				m_IdleTextStopwatch.Update();
				// Idle text is shown every 30 seconds of idle loop, and the timer is reset each
				// time.
				if(m_IdleTextStopwatch.RetrieveTimeElapsed() >= GLOBALS.IDLETEXTWAITTIME)
				{
					m_IdleTextStopwatch.Reset();
					DisplayIdleText();
				}
			}
		}
	}

	#endregion

	#region Returning Current State Info
	public virtual string GetState()
	{
		//Checks state machine is not empty, is not null
		//prevents NullRef exception and Hides NullRef exceptions
		
		if(_machine == null)
			return string.Empty;
		
		// Returns the bare type name of the current state, and callers compare it against literal
		// class names.
		return _machine.currentState.GetType ().ToString();
	}
	
	public virtual string GetIdleMusicTrack()
	{
		// At level 5 and above, the cower track replaces the idle track.
		if(GameManager.instance.currentLevel[0] >= 5)
		{
			return "Characters/" + name.ToUpper() + "/" + name.ToUpper() + "_Cower";	
		}
		else
		{
			return "Characters/" + name.ToUpper() + "/" + name.ToUpper() + "_Idle";
		}
	}
	#endregion

	#region Core State Machine Funcionality
	public virtual void SpawnFloatingSkull( HUDBehaviour.HUDSkullType skulltype = HUDBehaviour.HUDSkullType.normal)
	{
		//Get Skull ref
		GameObject skull = Instantiate( Resources.Load( "Prefabs/Doodads/FloatingSkull") ) as GameObject;
		skull.name = "FloatingSkull"; // naming for easy destroy call

		//Set parent and transform
		skull.transform.parent = transform;
		skull.transform.localEulerAngles = Vector3.zero;
		skull.transform.localPosition = Vector3.zero;

		//Initialize Float for Skull type, follow char
		skull.GetComponent< FloatingSkullBehaviour >().Init( skulltype, gameObject, false );
	}

	public virtual void GetHitByBottle( Vector3 hitSpot)
	{
		//End if Final Scare happening to prevent conflicts
		if(GameManager.instance.level.state == LevelBehaviour.WMLevelState.finalscare)
		{
			// During the final scare, bottle hits are ignored entirely.
			return;
		}

		inIdleLoop = false;

		//Text stuffs
		DisplayFloatingText("FT_BOTTLE_HIT");

		//Scared on Hit -> Queued turn -> event -> Depending on Char's Bottle behaviour
		_machine.changeState<ScaredState>();
		_machine.AddToQueue<TurnState>(hitSpot);
		GameEventManager.TriggerCharGotHitByBottle(this);
	}

	public virtual void GetHitByCart()
	{
		//Conditions
		inIdleLoop = false;
		
		//Grid and Text
		snapToGrid();
		DisplayFloatingText("FT_CRASH");
		
		// The short delay keeps this character from becoming scared at the same moment as others.
		_machine.changeState<ScaredState>(string.Empty,true,.1f); //Scared state with delay so not scared at same time
		_machine.AddToQueue<TimedLoopState>("KO", GLOBALS.KOCLIP, 2.0f); // KO after being scared
		
		DoFearSound(); // Sound
	}
	
	public virtual void GetHitByArrow()
	{
		//Conditions
		inIdleLoop = false;
		
		//Text
		if(GameObject.FindGameObjectWithTag("arrow") != null)
		{
			if(GameObject.FindGameObjectWithTag("arrow").GetComponent<ArrowBehaviour>().IsOnFire())
			{
				DisplayFloatingText("FT_FIREARROW_HIT");
			}
			else
			{
				DisplayFloatingText("FT_ARROW_HIT");
			}
		}
		else 
		{ // if no arrow
			DisplayFloatingText("FT_ARROW_HIT");
		}
		
		_machine.changeState<ScaredState>("Scared",true,2.5f);
		GameEventManager.TriggerCharShot(this);
	}
	
	public virtual void GetHitByTikiSpitball(TikiSpitballBehaviour spitball)
	{
		inIdleLoop = false;
	}
	
	public virtual void GetHitByGlove()
	{
		GameEventManager.TriggerCharPunchedByGlove(this);
		inIdleLoop = false;
		_machine.changeState<TimedLoopState>("Spin", "_Spin", 1.0f);
		_machine.AddToQueue<TimedLoopState>("KO", GLOBALS.KOCLIP, 1.0f);
		_machine.AddToQueue<ScaredState>();
	}
	
	public virtual void GetHitByWallHangingObject(ItemBehaviour item)
	{
		GameEventManager.TriggerCharHitByWallHangingObject(this);
		
		inIdleLoop = false;
		_machine.changeState<ScaredState>();
		_machine.AddToQueue<TimedLoopState>("KO", GLOBALS.KOCLIP, 1.0f);
	}
	
	public virtual void DisplayIdleText()
	{
		if(!inIdleLoop)
		{
			return;
		}
		
		if(GameManager.instance.currentLevel[0] == 5)
		{
			DisplayFloatingText("FT_COWER");
		}
		else
		{
			DisplayFloatingText("FT_IDLE");
		}
	}
	#endregion


	#region Item binding overriden functions
	public virtual void GetStuckinMouseTrap(MouseTrapBehaviour trap)
	{
		if(trap.victim == null && b_canGetStuckinTrap)
		{
			DisplayFloatingText("FT_TRAPPED");
			trap.TrapVictim(this.gameObject);
			// Cleared before PlaySoundClip, because sounds are suppressed while in the idle loop.
			inIdleLoop = false;
			
			//Rotation to look at trap if it was facing the other side
			transform.rotation = trap.transform.rotation;
			PlaySoundClip("_TrapSprung",false);
			
			_machine.changeState<ForceMoveState>(trap.transform.position);
			// ForceMoveState first pulls the character onto the trap, and only then does the
			// trapped state begin.
			_machine.AddToQueue<TrappedState>(0.0f);
			
			GameEventManager.TriggerCharStuckInTrap(this);
		}
	}
	
	public virtual void GetBeatenUp()
	{
		if(GetState() == "TrappedState")
		{
			LeaveMouseTrap();
		}
		
		
		
		//Cloud Generation
		GameObject cloud = Instantiate(Resources.Load("Prefabs/Doodads/FightCloud")) as GameObject;
		cloud.transform.position = transform.position;
		cloud.AddComponent<TimedLifeHandler>();
		cloud.GetComponent<TimedLifeHandler>().duration = 2.0f;
		_machine.changeState<TimedLoopState>("KO", GLOBALS.KOCLIP, 4.0f);
		_machine.AddToQueue<ScaredState>();
		
		GameEventManager.TriggerCharBeatenUp(this);
	}
	
	public void SlipOnVomitPuddle(ItemBehaviour puddle)
	{
		GameManager.instance.PlayClip(GLOBALS.VOMITPUDDLESLIPCLIP, false);
		
		_machine.changeState<ForceMoveState>(puddle.transform.position);
		_machine.AddToQueue<TimedAnimateState>("Marbles",GLOBALS.MARBLESCLIP);
		_machine.AddToQueue<ScaredState>("KO",true,2.0f);
		Destroy(puddle.gameObject);
		
		GameEventManager.TriggerCharSlippedOnVomit(this);
	}
	#endregion

    #region Environment Events Util Functions
	public virtual void LeaveMouseTrap()
	{
		// Only acts while the machine is locked. canChangeState must be set true again before
		// changeState, or the switch to IdleState would not take effect.
		if(!_machine.canChangeState)
		{
			GameObject[] mousetraps = GameObject.FindGameObjectsWithTag("mousetrap");
			foreach(GameObject mt in mousetraps)
			{
				// Only a trap within 0.5 units counts as the one holding this character.
				if(distanceTo(mt) <= 0.5f)
				{
					StopLoopAnimation();
					mt.GetComponent<MouseTrapBehaviour>().ReleaseVictim();
					_machine.canChangeState = true;
					_machine.changeState<IdleState>();
					return;
				}
			}
			Debug.LogWarning(name + " tried to leave a trap, but there are no traps near it");
		}
	}
	
	public virtual void HandleHidingHoleDestroyed(ItemBehaviour item) 
	{	
	}
		
	public virtual void HandleExplosion (ItemBehaviour item)
	{
		// Only characters within 1.5 units of the explosion react.
		if(distanceTo(item.gameObject) <= 1.5f)
		{
			inIdleLoop = false;
			DisplayFloatingText("FT_EXPLODE");
			
			_machine.changeState<TimedLoopState>("Spin", "_Spin", 1.0f);
			// At level 5 the scared follow-up is skipped, and only the spin runs.
			if(GameManager.instance.currentLevel[0] != 5)
			{
				_machine.AddToQueue<ScaredState>("Scared",true,3.0f);
			}
			
			DoFearSound();
			
			GameEventManager.TriggerCharacterExploded(this);
		}
	}
	
	public virtual void HandleGloveStartedPunchingEvent (ItemBehaviour item)
	{
		if(distanceTo(item.anchorPosition) <= 1.5f)
		{
			GetHitByGlove();
		}
	}
	
	
	public virtual void HandleBumper(ItemBehaviour bumper)
	{	
		BumperBehaviour bumperbehaviour = bumper.gameObject.GetComponent<BumperBehaviour>();
		// Stored even when out of range. OnTriggerEnter uses it to ignore this same bumper while
		// backing away from it.
		lastBumperHit = bumperbehaviour;
		// The bumper pushes only characters within 0.75 units of its hit zone.
		if(distanceTo(bumperbehaviour.hitzone) <= 0.75f)
		{
			if(GetState() == "BackingState")
			{
				GameEventManager.TriggerCharBumpedWhileBacking(this);
			}
			
			inIdleLoop = false;
			m_destinationObject = bumper.gameObject;
			// The character is moved onto the hit zone and snapped to the grid before turning, so
			// the backing path starts from a cell centre.
			transform.position = bumperbehaviour.hitzone;
			snapToGrid();
			_machine.changeState<TurnState>(bumper.transform.position,.1f,true);
			_machine.AddToQueue<BackingState>("SpinLoop",bumper.transform.forward);		
			
			_machine.AddToQueue<IdleState>();
			DoFearSound();
		}
	}
	
	public virtual void SetNextAnchorCobweb()
	{
	}
	
	/// <summary>
	/// This is to make sure that the character begins walking back towards their anchor if they were bumped or wall hanged while not in the idle loop.
	/// </summary>
	/// <param name="machinechanging">The character whose state is changing.</param>
	public virtual void HandleCharStateChange(CharacterBehaviour machinechanging)
	{
		if(machinechanging != this)
		{
			return;
		}
		
		//Not in idle loop but becoming idle
		if((!b_inIdleLoop && GetState() == "IdleState") || (b_inIdleLoop && !IsNearAnchorinState("IdleState")))
		{
			// Starts the return countdown that FixedUpdate checks against
			// m_idleTimeBeforeReturningToAnchor.
			m_stopwatch.Start(false);
			b_returnToAnchorQueued = true;
		}
		else if(b_returnToAnchorQueued)
		{
			b_returnToAnchorQueued = false;
		}
	}
	
	public virtual void HandleBunnyHoldingEvent(ItemBehaviour item)
	{
		GirlBehaviour girl = GameManager.instance.level.levelcharacters["Girl"] as GirlBehaviour;
		if(girl == null)
		{
			return;
		}
		
		// Trap capture is disabled for the whole scold sequence. It is turned on again only by the
		// queued action that scolds the girl.
		b_canGetStuckinTrap = false;
		inIdleLoop = false;
		
		Vector3 position = girl.transform.position;
		Vector3 direction = girl.transform.forward;
		float distanceInfrontOfSign = 1.0f;
		// This aims one unit in front of the girl along her facing direction.
		Vector3 targetposition = position + direction.normalized*distanceInfrontOfSign;
		
		_machine.changeState<SurprisedState>();
		_machine.AddToQueue<MovingToState>(targetposition,"Walk",true);
		_machine.AddToQueue<TurnState>(girl.transform.position);
		_machine.AddToQueue<CustomActionState>(new System.Action(()=>{DisplayFloatingText("FT_SCOLD");}));
		_machine.AddToQueue<TimedAnimateState>("Scold","_Scold");
		_machine.AddToQueue<ThrowingState> (item, 0.7f);
		_machine.AddToQueue<CustomActionState>(new System.Action(()=>
		{
			girl.GetScolded(item as BunnyBehaviour);
			b_canGetStuckinTrap = true;
		}));
		_machine.AddToQueue<TimedAnimateState>("Scold","_Scold");
	}

	public virtual void HandleBunnyRoarEvent(ItemBehaviour item)
	{
		// Reacts only when the two are graph neighbours at a distance of 1. Gestures stay locked
		// until the final queued action unlocks them.
		if(BuildGraph.instance.AreNeighbors(this.gameObject, item.gameObject, 1))
		{
			// This lock is released only by the last queued action, so that action must stay last
			// in the queue.
			GameManager.instance.level.lockGestures(this.gameObject, true);
			inIdleLoop = false;
			_machine.changeState<ScaredState>();
			_machine.AddToQueue<TurnState>(item.transform.position);
			_machine.AddToQueue<ThrowingState> (item, 0.7f);
			_machine.AddToQueue<CustomActionState>(new System.Action(()=>
			{
				GameManager.instance.level.unlockGestures(this.gameObject);
			}));
		}
	}

	#endregion

	#region General Physics Util Functions

	/// <summary>
	/// Called when a collider triggers another.
	/// </summary>
	public virtual void OnTriggerEnter(Collider collider)
	{		
		switch(collider.tag)
		{
		case "marbles":
		case "carpet":
		case "mousetrap":
		case "coathanger":
		case "floor":
			// These tags are ignored on purpose, so walking over floor items does not stop
			// movement.
			break;
		case "puddle":
			// A puddle trips the character only while it is active. Slipping destroys the puddle.
			if(collider.GetComponent<PuddleBehaviour>().state == PuddleBehaviour.puddleState.active)
			{
				SlipOnVomitPuddle(collider.GetComponent<PuddleBehaviour>());
			}
			break;
		default:
			// While backing, any other trigger (apart from the bumper that caused the backing)
			// stops the character.
			if(GetState() == "BackingState" && lastBumperHit != collider.GetComponent<BumperBehaviour>())
			{
					Debug.Log("trigger with something " + collider.tag);
					StopMoving();
			}
			break;
		}
	}

	/// <summary>
	/// Called when a collider hits another collider. Could be character or inanimate object.
	/// </summary>
	/// <param name='collision'>
	/// A reference to the game object that is being collided with.
	/// </param> 
	public virtual void OnCollisionEnter(Collision collision)
	{
		switch(collision.collider.tag)
		{
		case "character":
			CharacterBehaviour other = collision.gameObject.GetComponent<CharacterBehaviour>();

			//Charging when you hit a character. 
			if(other.GetState() == "ChargeState")
			{
				inIdleLoop = false;
				bool twinDoesNothingBecauseFoolGlassStuff = false;
				if (name.ToLower().Contains("twin"))
				if (GetComponent<TwinBehaviour>().attachedToTwin)
				{
					twinDoesNothingBecauseFoolGlassStuff = true;
				}
				
				inIdleLoop = false;
				snapToGrid();
				StopMoving();
				
				if (twinDoesNothingBecauseFoolGlassStuff)
					GetComponent<TwinBehaviour>().FakeScare();
				else
				{
					_machine.changeState<TimedLoopState>("Spin", "_Spin", 1.0f);
					_machine.AddToQueue<ScaredState>();
					GameEventManager.TriggerCharChargedByOtherChar(this);
				}
			}
			
			// Free dash Character dashing so both do scared
			else if(other.GetState() == "DashState")
			{
				bool twinDoesNothingBecauseFoolGlassStuff = false;
				if (name.ToLower().Contains("twin"))
				{
					if (GetComponent<TwinBehaviour>().attachedToTwin)
					{
						twinDoesNothingBecauseFoolGlassStuff = true;
					}
				}
				
				inIdleLoop = false;
				snapToGrid();
				StopMoving();
				
				if (twinDoesNothingBecauseFoolGlassStuff)
				{
					break;
				}
				
				// 1 - Timebar Ref, 2 - Avoidance branch state to come back to
				GameObject[] actors = new GameObject[] {this.gameObject,collision.gameObject};
				// The sequence is given both characters involved in the dash.
				GameManager.instance.level.sequencer.StartSequence(this.name,"idlestate",actors);
									
				// A frozen character is thawed so that the spin and scared reaction can run.
				// Otherwise FixedUpdate would never update the machine.
				if(FROZEN)
				{
					//for the olds and patient zero
					FROZEN = false;
				}
				
				if(other.name == "Brat" && name == "Grandpa")
				{
					DisplayFloatingText("FT_CRASH_BRAT");
				}
				
				_machine.changeState<TimedLoopState>("Spin","_Spin",1.0f);
				_machine.AddToQueue<ScaredState>();
				GameEventManager.TriggerCharChargedByOtherChar(this);
				}
			
			// Character Backing 
			else if(other.GetState() == "BackingState")
			{
				inIdleLoop = false;
				snapToGrid();
				_machine.changeState<TurnState>(other.transform.position);
		}
			else if(GetState() == "ChargeState")
			{
			snapToGrid();
			StopMoving ();
		} else if(GetState() == "BackingState")
			{
			snapToGrid();
			_machine.changeState<TurnState>(other.transform.position);
		}
			break;
		case "floor":
			break; // get rid of the spammy warning
		default:
			if(GetState() == "BackingState")
			{
				Debug.Log("collision with something " + collision.collider.tag);
				StopMoving();
			}
			else if(GetState() == "ChargeState")
			{
				StopMoving();
				GameEventManager.TriggerCharChargeCrash(this);
			}
			break;
		}		
	}

	#endregion


	#region Movement Related

	/// <summary>
	/// how far away this unit is from target position in world
	/// </summary>
	public virtual float distanceTo(Vector3 targetpos)
	{
		return Vector3.Distance (transform.position, targetpos);
	}
	
	/// <summary>
	/// how far away this unit is from item position in world
	/// </summary>
	public virtual float distanceTo(GameObject item)
	{
		return Vector3.Distance (transform.position, item.transform.position);
	}
	
	public bool alignedWith(GameObject item)
	{
		float laxness = 0.30f;
		float distancex = transform.position.x - item.transform.position.x;
		float distancez = transform.position.z - item.transform.position.z;

		// Aligned means sharing a row or a column within 0.30 units. For example, dx = 0.2 with dz
		// = 3 still counts as aligned.
		if((distancex < laxness && distancex > -laxness) 
			|| (distancez < laxness && distancez > -laxness))
		{
			return true;
		}
		else
		{
			return false;
		}
	}	
	
	/// <summary>
	/// stop dead in its tracks, reset its animation.
	/// </summary>
	public virtual void StopMoving()
	{
		snapToGrid();
		//reset state back to idle
		_machine.changeState<IdleState>();
	}
	
	/// <summary>
	/// set object to center of current grid cell on map, 
	/// if we dont do this we have situation where units can stop on seem of two elevation maps and this messes with model rendering.
	/// </summary>
	public virtual void snapToGrid()
	{
		Vector3 currentposition = this.transform.position;
		// Only x and z are rounded to whole units, and height is kept. For example, (2.6, 0.4,
		// -1.4) becomes (3, 0.4, -1).
		this.transform.position = new Vector3(Mathf.RoundToInt(currentposition.x),currentposition.y,Mathf.RoundToInt(currentposition.z));
		// The rigidbody position is set as well, so physics starts from the snapped cell and not
		// the old spot.
		rigidbody.position = this.transform.position;
	}

	//similar to the snap function, but snaps rotation to a snapangle, note that snapangle is in degrees since euler angles work that way
	public virtual void snapToAngle()
	{
		// snapangle is in degrees. Adding half of it before the integer division rounds to the
		// nearest multiple. With 45: offset 22, so a y of 100 gives (122/45)*45 = 90, and a y of
		// 113 gives (135/45)*45 = 135.
		Vector3 currentangles = transform.localEulerAngles;
		int roundedy = Mathf.RoundToInt(currentangles.y);
		int snapoffset = (snapangle/2);
		
		// Integer division does the rounding here. Do not turn these into floats, or the snap is
		// lost.
		int snappedangle = ((roundedy + snapoffset)/snapangle) *snapangle;
		
		transform.localEulerAngles = new Vector3(currentangles.x, snappedangle, currentangles.z);

		while(snappedangle > 360)
		{
		    snappedangle-=360; //normalize so rotation can be compared to 360, which is what unity uses
		}
		transform.eulerAngles = new Vector3(0.0f,transform.eulerAngles.y,0.0f);
		
	}

	public virtual void ToggleRendererVisibility(bool toggle)
	{
		foreach(Transform childtransform in transform)
		{
			if( childtransform.renderer !=null)
			{
				childtransform.renderer.enabled = toggle;
			}
		}
		
	}	

	#endregion

	#region Animation Functions

	/// <summary>
	/// stepBacks the character back 1 unit in the direction they face, used for pushing them back after colisions and events
	/// </summary>
	public virtual void stepBack()
	{
		Vector3 currentposition = transform.position;
		Vector3 backwards = -(transform.forward);
		float distance =1.0f;
		// Moves exactly 1 unit backwards with no collision check. stepForward moves 0.3 units the
		// same way.
		Vector3 targetpos = currentposition + (backwards.normalized * distance);
		transform.position = targetpos;
	}
	
	/// <summary>
	/// stepForward the character 30cm in the direction they face, used for stepping forward after colisions and events
	/// </summary>
	public virtual void stepForward()
	{
		Vector3 currentposition = transform.position;
		Vector3 forwards = transform.forward;
		float distance =0.3f;
		Vector3 targetpos = currentposition + (forwards.normalized * distance);
		transform.position = targetpos;
	}
	
	/// <summary>
	/// gets my cell as 2d vector from build graph, if its off of a graph, it will not find grid units, and might error out
	/// </summary>
	public int[] getGridCell()
	{
		int[] gridcell = new int[2];
		// The position must lie on the BuildGraph grid for this lookup.
		BuildGraph.GridPosition currentgridpos = BuildGraph.instance.GetGridPosition(transform.position);
		gridcell[0] = currentgridpos.x;
		gridcell[1] = currentgridpos.y;

		return gridcell;
	}
	
	public virtual void Surprise()
	{
	}
	
	public virtual float DoFearSound ()
	{
		int ghostLevel = GameManager.instance.level.ghostLevel;
		// The suffix depends on the level's ghostLevel. For example, ghostLevel 2 gives
		// "_L2_Scared".
		string clipname = "_L" + ghostLevel.ToString() + GLOBALS.SCAREDCLIP;
		
		return PlaySoundClip(clipname, false);
	}
	
	#endregion
	#region Audio and Audio Utilities
	public void DisplayFloatingText(string key)
	{
		// A missing key yields null from the Hashtable. The warning is only logged in debug mode.
		if(overheadTextKeysTable[key] != null)
		{
			string texts = (overheadTextKeysTable[key] as string);
			// Each text entry can hold several variants separated by '/'. One is picked at random,
			// because the int overload of Random.Range excludes its upper bound.
			string[] texts_array = texts.Split('/');
			string defaultText =  texts_array[Random.Range(0, texts_array.Length)];
			GameManager.instance.GetComponent<FloatingTextManager>().CreateFloatingTextBox(this.gameObject, defaultText, GLOBALS.CHARACTERFLOATINGTEXTTIMEPERCHAR, floatingTextColor);
		}
		else if(GameManager.instance.DEBUG_MODE)
		{
			Debug.LogWarning("Cannot find character text for key: " + key);
		}
	}
	
	public virtual float PlaySoundClip(string clipname, bool loop = false)
	{
		//Cannot play clip when sound is off, when idling or when the clip name is empty
		if(!GameManager.instance.SOUND_ACTIVE || inIdleLoop || clipname.Length <= 1)
			return 0;

		AudioSource sound = GetComponent<AudioSource>();
		// The resource path is built from the upper-cased object name plus the suffix. For
		// example, name "Grandpa" with "_TrapSprung" gives
		// Audio/Characters/GRANDPA/GRANDPA_TrapSprung.
		string clipPath = "Audio/Characters/" + name.ToUpper() + "/" + name.ToUpper() + clipname;
		AudioClip clip =  Resources.Load(clipPath) as AudioClip;
		
		if(clip == null)
		{
			Debug.Log("the clip " + ( name.ToUpper() + clipname) + " could not be found" );
			return 0;
		}
		
		sound.clip = clip;
		sound.loop = loop;
		sound.Play();
		
		// Returns the clip length in seconds so callers can time against it. It returns 0 whenever
		// nothing was played.
		return sound.clip.length;
	}
	
	public virtual void stopClip()
	{
		AudioSource sound = GetComponent<AudioSource>();
		if(sound != null)
		{
			sound.Stop();	
		}
	}
	#endregion
	
	#region Idle loop and return to anchor funcionality
	///<summary>
	///Checks if the character is currently near his anchor and in a specific state
	///</summary>
	public virtual bool IsNearAnchorinState(string state = "IdleState")
	{
		if(m_AnchorObject != null)
		{
			ItemBehaviour anchoritem = m_AnchorObject.GetComponent<ItemBehaviour>();
			
			if(anchoritem != null)
			{
				// Counts as home only within 0.5 units of the anchor's anchorPosition and in the
				// given state.
				if(distanceTo(anchoritem.anchorPosition) <= 0.5f && GetState() == state)
				{
					return true;
				}
			}
		}
		
		return false;
	}
	
	public virtual bool IsNearAnchor()
	{
		if(m_AnchorObject != null)
		{
			ItemBehaviour anchoritem = m_AnchorObject.GetComponent<ItemBehaviour>();
			
			if(anchoritem != null)
			{
				if(distanceTo(anchoritem.anchorPosition) <= 0.5f)
				{
					return true;
				}
			}
		}
		
		return false;
	}
	
	
	//a way to share results of asking for this character to get a path to its anchor from its current position, this is how we know a character is stuck
	public virtual void ReactToPathpossibleQuery(IEnumerable<Vector3> pathfound)
	{
		if(pathfound == null)
		{
			Debug.Log(name + "Has no Path available");
		}
		else
		{
			Debug.Log(name + "Has a Path available!");
		}
	}
	
	
	/// <summary>
	/// return to anchor point, typically to return to default position, this is only called when needed, since most souls have default idle state
	/// </summary>
	public virtual void ReturnToAnchor()
	{
		// The flag is cleared before any early exit. Without this, a character with no anchor
		// would retrigger this call every FixedUpdate once the timer ran out.
		b_returnToAnchorQueued = false;
		
		if(m_AnchorObject == null)
			return;
		
		ItemBehaviour returnanchor = m_AnchorObject.GetComponent<ItemBehaviour>();
		// Only walks home when at most one state is queued, so a pending reaction sequence is not
		// overridden.
		if(returnanchor != null && _machine.GetSizeofStateQueue() <= 1)
		{
			// This is set before the walk starts, so the walk counts as idle behaviour. It also
			// means PlaySoundClip stays silent while the character walks home.
			inIdleLoop = true;
			_machine.changeState<MovingToState>(returnanchor.anchorPosition, "Walk", true); //walkloop
		}
	}
	#endregion
	
	#region Animations
	public virtual void SetLoopAnimation(string animationname)
	{
		if(GetComponent<Animator>() == null)
			return;
		
		GetComponent<Animator>().SetBool(animationname, true);
		m_currentAnimationLoop  = animationname;
	}
	
	public virtual void StopLoopAnimation()
	{
		if(GetComponent<Animator>() == null || m_currentAnimationLoop == null)
			return;
		
		GetComponent<Animator>().SetBool(m_currentAnimationLoop, false);
		m_currentAnimationLoop = null;
	}
	
	public virtual void StopLoopAnimation(string animation)
	{
		if(GetComponent<Animator>() == null)
			return;
		
		GetComponent<Animator>().SetBool(animation, false);
	}
	
	public bool IsInAnimationLoop
	{
		get
		{
			return m_currentAnimationLoop != null;
		}
	}
	
	public virtual void PlayBeatAnimation(string animationname)
	{
		if(GetComponent<Animator>() == null)
			return;
		
		if(IsInAnimationLoop)
		{
			StopLoopAnimation();
		}
		GetComponent<Animator>().SetTrigger(animationname);
	}

	/// <summary>
	/// The trigger is set before the loop bool is cleared. PlayBeatAnimation does the reverse
	/// order.
	/// </summary>
	public virtual void PlayBeatAnimationFromLoop(string animationname)
	{
		if(GetComponent<Animator>() == null)
			return;
		
		GetComponent<Animator>().SetTrigger(animationname);

		if(IsInAnimationLoop)
		{
			StopLoopAnimation();
		}
	}
	
	public float animationSpeed
	{
		get
		{
			if(GetComponent<Animator>() == null)
			{
				// Returns -1 when there is no Animator, so that case can be told apart from a real
				// speed of 0.
				return -1.0f;
			}
			
			return GetComponent<Animator>().speed;
		}
		set
		{
			if(GetComponent<Animator>() == null)
			{
				Debug.LogWarning("Character " + this.name + " doesn't have an Animator");
			}
			else
			{
				GetComponent<Animator>().speed = value;
			}
		}
	}
	#endregion Animations

	#region Events
	/// <summary>
	/// Handles animation events.
	/// </summary>
	/// <param name='animationName'>
	/// The name of the animation that was just completed
	/// </param>
	public virtual void AE_AnimationEnded(string animationName)
	{
		if(GetState() == "TimedAnimateState")
		{
			// The comparison ignores case. Only a matching animation end pops the timed state.
			if(_machine.currentState.animation.ToUpper() == animationName.ToUpper())
			{
				_machine.popState();
			}
		}
	}
	#endregion
}
