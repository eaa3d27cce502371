/*
 * Loops an animation, with an optional sound, for a fixed time measured by a StopWatch. It then
 * pops itself so the next queued state starts.
 */
using UnityEngine;

public class TimedLoopState : SKState<CharacterBehaviour>
{
    private string soundName = string.Empty;
    /// <summary>
    /// One second is the default when the constructor gives no duration.
    /// </summary>
    private float duration = 1.0f;
    StopWatch m_watch = new StopWatch();

    public TimedLoopState(string animation)
    {
        this.animation = animation;
    }

    public TimedLoopState(string animation, string soundName)
    {
        this.animation = animation;
        this.soundName = soundName;
    }

    public TimedLoopState(string animation, string soundName, float duration)
    {
        this.animation = animation;
        this.soundName = soundName;
        this.duration = duration;
    }

    public override void begin()
    {
        _machine.context.snapToAngle();
        _machine.context.snapToGrid();
        // Both an empty name and "_None" skip playback.
        if(soundName != string.Empty && soundName != "_None")
            _machine.context.PlaySoundClip(soundName, false);

        m_watch.Start(false);
        _machine.context.SetLoopAnimation(animation);
    }

    public override void update(float deltaTime)
    {
        m_watch.Update();
        
        // With the default of 1, the state pops on the first update whose elapsed reading reaches
        // 1.
        if (m_watch.RetrieveTimeElapsed() >= duration)
        {
            _machine.popState();
        }
    }

    public override void end()
    {
        _machine.context.StopLoopAnimation();
    }
}
