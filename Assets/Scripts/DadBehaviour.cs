/*
 * Drives the father character in two variants chosen by `type`: a normal one that sits at the
 * drink table and can be made drunk by a poisoned drink, and a bossworld one that works from its
 * start position and deals with a butler, a water barrel and a screen. Each reaction replaces the
 * current state of `_machine` with changeState and then appends steps with AddToQueue, so the
 * steps run in the order they are written. OnEnable subscribes to the gramophone, screen-toggle
 * and drink-spill events, and OnDisable removes those handlers. A gramophone event first asks the
 * Seeker whether a path exists, and ReactToPathpossibleQuery then builds the sequence for the
 * gramophone. The isDrunk and inIdleLoop setters both decide whether the table can be clicked.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class DadBehaviour : CharacterBehaviour {

	public enum DadType{
		normal  = 0,
		bossworld = 1
	};
	
	public DadType type;
	public float secsBetweenDrinks = 2;
	public float secsBetweenDanceChecks = 0.5f;
	private bool b_hasSentStartedDancingEventToGirl = false;
	private bool b_isDrunk = false;
	/// <summary>
	/// Setting this also sets the Animator's "Drunk" bool and recomputes table clickability. The
	/// table is clickable only when the dad is sober and idle, so making him drunk while he sits
	/// idle turns the table off.
	/// </summary>
	public bool isDrunk{
		get{
			return b_isDrunk;
		}
		set{
			b_isDrunk = value;
			if(GetComponent<Animator>() != null){
				GetComponent<Animator>().SetBool("Drunk",value);
			}
			if(table != null){
				table.clickable = !b_isDrunk && inIdleLoop;
			}
		}
	}
	public Vector3 m_anchorPosition;
	DrinkTableBehaviour table;
	WaterBarrelBehaviour waterBarrel;
	TentacleButlerBehaviour butler;
	GameObject screenAnchor;
	public GramophoneBehaviour currentGramophone;
	
	/// <summary>
	/// The idle-text stopwatch starts only on a false-to-true change, but idle music is restarted
	/// on every true assignment. Setting false stops both. Table clickability follows the value
	/// only while sober, so a drunk dad never reopens the table here.
	/// </summary>
	public override bool inIdleLoop{
		get{
			return b_inIdleLoop;
		}
		set{
			if(value == true){
				if(b_inIdleLoop == false){
					m_IdleTextStopwatch.Start(false);
				}
				b_inIdleLoop = value;
			  	GameManager.instance.level.StartIdleMusic(this);
			}else{
				b_inIdleLoop = value;
				m_IdleTextStopwatch.Stop();
				GameManager.instance.level.StopIdleMusic();
			}
			if(table != null && !isDrunk){
				table.clickable = value;
			}
		}
	}
	public override void OnEnable(){
		base.OnEnable();
		GameEventManager.GramophoneEvent+=HandleGramophoneEvent;
		GameEventManager.ScreenToggledEvent+=HandleScreenToggled;
		GameEventManager.DrinkSpillEvent+=HandleDrinkSpillEvent;
	}
	
	public override void OnDisable(){
		base.OnDisable();
		GameEventManager.GramophoneEvent-=HandleGramophoneEvent;
		GameEventManager.ScreenToggledEvent-=HandleScreenToggled;
		GameEventManager.DrinkSpillEvent-=HandleDrinkSpillEvent;
	}

    /// <summary>
    /// The normal variant needs an object tagged "drinktable" and heads for its chair. The
    /// bossworld variant needs a "waterbarrel" tag and objects named ScreenAnchor and Butler, and
    /// it anchors at its own spawn point.
    /// </summary>
    public override void Start()
    {
        base.Start();
        if (type == DadType.normal)
        {
            table = GameObject.FindGameObjectWithTag("drinktable").GetComponent<DrinkTableBehaviour>();
            m_anchorPosition = table.anchorPosition;
            GoSitInChair();
        }
        else
        {
            waterBarrel = GameObject.FindGameObjectWithTag("waterbarrel").GetComponent<WaterBarrelBehaviour>();
            screenAnchor = GameObject.Find("ScreenAnchor");
            butler = GameObject.Find("Butler").GetComponent<TentacleButlerBehaviour>();
            m_anchorPosition = this.transform.position; // well where else would we go from?
            ReturnToAnchor();
        }
    }

    public override void DisplayIdleText()
    {
        if (isDrunk)
        {
            DisplayFloatingText("FT_IDLE_DRUNK");
        }
        else
        {
            base.DisplayIdleText();
        }
    }
	/// <summary>
	/// For the normal dad, while he is dancing, a toggle of the screen attached to his current
	/// gramophone that leaves it folded announces the dance. This is the path used when the
	/// gramophone has a screen. For the bossworld dad, toggling the butler's screen during a dance
	/// interrupts him: surprise, punch the butler, surprise, dash home, then start the butler's
	/// recovery and go idle.
	/// </summary>
	private void HandleScreenToggled(ItemBehaviour item){
		switch(type){
		case DadType.normal:
			if(GetState() =="DadDancingState"){
                if(currentGramophone == null){
                    return;
                }
                ScreenBehaviour currentScreen = currentGramophone.m_attachedScreen;
                if(currentScreen ==null ){
                    return;
                }
                else if(currentScreen.gameObject.GetInstanceID() == item.gameObject.GetInstanceID() && (item as ScreenBehaviour).state == ScreenBehaviour.ChinaScreenState.folded){
					GameEventManager.TriggerCharStartedDancing(this);
				}
			}
			break;
		case DadType.bossworld:
			if(GetState() =="DadDancingState" && butler.m_attachedScreen.gameObject.GetInstanceID() == item.gameObject.GetInstanceID()){
				
				_machine.changeState<SurprisedState>();
				_machine.AddToQueue<DadPunchButler>(butler);
				_machine.AddToQueue<SurprisedState>();
				
				_machine.AddToQueue<MovingToState>(m_anchorPosition,"Dash",true);
				_machine.AddToQueue<CustomActionState>(()=>{butler.StartPunchRecoveryTimer();inIdleLoop = true;});
				
			}	
		break;
		}
		
	}
	/// <summary>
	/// This is ignored while dancing, so a second gramophone cannot pull him away. The path target
	/// is one unit in front of the gramophone. The Seeker answers through ReactToPathpossibleQuery.
	/// </summary>
	private void HandleGramophoneEvent(ItemBehaviour item){
		if(GetState()=="DadDancingState"){
			return;
		}
		currentGramophone = item as GramophoneBehaviour;
		GetComponent<Seeker>().HasPathAvailable(item.transform.position + item.transform.forward);
	}
	
	public override void ReactToPathpossibleQuery (IEnumerable<Vector3> pathfound)
	{
		// A null result means no path, so nothing is queued, but currentGramophone stays set.
		if(pathfound != null){
			DoGramophoneLogic( );
		}
	}
	
	void DoGramophoneLogic( ){
		inIdleLoop=false;
		
		// When the animator is in a chair idle, a one-second "Idle" loop runs before the walk is
		// queued. Otherwise the walk replaces the current state directly.
		if(GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("IdleChair") || GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("IdleChair_Woozy")){
			_machine.changeState<TimedLoopState>("Idle",string.Empty,1f);
			_machine.AddToQueue<MovingToState>(currentGramophone.transform.position + currentGramophone.transform.forward);
		}else{
			_machine.changeState<MovingToState>(currentGramophone.transform.position + currentGramophone.transform.forward);
		}
		// When drunk, gestures stay locked on the way. If the attached screen is folded he turns
		// to it, closes it and turns back, then unlocks, speaks and dances. When sober he unlocks,
		// faces the gramophone, speaks and switches it off.
		if(isDrunk){
			_machine.AddToQueue<CustomActionState>(()=>{GameManager.instance.level.lockGestures(this.gameObject,true);});
			if(currentGramophone.m_attachedScreen != null && currentGramophone.m_attachedScreen.state == ScreenBehaviour.ChinaScreenState.folded){
				_machine.AddToQueue<TurnState>(currentGramophone.m_attachedScreen.transform.position);
				_machine.AddToQueue<DadCloseScreen>(currentGramophone.m_attachedScreen);
				_machine.AddToQueue<TurnState>(currentGramophone.transform.position);
			}
			_machine.AddToQueue<CustomActionState>(()=>{GameManager.instance.level.unlockGestures(this.gameObject);DisplayFloatingText("FT_GRAMOPHONE_DRUNK");});
			_machine.AddToQueue<DadDancingState>();
		}else{
			_machine.AddToQueue<CustomActionState>(()=>{GameManager.instance.level.unlockGestures(this.gameObject);});
			_machine.AddToQueue<TurnState>(currentGramophone.transform.position);
			_machine.AddToQueue<CustomActionState>(()=>DisplayFloatingText("FT_GRAMOPHONE_SOBER"));
			_machine.AddToQueue<DadTurnOffGramophone>(currentGramophone);
		}
		
	}
	
	
	/// <summary>
	/// This is an animation event. For the normal dad it sends the dancing event at most once per
	/// dance, and only when the gramophone has no screen. DoCaughtDancingScare resets the flag.
	/// </summary>
	public void AE_TriggerDanceEvent(){
		if(type == DadType.bossworld){
			return;
		}
		if(currentGramophone.m_attachedScreen == null && b_hasSentStartedDancingEventToGirl == false){
			b_hasSentStartedDancingEventToGirl = true;
			GameEventManager.TriggerCharStartedDancing(this);
		}
	}
	
	void CallGirl(){
		PlaySoundClip("_Call");
	}
	/// <summary>
	/// A poisoned table makes him drunk once. The poison flag is then cleared, so the next drink is
	/// plain.
	/// </summary>
	void TakeADrink(){
		PlaySoundClip("_Drink");
		if(table.b_isPoisoned == true){
			GameEventManager.TriggerCharGotDrunk(this);
			isDrunk = true;
			table.b_isPoisoned = false;
		}
	}
	
	public override void GetHitByBottle (Vector3 hit)
	{
		inIdleLoop = false;
		base.GetHitByBottle(hit);		
		isDrunk = false;
	}
	/// <summary>
	/// The text key is built from the discoverer's name, so a discoverer named "Girl" gives
	/// "FT_CAUGHT_DANCING_GIRL". currentGramophone is cleared only after the turn and break states
	/// have been queued with its position and reference. The dad is sobered and the dance flag is
	/// reset for the next dance.
	/// </summary>
	public void DoCaughtDancingScare(CharacterBehaviour discoverer){
		inIdleLoop = false;
		PlaySoundClip("_Caught");
		if(GameManager.instance.level.GetType() == typeof( w4l1Behaviour)){
			(GameManager.instance.level as w4l1Behaviour).HaveGirlPeek();
		}
		_machine.changeState<TurnState>(discoverer.transform.position);
		_machine.AddToQueue<CustomActionState>(()=>{DisplayFloatingText("FT_CAUGHT_DANCING_" + discoverer.name.ToUpper());});
		_machine.AddToQueue<ScaredState>( );
		_machine.AddToQueue<TurnState>(currentGramophone.transform.position);
		_machine.AddToQueue<DadBreakGramophone>(currentGramophone,1f);
		currentGramophone = null;
		isDrunk = false;
		GameEventManager.TriggerCharGotCaughtDancing(this);
		b_hasSentStartedDancingEventToGirl = false;
	}
	/// <summary>
	/// This acts only when the state queue holds at most one entry. The bossworld dad dashes back
	/// if he is more than 0.5 from the anchor, goes idle and faces the butler. Within 0.5 he just
	/// goes idle. The normal dad re-seats only while the animator is in "Idle".
	/// </summary>
	public override void ReturnToAnchor ()
	{
		b_returnToAnchorQueued=false;
		if(type == DadType.bossworld){
			
			if(_machine.GetSizeofStateQueue() <=1 && Vector3.Distance(m_anchorPosition,this.transform.position) > 0.5f){
				_machine.changeState<MovingToState>(m_anchorPosition,"Dash",true);
				_machine.AddToQueue<CustomActionState>(()=>{inIdleLoop = true;});
				_machine.AddToQueue<TurnState>(butler.transform.position);
			}else if(_machine.GetSizeofStateQueue() <=1 && Vector3.Distance(m_anchorPosition,this.transform.position) <= 0.5f){
               inIdleLoop = true;
			}
		}else{
			if(type == DadType.normal && _machine.GetSizeofStateQueue() <=1){
				
				if(GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Idle")){
					GoSitInChair();
				}
			}
		}
	}
	
	/// <summary>
	/// He goes through the table's "anchor/chairEntrance" child. From 0.2 or farther he walks there
	/// with pathfinding, and closer he is force-moved. He then faces the seat, is force-moved into
	/// it, makes the table clickable, goes idle and plays "Sit".
	/// </summary>
	public void GoSitInChair(){
	
		if(type == DadType.normal){
			if(distanceTo(table.transform.Find("anchor").Find("chairEntrance").position) >=0.2f){
				_machine.changeState<MovingToState>(table.transform.Find("anchor").Find("chairEntrance").position);
				_machine.AddToQueue<TurnState>(table.anchorPosition);
				_machine.AddToQueue<ForceMoveState>(table.anchorPosition);
			}else{
				_machine.changeState<ForceMoveState>(table.transform.Find("anchor").Find("chairEntrance").position);
				_machine.AddToQueue<TurnState>(table.anchorPosition);
				_machine.AddToQueue<ForceMoveState>(table.anchorPosition);
			}
			
			_machine.AddToQueue<CustomActionState>(()=>{table.clickable = true; inIdleLoop = true;});
			_machine.AddToQueue<IdleState>("Sit");
			
		}
	}

	/// <summary>
	/// At world index 5 or above the cower track is used. Otherwise, for an object named "Dad",
	/// sober gives "Characters/DAD/DAD_Idle" and drunk gives "Characters/DAD/DAD_IdleDrunk".
	/// </summary>
	public override string GetIdleMusicTrack(){
		
		if(GameManager.instance.currentLevel[0] >= 5){
			return "Characters/" + this.name.ToUpper() + "/" + this.name.ToUpper() + "_Cower";
		}
        return "Characters/" + this.name.ToUpper() + "/" + this.name.ToUpper() + "_Idle" + (isDrunk ? "Drunk" : string.Empty);
	}
	
	
	private void HandleDrinkSpillEvent(ItemBehaviour item){
		DisplayFloatingText("FT_DRINK_SPILL");
	}
	
	/// <summary>
	/// Without the bossworld variant or a butler screen, this just unlocks gestures and idles.
	/// Otherwise he walks to the screen anchor and faces the butler. If the screen is unfolded, the
	/// queued action adds more steps when it runs: drunk, he hears the chant and dances; sober, he
	/// folds the screen and the butler lunges. If it is folded, a drunk dad punches the butler and
	/// dashes home, while a sober one only unlocks gestures and lets the walk continue.
	/// </summary>
	public void GoToButlerScreen(){
		if(type != DadType.bossworld || butler.m_attachedScreen == null){
			GameManager.instance.level.unlockGestures(this.gameObject);
			_machine.changeState<IdleState>();
		}else{
			inIdleLoop = false;
			_machine.changeState<MovingToState>(screenAnchor.transform.position,"Walk",true);
			_machine.AddToQueue<TurnState>(butler.transform.position);
			if(butler.m_attachedScreen.state == ScreenBehaviour.ChinaScreenState.unfolded)
			{
				_machine.AddToQueue<TurnState>(butler.transform.position);
				_machine.AddToQueue<CustomActionState>(()=>{
					GameManager.instance.level.unlockGestures(this.gameObject);
					if(isDrunk){			
						DisplayFloatingText("FT_HEARCHANT");
						_machine.AddToQueue<DadDancingState>();
					}else{
						PlayBeatAnimation("Curtain");
						butler.m_attachedScreen.Fold();					
						
						_machine.AddToQueue<SurprisedState>();
						_machine.AddToQueue<CustomActionState>(()=>{butler.LungeAtDad(this);});
					}
					
				});
				
			}else{
				
				if(isDrunk)
				{
					
					_machine.AddToQueue<DadPunchButler>(butler);
					_machine.AddToQueue<SurprisedState>();
					_machine.AddToQueue<MovingToState>(m_anchorPosition,"Dash",true);
					_machine.AddToQueue<CustomActionState>(()=>{
						inIdleLoop = true;
						butler.StartPunchRecoveryTimer();
						GameManager.instance.level.unlockGestures(this.gameObject);
					});
				}else{
					GameManager.instance.level.unlockGestures(this.gameObject);
				}
			}
		}
	}
	
	/// <summary>
	/// This applies to the bossworld dad only. He dashes to the barrel's anchor, faces it and
	/// drinks from it.
	/// </summary>
	public void GoToWaterBarrel(){
		if(type != DadType.bossworld){
			return;
		}
		
		inIdleLoop = false;
		
		_machine.changeState<MovingToState>(waterBarrel.anchorPosition,"Dash",true);
		_machine.AddToQueue<TurnState>(waterBarrel.transform.position);
		_machine.AddToQueue<DadDrinkWaterBarrel>(waterBarrel);
		
	}

	/// <summary>
	/// A drunk walk swaps the clip, so "_Walk" becomes "_WalkDrunk".
	/// </summary>
	public override float PlaySoundClip (string clipname, bool loop = false)
	{
        if (clipname == "_Walk" && isDrunk)
        {
			clipname+="Drunk";
		}
		return base.PlaySoundClip (clipname, loop);
	}
	public void AE_GrabbedDrink(){
		if(table != null){
			table.ToggleCupVisibility(false);
		}
		PlaySoundClip("_IdleBreak");
	}
	
	public override void AE_AnimationEnded(string animationName){
		base.AE_AnimationEnded(animationName);
	}
	
    /// <summary>
    /// This animation event shows the cup again and then drinks, so the poison check happens when
    /// the cup is put down.
    /// </summary>
    public void AE_PutDownDrink()
    {
        if (table != null)
        {
            table.ToggleCupVisibility(true);
        }
        this.TakeADrink();
	}
}
