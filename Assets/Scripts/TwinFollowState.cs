/*
 * Walks a twin straight toward a point behind the other twin, without pathfinding, while the walk
 * loop and sound play; the state has no exit condition of its own.
 */
using UnityEngine;

public class TwinFollowState : SKState<CharacterBehaviour>
{
	private TwinBehaviour twin;
	private TwinBehaviour otherTwin;
	
	private GameObject anchor;
	private Seeker seeker;
	private float followDistanceSq = 1.0f;
	
	public TwinFollowState( TwinBehaviour otherTwin )
	{
		this.otherTwin = otherTwin;
		
		animation = "Walk";
	}
	
	public override void begin()
	{
		twin = _machine.context.GetComponent<TwinBehaviour>();
    	if ( twin == null ) {
    		_machine.popState();
    		return;
    	}
		twin.SetLoopAnimation( animation );
		
		seeker = _machine.context.GetComponent<Seeker>();
		_machine.context.PlaySoundClip( "_Walk", false );
	}
	
	public override void update( float deltaTime )
	{
		Vector3 toOtherTwin = otherTwin.transform.position - twin.transform.position;
		// Because the squared distance is compared, 1.0 means movement stops within one unit. The
		// target lies 0.75 units behind the other twin along its forward; the follower faces it,
		// then steps speed times deltaTime.
		if ( toOtherTwin.sqrMagnitude > followDistanceSq )
		{
			// Walk straight to the twin
			twin.transform.forward = otherTwin.transform.position - ( otherTwin.transform.forward * 0.75f ) - twin.transform.position;
			twin.transform.position += twin.transform.forward * twin.speed * deltaTime;
		}
	}
	
	public override void end()
	{
		twin.StopLoopAnimation();
		seeker.stopMovement();
	}
}
