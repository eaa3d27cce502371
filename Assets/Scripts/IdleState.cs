/*
 * Keeps a character snapped to grid and angle, looping an animation and optionally playing a
 * sound. It runs either indefinitely or for a set time, after which it pops itself from the
 * machine.
 */
using UnityEngine;

public class IdleState : SKState<CharacterBehaviour>
{
    private float duration;
    private string soundName;
    private float starttime;
	
	public IdleState()
	{        
		animation = "Idle";
        soundName = "_None";
        // A non-positive duration means the state never ends on its own.
        duration = -1f;
	}


	public IdleState( string animation )
	{
		this.animation = animation;
        this.soundName = string.Empty;
        duration = -1.0f;
	}
	
	public IdleState( string animation, float duration)
	{
		this.animation = animation;
		this.soundName = string.Empty;
        this.duration = duration;
	}

    public IdleState(string animation, string soundName)
    {
        this.animation = animation;
        this.soundName = soundName;
        duration = -1.0f;
    }

    public IdleState(string animation, string soundName, float duration)
    {
        this.animation = animation;
        this.soundName = soundName;
        this.duration = duration;
    }

	public override void begin()
	{
        _machine.context.snapToAngle();
        _machine.context.snapToGrid();
		_machine.context.SetLoopAnimation( animation );

        starttime = Time.time;
        // Only the literal "_None" name skips playback.
        if(soundName != "_None")
            _machine.context.PlaySoundClip(soundName, false);
	}
	
	
	public override void update( float deltaTime )
	{
        if (duration > 0.0f)
        {
            // Measures game time since begin, e.g. duration 2 started at time 10 pops on the first
            // update at or after time 12.
            if(Time.time - starttime >= duration)
            {
                _machine.popState();
            }
        }
	}
	
	
	public override void end()
	{
		_machine.context.StopLoopAnimation();
	}
}
