/*
 * Runs a butler who waits outside the room, peeks in on a timer, and relights candles in stages
 * once lights go out. A stopwatch in `FixedUpdate` moves him between idle and peeking.
 * `HandleLightOff` counts down the lights of the current stage. When a HUD scare animation
 * finishes and that count is zero, `LightNextLevel` queues a full cycle: through the door, to each
 * candle, and back out. During that cycle gestures are locked and the other characters stare at
 * him. The door is opened before and closed after each move, but only when he is within 1.5 units
 * of it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class ServantButlerBehaviour : CharacterBehaviour
{
    GameObject[] lights;	
    List<LightBehaviour> lightsToLight;
	int lightLevel;
    Vector3 outerAnchor;
    Vector3 innerAnchor;
    /// <summary>
    /// Number of lights flagged for stage 1, 2 and 3, counted in `Start`; the entry for the current
    /// `lightLevel` is reduced by each light-off event.
    /// </summary>
    int[] numLightLevels = new int[3];
    CharacterExitBehaviour exitDoor;
    StopWatch m_butlerwatch = new StopWatch();
    
    
    
    public enum ServantButlerState {
        idle,
        peeking,
        workingcycle,
    }
    public ServantButlerState m_state;
    public ServantButlerState state{	
        get{
            return m_state;
        }
        // Setting idle restarts the stopwatch, so the peek timer counts from the moment he becomes
        // idle.
        set{
            m_state=value;
            if(m_state==ServantButlerState.idle){
                m_butlerwatch.Start();
            }
        }
    }

    public override void Start()
    {
        base.Start();
        outerAnchor = this.transform.position;
        // The outer anchor is his start spot; the inner anchor is one unit forward from it, inside
        // the door.
        innerAnchor = outerAnchor + this.transform.forward;
        lights = GameObject.FindGameObjectsWithTag ("light");
        exitDoor = GameObject.FindGameObjectWithTag ("characterexit").GetComponent<CharacterExitBehaviour> ();
        foreach(GameObject light in lights) {
            LightBehaviour lightscript = light.GetComponent<LightBehaviour>();
            if(lightscript.b_stage1) {
                numLightLevels[0]++;
            }
            if(lightscript.b_stage2) {
                numLightLevels[1]++;
            }
            if(lightscript.b_stage3) {
                numLightLevels[2]++;
            }
        }
        m_butlerwatch.Start();
    }
    
    public override void OnEnable()
    {
        GameEventManager.LightOffEvent += HandleLightOff;
        GameEventManager.HUDScareAnimationFinishedEvent +=HandleHUDScareAnimationFinishedEvent;
    }

    public override void OnDisable()
    {
        GameEventManager.LightOffEvent -= HandleLightOff;
        GameEventManager.HUDScareAnimationFinishedEvent -=HandleHUDScareAnimationFinishedEvent;
    }

    public override void LoadCharacterLanguage()	{
        overheadTextKeysTable = TextManager.LoadCharacterLanguage ("Butler");
    }
    void HandleHUDScareAnimationFinishedEvent ()
    {
        // Advances one stage only when the current stage has no lit lights left and the next stage
        // exists with at least one light. For example, counts [0,3,0] at level 0 move to level 1,
        // while [0,0,2] stay at 0.
        if(numLightLevels[lightLevel] == 0 && numLightLevels.Count() > lightLevel+1
                && numLightLevels[lightLevel+1] > 0) {

            lightLevel++;
            LightNextLevel();
        }
    }
    
    void HandleLightOff(ItemBehaviour item){
        numLightLevels[lightLevel]--;
    }

    bool IsNextToDoor(){
        if(Vector3.Distance(this.transform.position, exitDoor.transform.position) <= 1.5f) {
            return true;
        }
        else {
            return false;
        }
    }
    void LightNextLevel()	
    {
        state=ServantButlerState.workingcycle;
        // The stage's candle list is rebuilt before moves are queued for each candle.
        GetLightsToLight ();
        LockLevel();
        if(IsNextToDoor()) {
            exitDoor.Open();
        }

        // Replaces his current state; every later step is queued behind this walk to the inner
        // anchor.
        _machine.changeState<MovingToState>(innerAnchor, "Walk" , true);
        _machine.AddToQueue<CustomActionState>(
            ()=>{
                if(IsNextToDoor()) {
                    exitDoor.Close();
                }
            }
        );
        DisplayFloatingText("FT_ALL_LIGHTS_OUT");

        foreach(LightBehaviour candle in lightsToLight)
        {
            _machine.AddToQueue<TurnState>(candle.transform.position);
            _machine.AddToQueue<MovingToState>(candle.anchorPosition,"Walk",true);
            _machine.AddToQueue<TurnState>(candle.transform.position);
            // For each candle: face it, walk to its anchor position, face it again, then light it.
            _machine.AddToQueue<ButlerLightCandleState>(candle);
        }

        _machine.AddToQueue<MovingToState>(innerAnchor);
        _machine.AddToQueue<CustomActionState>(
            ()=>{
                DisplayFloatingText("FT_EXIT");
                if(IsNextToDoor()) {
                    exitDoor.Open();
                }
            }
        );
        _machine.AddToQueue<MovingToState>(outerAnchor);
        _machine.AddToQueue<CustomActionState>(
            ()=>{

                if(IsNextToDoor()) {
                    exitDoor.Close();
                }
  
                // Unlocking gestures, releasing the starers and returning to idle wait until he is
                // back at the outer anchor.
                UnlockLevel();	
                StopLevelCharactersStaring();
                GameEventManager.TriggerServantButlerLeftRoom();
                state = ServantButlerState.idle;
            }
        );
        
        foreach(CharacterBehaviour character in GameManager.instance.level.levelcharacters.Values) {
            // A messy mother is skipped, leaving her vanity sequence undisturbed.
            if(character.GetType() == typeof(MomBehaviour)
               && (character as MomBehaviour).state == MomBehaviour.MomState.messy) {
                continue;
            }
            if(character != this) {
                if(character.GetState() == "ScaredState") {
                    // A current scared state is popped first so the interrupt does not stack on
                    // it.
                    character._machine.popState();
                }
                Vector3 stareSpot = character.transform.position + character.transform.forward;
                // Staring interrupts the current state; the turn at position 1 faces each
                // character back to the point in front of where they had been facing once the
                // stare is popped.
                character._machine.InterruptState<StareAtState>(this.gameObject);
                character._machine.InsertState<TurnState>(1, stareSpot);
            }
        }
    }
    
    void StopLevelCharactersStaring() {
        foreach(CharacterBehaviour character in GameManager.instance.level.levelcharacters.Values) {
            if(character.GetState() == "StareAtState" && character != this) {
                character._machine.popState();
            }
        }
    }

    void GetLightsToLight (){
        lightsToLight = new List<LightBehaviour>();
        foreach (GameObject light in lights){
            if (light == null) {
                continue;
            }
            LightBehaviour curLight = light.GetComponent<LightBehaviour>();
            // Level 0 adds nothing, level 1 takes stage 2 lights and level 2 takes stage 3 lights;
            // null entries are skipped.
            switch(lightLevel){
                case 1:
                {
                    if(curLight.b_stage2){
                        lightsToLight.Add(curLight);
                    }
                } break;
                case 2:
                {
                    if(curLight.b_stage3){
                        lightsToLight.Add(curLight);
                    }
                }break;
                default:
                {
                }break;
            }
            
            
        }
    }
    
    public override void FixedUpdate()
    {
        base.FixedUpdate();
        switch(state){
            case ServantButlerState.idle: {
                m_butlerwatch.Update();
                // Only idle and peeking advance the watch; during a working cycle the timer is
                // frozen.
                if(m_butlerwatch.RetrieveTimeElapsed() >= GLOBALS.BUTLERPEEKTIMER){
                    PeekIntoRoom();
                }
            }break;
            case ServantButlerState.peeking:{
                m_butlerwatch.Update();
                // A peek lasts 8 seconds from the `Start()` call at the end of `PeekIntoRoom`.
                if(m_butlerwatch.RetrieveTimeElapsed() >= 8){
                    StopPeeking();
                }
            }break;
            case ServantButlerState.workingcycle:{

            }break;
        }
    }
    
    public void PeekIntoRoom(){
        // No peek during a working cycle or when the level is not in its playing state.
        if(state == ServantButlerState.workingcycle 
           || GameManager.instance.level.state != LevelBehaviour.WMLevelState.playing){
            return;
        }
        state = ServantButlerState.peeking;
        if(IsNextToDoor()) {
            exitDoor.Open();

           
        }
        _machine.changeState<MovingToState>(innerAnchor,true);
        _machine.AddToQueue<CustomActionState>(
            ()=>{
                if(IsNextToDoor()) {
                    exitDoor.Close();
                    // The door collider is turned off while he stands inside and turned back on in
                    // `StopPeeking`.
                    exitDoor.GetComponent<BoxCollider>().enabled = false;
                }
                DisplayFloatingText("FT_PEEK");
            }
        );
        m_butlerwatch.Start();
    }
    
    public void StopPeeking(){
        if(state==ServantButlerState.workingcycle){
            return;
        }
        state = ServantButlerState.idle;
        if(IsNextToDoor()) {
            exitDoor.Open();
        }
        _machine.changeState<MovingToState>(outerAnchor,true);
        _machine.AddToQueue<CustomActionState>(
            ()=> {
                if(IsNextToDoor()) {
                    exitDoor.Close();
                    exitDoor.GetComponent<BoxCollider>().enabled = true;
                }
            }
        );
    }

    public override void GetHitByArrow ()
    {
        DisplayFloatingText("FT_ARROW_HIT");
        // Plays the KO loop for 2.0 seconds.
        _machine.changeState< TimedLoopState>("KO",GLOBALS.KOCLIP,2.0f);

        GameEventManager.TriggerCharShot (this);
    }

    void LockLevel()	{
        GameManager.instance._level.lockGestures(this.gameObject);
    }
    
    void UnlockLevel()	{
        GameManager.instance._level.unlockGestures(this.gameObject);
    }

    public void AE_LightCandle()
    {
        // Animation event: lights the candle held by the current candle state, with no effect
        // other than a warning if another state is active.
        if (GetState() == "ButlerLightCandleState")
        {
            var machinestate=_machine.currentState as ButlerLightCandleState;
            machinestate.candle.ToggleLight(true,true,false);
        }
        else
        {
            Debug.LogWarning("Butler tried to light candle out of state.");
        }
    }
    public override void AE_AnimationEnded(string animationName){
        base.AE_AnimationEnded(animationName);
        // The candle state is popped only when the animation that ended is the one that state
        // plays.
        if(GetState()=="ButlerLightCandleState" && _machine.currentState.animation == animationName){
            _machine.popState();
        }
    }

}
