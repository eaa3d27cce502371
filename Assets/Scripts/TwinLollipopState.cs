/*
 * Has a character eat a lollipop: begin starts a Seeker move to the lollipop's anchor position,
 * destroys the lollipop object right away, and loops the eat animation and sound until end stops
 * them.
 */
using UnityEngine;

public class TwinLollipopState : SKState<CharacterBehaviour>
{
	private LollipopBehaviour lollipop;
	
	public TwinLollipopState( LollipopBehaviour lollipop )
	{
		this.lollipop = lollipop;
		
		animation = "EatLollipop";
	}
	
	public override void begin()
	{
		_machine.context.GetComponent<Seeker>().startMovingToTarget( lollipop.anchorPosition, false, false, null );
		Object.Destroy( lollipop.gameObject );
		_machine.context.SetLoopAnimation( animation );
		_machine.context.PlaySoundClip( "_Eat", false );
	}
	
	public override void update( float deltaTime )
	{
		
	}
	
	public override void end()
	{
    	_machine.context.GetComponent<Seeker>().stopMovement();
    	_machine.context.StopLoopAnimation();
	}
}
