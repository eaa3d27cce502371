/*
 * Plays a character's fear reaction in two phases. It first waits for the length returned by the
 * fear sound. When sanity is lost, it then spawns a floating skull and waits for the HUD scare
 * animation to finish before popping itself. Gestures stay locked throughout, and end announces
 * the scare and drops the HUD subscription taken in every constructor.
 */
using UnityEngine;


public class ScaredState : SKState<CharacterBehaviour>
{
    public float scaredduration;
    private StopWatch watch = new StopWatch();
    private bool sanityloss;
    private bool StatePhase1Finished = false;
    private bool isHUDDone = false;
    HUDBehaviour.HUDSkullType type = HUDBehaviour.HUDSkullType.normal;

    public ScaredState()
    {
        sanityloss = true;
        animation = "Scared";
        GameEventManager.HUDScareAnimationFinishedEvent += HandleOnHUDAnimationDone;
    }

    public ScaredState(string animation, HUDBehaviour.HUDSkullType skulltype)
    {
        sanityloss = true;
        this.animation = animation;
        type = skulltype;
        GameEventManager.HUDScareAnimationFinishedEvent += HandleOnHUDAnimationDone;
    }

    public ScaredState(string animation, bool sanityloss, float duration)
    {
        this.scaredduration = duration;
        this.sanityloss = sanityloss;
        this.animation = animation;
        GameEventManager.HUDScareAnimationFinishedEvent += HandleOnHUDAnimationDone;
    }

    void HandleOnHUDAnimationDone()
    {
        isHUDDone = true;
    }

    public override void begin()
    {        
        // Clears the machine's change lock, which SKStateMachine lets ScaredState bypass, so later
        // changes are accepted again.
        _machine.canChangeState = true;
        GameManager.instance.level.lockGestures(_machine.context.gameObject, true);
        // Any duration given to the constructor is replaced here by the fear sound's length.
        scaredduration = _machine.context.DoFearSound();
        watch.Start(false);
        // Names of one character or fewer, including empty ones, skip the beat animation.
        if (animation.Length > 1)
            _machine.context.PlayBeatAnimation(animation);
    }

    public override void update(float deltaTime)
    {
        watch.Update();
                    
        if (!StatePhase1Finished)
        {
            if(watch.RetrieveTimeElapsed() >= scaredduration)
            {
                StatePhase1Finished = true;

                if (sanityloss)
                {
                    _machine.context.SpawnFloatingSkull(type);
                }
            }                
        }
        else if(isHUDDone || !sanityloss)
        {
            // Without sanity loss no skull or HUD animation is involved, so the state pops on the
            // first update after phase one ends.
            _machine.popState();
        }
    }

    public override void end()
    {
        // If the state ends before phase one finished, the skull that phase one would have spawned
        // is spawned here.
        if(!StatePhase1Finished && sanityloss)
        {
            _machine.context.SpawnFloatingSkull(type);
        }

        GameEventManager.TriggerActorScared(_machine.context.gameObject, type);
		
        GameManager.instance.level.unlockGestures(_machine.context.gameObject);
        GameEventManager.HUDScareAnimationFinishedEvent -= HandleOnHUDAnimationDone;
   }
}
