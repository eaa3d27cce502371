/*
 * Drives the girl character. She answers a drink spill by fetching punch and refilling the drink
 * table, carrying any poison from the bowl to the table. She comes in to catch a dancing
 * character, and she reacts to bunny danger, finding the bunny and being scolded. innerAnchor is
 * her home spot. A girl that starts off screen also has outerAnchor at her spawn point and opens
 * and closes characterExit on each trip. While idle with an attachedCharacter she follows it, and
 * her ReturnToAnchor only resumes idling.
 */
using UnityEngine;
using System;

public class GirlBehaviour : CharacterBehaviour {
	
	public Vector3 outerAnchor;
	public Vector3 innerAnchor;
	public float timeToFillPunch = 2;	
	[HideInInspector] public DrinkTableBehaviour table;
	[HideInInspector] public PunchbowlBehaviour punchbowl;
	public bool startsOffScreen;
	private float followDistanceSq = 1.0f;
	public GameObject attachedCharacter;
	
	[HideInInspector] public CharacterExitBehaviour characterExit;
	private Seeker seeker;
	private bool hasPoisonPunch= false;
	private bool b_hasBunny = false;
	
	/// <summary>
	/// Off screen, she spawns at outerAnchor and her home is one unit forward. The drink table and
	/// punchbowl are optional here, but an object tagged "characterexit" is required.
	/// </summary>
	public override void Start(){
		base.Start();
		if(startsOffScreen){
			outerAnchor = transform.position;
			innerAnchor = transform.position + transform.forward;
		}else{
			innerAnchor = transform.position;
		}
	
		if(GameObject.FindGameObjectWithTag("drinktable")){
			table = GameObject.FindGameObjectWithTag("drinktable").GetComponent<DrinkTableBehaviour>();
		}
		if(GameObject.FindGameObjectWithTag("punchbowl")){
			punchbowl = GameObject.FindGameObjectWithTag("punchbowl").GetComponent<PunchbowlBehaviour>();
		}
		characterExit = GameObject.FindGameObjectWithTag("characterexit").GetComponent<CharacterExitBehaviour>();
		seeker = GetComponent<Seeker>();
		
		inIdleLoop = true;
	}
	
	/// <summary>
	/// She follows only while idle. She always faces the target and walks while the squared
	/// distance exceeds 1. For example, 1.5 units away gives 2.25, so she moves speed × fixed step
	/// along her facing each tick.
	/// </summary>
	public override void FixedUpdate(){
		base.FixedUpdate();
		if(inIdleLoop && attachedCharacter!= null){
			Vector3 dirOfMovement = attachedCharacter.transform.position - transform.position;
			transform.LookAt(attachedCharacter.transform.position	);
			if(dirOfMovement.sqrMagnitude >followDistanceSq){
				SetLoopAnimation("Walk");
				transform.position += transform.forward * speed * Time.fixedDeltaTime;	
			}else{
				StopLoopAnimation("Walk");
			}
		}
	}
	
	public override void OnEnable(){
		base.OnEnable();
		GameEventManager.DrinkSpillEvent+=HandleDrinkSpillEvent;
		GameEventManager.CharStartedDancing+=HandleCharStartedDancing;
		GameEventManager.BunnyPinnedOrInPunchEvent+=HandleBunnyPinnedOrInPunchEvent;
		GameEventManager.TentacleSlamEvent+=HandleTentacleSlamEvent;
	}
	
	public override void OnDisable(){
		base.OnDisable();
		GameEventManager.DrinkSpillEvent-=HandleDrinkSpillEvent;
		GameEventManager.CharStartedDancing-=HandleCharStartedDancing;
		GameEventManager.BunnyPinnedOrInPunchEvent-=HandleBunnyPinnedOrInPunchEvent;
		GameEventManager.TentacleSlamEvent-=HandleTentacleSlamEvent;
	}
	
	private void HandleBunnyPinnedOrInPunchEvent(ItemBehaviour item){
		inIdleLoop = false;
		GameManager.instance.level.lockGestures(item.gameObject,true);
		DisplayFloatingText("FT_BUNNY_IN_DANGER");
		_machine.changeState<SurprisedState>();
		_machine.AddToQueue<TurnState>(item.transform.position);
		_machine.AddToQueue<MovingToState>(item.transform.position,"Walk",true);
	}
	
