/*
 * Walks a character to a destination through its Seeker, looping a movement animation and, unless
 * silent, a walk sound. The state does not end itself. Whatever ends it triggers end, which halts
 * the Seeker and snaps the angle, and stops the sound only when begin started one.
 */
using UnityEngine;

public class MovingToState : SKState<CharacterBehaviour>
{
	public Vector3 target;
    
    private bool b_silent = false;
    private bool goToClosest = false;

    public MovingToState(Vector3 destination)
	{
		target = destination;
		animation = "Walk";
	}

    public MovingToState(Vector3 destination, bool silent)
    {
        target = destination;
        animation = "Walk";
        b_silent = silent;
    }

	public MovingToState(Vector3 destination, string animation)
	{
		target = destination;
		this.animation = animation;
	}

    public MovingToState(Vector3 destination, string animation, bool goToClosest)
    {
        target = destination;
        this.animation = animation;
        this.goToClosest = goToClosest;
    }

    public override void begin()
	{
		Seeker mover = _machine.context.GetComponent<Seeker>();
		// goToClosest is set only by the four-argument constructor; the other constructors leave
		// it false.
		mover.startMovingToTarget( target, goToClosest, true );
        if(!b_silent)
		    _machine.context.PlaySoundClip("_Walk", false);

        _machine.context.SetLoopAnimation(animation);
	}
	
	
	public override void reason()
	{
	}
	
	
	public override void update( float deltaTime )
	{
	}
	
	
	public override void end()
	{
		_machine.context.GetComponent<Seeker>().stopMovement();
        _machine.context.snapToAngle();
        if(!b_silent)
		    _machine.context.stopClip();

        _machine.context.StopLoopAnimation();
	}
}
