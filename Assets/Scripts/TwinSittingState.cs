/*
 * Seats a character: begin snaps its angle and grid position, loops the sit animation and marks it
 * as idle, and end clears that flag and the loop.
 */
using UnityEngine;

public class TwinSittingState : SKState<CharacterBehaviour>
{
	public TwinSittingState()
	{
		animation = "SitDown";
	}
	
	public override void begin()
	{
		_machine.context.snapToAngle();
		_machine.context.snapToGrid();
		_machine.context.SetLoopAnimation( animation );
		_machine.context.PlaySoundClip( "_Sitdown", false );
		
		// Moves the capsule collider's center one unit forward on z while seated; end puts it back
		// at z 0.
		_machine.context.GetComponent<CapsuleCollider>().center = new Vector3( 0.0f, 0.5f, 1.0f );
		_machine.context.inIdleLoop = true;
	}
	
	public override void update( float deltaTime )
	{
		
	}

    public override void end()
	{
		_machine.context.StopLoopAnimation();
		_machine.context.GetComponent<CapsuleCollider>().center = new Vector3( 0.0f, 0.5f, 0.0f );	
		_machine.context.inIdleLoop = false;
	}
}
