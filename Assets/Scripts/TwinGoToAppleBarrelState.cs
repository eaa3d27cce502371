/*
 * Sends a character along a Seeker path to the anchor with the walk loop and sound. update does
 * nothing, so the state lasts until it is popped or replaced, and end stops both.
 */
using UnityEngine;

public class TwinGoToAppleBarrelState : SKState<CharacterBehaviour>
{
	private GameObject anchor;
	private Seeker seeker;
	
	public TwinGoToAppleBarrelState( GameObject anchor )
	{
		this.anchor = anchor;
		
		animation = "Walk";
	}
	
	public override void begin()
	{
		seeker = _machine.context.GetComponent<Seeker>();
		seeker.startMovingToTarget( anchor.transform.position, false, true, null );
		_machine.context.SetLoopAnimation( animation );
		_machine.context.PlaySoundClip( "_Walk", false );
	}
	
	public override void update( float deltaTime )
	{
		
	}
	
	public override void end()
	{
    	seeker.stopMovement();
    	_machine.context.StopLoopAnimation();
	}
}
