/*
 * Plays an alert reaction for a set time. begin triggers the surprise, the Alert animation and the
 * alert sound, and starts a stopwatch. update pops the state once the elapsed time reaches
 * surprisedduration, which hands control to the next queued state or to a fresh IdleState.
 */
using UnityEngine;

public class SurprisedState : SKState<CharacterBehaviour>
{
    public float surprisedduration;
    private StopWatch watch = new StopWatch();
    
    public SurprisedState()
    {
        // Two seconds by default.
        surprisedduration = GLOBALS.SURPRISEDURATION;
        animation = "Alert";
    }

    public SurprisedState( float duration)
    {
        this.surprisedduration = duration;
        animation = "Alert";
    }
    
    public override void begin()
    {        
        // The watch starts here, not in the constructor, so time counts from when the state begins
        // rather than from when it was queued.
        watch.Start(false);
        _machine.context.Surprise();
        _machine.context.PlayBeatAnimation(animation);
        _machine.context.PlaySoundClip(GLOBALS.ALERTCLIP, false);
    }

    public override void update(float deltaTime)
    {
        watch.Update();
        if(watch.RetrieveTimeElapsed() >= surprisedduration)
        {
            _machine.popState();
        }
    }


    public override void end()
    {
        // Stops the alert sound if the state ends before the sound does.
        _machine.context.stopClip();
    }
}