	/// <summary>
	/// She reacts only if she starts off screen and the level has at most two characters. She walks
	/// in, closes the exit, laughs and then catches the dancer.
	/// </summary>
	private void HandleCharStartedDancing(CharacterBehaviour character){
		if(startsOffScreen && GameManager.instance.level.levelcharacters.Count <=2 ){
			inIdleLoop = false;
			characterExit.Open();
			_machine.changeState<MovingToState>(innerAnchor);
			_machine.AddToQueue<CustomActionState>(()=>characterExit.Close());
			_machine.AddToQueue<TurnState>(character.transform.position);
			_machine.AddToQueue<TimedAnimateState>("Laugh","_Laugh");
			_machine.AddToQueue<CustomActionState>(()=>DisplayFloatingText("FT_LAUGH"));
			_machine.AddToQueue<GirlCatchDadDancing>();
		}
	}
	
	private void HandleDrinkSpillEvent(ItemBehaviour item){
		DisplayFloatingText("FT_DRINK_SPILL");	
		inIdleLoop = false;
		GetPunch(item);
	}
	
	/// <summary>
	/// The gestures lock and a sequencer entry starts first. The route is: through the exit if off
	/// screen, to the bowl, serve, TakePunch, to the table entrance, FillDrink, back home, out
	/// through the exit if off screen, and finally unlock.
	/// </summary>
	private void GetPunch(ItemBehaviour drinkTable ){
		inIdleLoop = false;
		GameManager.instance.level.lockGestures(this.gameObject,true);
		GameManager.instance.level.FreezeActors(new GameObject[]{this.gameObject});
		
		GameObject[] seqActors = new GameObject[]{this.gameObject,drinkTable.gameObject,table.gameObject};
		GameManager.instance.level.sequencer.StartSequence(this.name,"CustomActionState",seqActors);
		
		if(startsOffScreen){
			_machine.changeState<CustomActionState>(()=>characterExit.Open());
			_machine.AddToQueue<MovingToState>(innerAnchor);
			_machine.AddToQueue<CustomActionState>(()=>characterExit.Close());
			_machine.AddToQueue<MovingToState>(punchbowl.anchorPosition);
		}else{
			_machine.changeState<MovingToState>(punchbowl.anchorPosition);
		}
		
		_machine.AddToQueue<TurnState>(punchbowl.transform.position);
		_machine.AddToQueue<TimedAnimateState>("Serve","_ServeDrink");
		_machine.AddToQueue<CustomActionState>(()=>TakePunch());
		_machine.AddToQueue<MovingToState>(table.tableEntrancePoint);
		_machine.AddToQueue<TurnState>(table.transform.position);
		_machine.AddToQueue<CustomActionState>(()=>FillDrink());
		_machine.AddToQueue<MovingToState>(innerAnchor);
		
		if(startsOffScreen){
			_machine.AddToQueue<TurnState>(outerAnchor);
			_machine.AddToQueue<CustomActionState>(()=>characterExit.Open());
			_machine.AddToQueue<MovingToState>(outerAnchor);
			_machine.AddToQueue<CustomActionState>(()=>characterExit.Close());
		}
		_machine.AddToQueue<CustomActionState>(()=>GameManager.instance.level.unlockGestures(this.gameObject));
		
	}
	
	
	/// <summary>
	/// This starts a seeker move to innerAnchor, passing on action, only when BuildGraph reports
	/// her position and outerAnchor as neighbours.
	/// </summary>
	private void GoToPoint(Vector3 target,System.Action action = null){
		if( BuildGraph.instance.AreNeighbors(this.transform.position,outerAnchor,0)){
			seeker.startMovingToTarget(innerAnchor,false,false,action);
		}
	}
	
	/// <summary>
	/// Finding the bunny clears the spill flag and moves the gesture lock from her to the bunny. A
	/// bunny being dragged by the rat is hidden. After the surprise, the bunny snaps to her, a good
	/// skull appears and the hug timer starts.
	/// </summary>
	public void GetBunny(BunnyBehaviour bunny)
	{
		inIdleLoop = false;
		b_hasBunny = true;
		if(table != null){
			table.drinkSpilled = false;
		}
		GameManager.instance.level.unlockGestures(this.gameObject);
		GameManager.instance.level.lockGestures(bunny.gameObject,true);
		if(bunny.state == BunnyBehaviour.BunnyState.draggingbyrat){
			bunny.ToggleVisibility(false);
		}
		DisplayFloatingText("FT_FIND_BUNNY");
		_machine.changeState<SurprisedState>();
		_machine.AddToQueue<CustomActionState>(()=>
		{
		bunny.transform.position = this.transform.position;
		SpawnFloatingSkull(HUDBehaviour.HUDSkullType.good);
		bunny.StartGirlHugTimer();
		});
		_machine.AddToQueue<TimedAnimateState>("GetBunny","_Hug");
	}
	
