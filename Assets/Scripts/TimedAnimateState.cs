/*
 * Plays a one-shot beat animation, with an optional sound, for a fixed time and then pops back to
 * the next queued state. begin snaps the character to angle and grid before playing. update
 * advances a stopwatch and pops once it passes GLOBALS.MAXTIMEFORBEATANIMATION.
 */
using UnityEngine;

public class TimedAnimateState : SKState<CharacterBehaviour>
{
    private string soundName;
    private StopWatch watch = new StopWatch();

    public TimedAnimateState(string animation)
    {
        this.animation = animation;
        this.soundName = string.Empty;
    }

    public TimedAnimateState(string animation, string soundName)
    {
        this.animation = animation;
        this.soundName = soundName;
    }

    public override void begin()
    {
        // Snapping first makes the animation start from an aligned facing and grid position.
        _machine.context.snapToAngle();
        _machine.context.snapToGrid();
        // Only "_None" skips the sound here; an empty name is still played.
        if (soundName != "_None")
            _machine.context.PlaySoundClip(soundName, false);
        _machine.context.PlayBeatAnimation(animation);
        watch.Start(false);
    }


    public override void update(float deltaTime)
    {
        watch.Update();

        // Pops after a fixed 4 seconds, whatever the animation length.
        if (watch.RetrieveTimeElapsed() >= GLOBALS.MAXTIMEFORBEATANIMATION)
        {            
            _machine.popState();
        }
    }


    public override void end()
    {
    }
}