	private void HandleTentacleSlamEvent(ItemBehaviour item){
	
	}
	
	/// <summary>
	/// She stays silent when starting off screen or on level 4-2.
	/// </summary>
	public override void DisplayIdleText()
	{
		if(startsOffScreen || (GameManager.instance.currentLevel[0] == 4 && GameManager.instance.currentLevel[1] == 2)){
			return;
		}
		base.DisplayIdleText ();
	}
	/// <summary>
	/// She plays a two-second scolded loop and walks home only if she is not following someone.
	/// Bunny gestures are unlocked last.
	/// </summary>
	public void GetScolded(BunnyBehaviour bunny)
	{
		 
		inIdleLoop = false;
		b_hasBunny = false;
		
		_machine.changeState<TimedLoopState>("Scolded","_Scolded",2.0f);
		if(attachedCharacter ==null){
			_machine.AddToQueue<MovingToState>(innerAnchor);
		}
		_machine.AddToQueue<CustomActionState>(()=>GameManager.instance.level.unlockGestures(bunny.gameObject));
		
	}
	
	public override void GetStuckinMouseTrap (MouseTrapBehaviour trap)
	{
	}

	/// <summary>
	/// Poison handoff, step one: the bowl's poison moves into hasPoisonPunch, and the bowl is
	/// cleared either way.
	/// </summary>
	public void TakePunch(){
		inIdleLoop = false;
		if(punchbowl.IsPoisoned()){
			hasPoisonPunch = true;
		}
		punchbowl.RemovePoison();	
	}
	
	/// <summary>
	/// Step two: the carried poison is put on the table and then dropped, so one trip carries at
	/// most one dose.
	/// </summary>
	public void FillDrink(){
		inIdleLoop = false;
		table.drinkSpilled = false;	
		table.PlayAnimation("reset");
		table.QueueAnimation("refill");
		PlaySoundClip("_PourDrink");
		if(hasPoisonPunch){
			table.b_isPoisoned = true;
		}
		hasPoisonPunch = false;	
	}
	
	/// <summary>
	/// At world index 5 or above she cowers. Otherwise the level index picks the track, and any
	/// value not listed keeps "GIRL_IdleDad". Level 1 borrows the Dad character's track, so a drunk
	/// dad gives his drunk idle.
	/// </summary>
	public override string GetIdleMusicTrack(){
		string track = "Characters/GIRL/GIRL_IdleDad";
		if(GameManager.instance.currentLevel[0] >= 5){
			return "Characters/GIRL/GIRL_Cower";
		}else{
			switch(GameManager.instance.currentLevel[1]){
			case 1:
				track = GameManager.instance.level.levelcharacters["Dad"].GetIdleMusicTrack();
				break;
			case 2:
				track = "Characters/GIRL/GIRL_IdleMaid";
			break;
			case 3:
				track = "Characters/DAD/DAD_Idle";
			break;
			case 4:
				track = "Characters/GIRL/GIRL_IdleGrandpa";
			break;
			case 5:
				track = "Characters/GIRL/GIRL_IdleDad";
			break;
			}
		}
		return track;
	}

    public override void HandleCharStateChange(CharacterBehaviour machinechanging)
    {
        if (machinechanging != this)
        {
            return;
        }

        // && binds tighter than ||, so a return is queued when she is not idle in IdleState
        // without the bunny, or when she is idle but not near her anchor in IdleState.
        if (!b_inIdleLoop && GetState() == "IdleState" && !b_hasBunny || b_inIdleLoop && !this.IsNearAnchorinState("IdleState"))
        {
            m_stopwatch.Start();
            b_returnToAnchorQueued = true;
        }
        else if (b_returnToAnchorQueued)
        {
            b_returnToAnchorQueued = false;
        }
    }
 
    /// <summary>
    /// There is no movement here: she only resumes the idle loop, where FixedUpdate handles
    /// following.
    /// </summary>
    public override void ReturnToAnchor ()
	{
		b_returnToAnchorQueued = false;
	    inIdleLoop = true;
	}
	public override void HandleBunnyHoldingEvent (ItemBehaviour item)
	{
	}

	public override void HandleBunnyRoarEvent (ItemBehaviour item)
	{
	}
	
}
