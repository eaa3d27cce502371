/*
 * Dashes a twin toward the other twin's position, taken once in begin. Once the twin is within one
 * unit, it frees the other twin from a lollipop or mouse trap, attaches both twins and pops
 * itself.
 */
using UnityEngine;

public class TwinRunToTwinState : SKState<CharacterBehaviour>
{
    private TwinBehaviour otherTwin;
    
    private Seeker seeker;
    
	public TwinRunToTwinState()
	{
		animation = "Dash";
	}
	
	public override void begin()
	{
        seeker = _machine.context.GetComponent<Seeker>();
    
        otherTwin = _machine.context.GetComponent<TwinBehaviour>().GetTwin();
    
    	seeker.startMovingToTarget( otherTwin.transform.position, true, false, null );
		_machine.context.SetLoopAnimation( animation );
		_machine.context.PlaySoundClip( "_Dash", false );
	}
	
	public override void update( float deltaTime )
	{
		if ( Vector3.Distance( _machine.context.transform.position, otherTwin.transform.position ) <= 1.0f )
		{
		    // A twin eating a lollipop is sent to idle and then to the first barrel, and a trapped
		    // twin leaves its mouse trap; twins in any other state are left as they are.
		    switch (otherTwin.GetState())
		    {
			    case "TwinLollipopState":
				    otherTwin._machine.changeState<IdleState>();
					otherTwin.GoToFirstBarrel();
				break;
				case "TrappedState":
					otherTwin.LeaveMouseTrap();
				break;
				default:
					
				break;
			}
            
            otherTwin.SetTwinAttachment( true );
            _machine.popState();
		}		
	}
	
	public override void end()
	{
		seeker.stopMovement();
		_machine.context.StopLoopAnimation();
		_machine.context.DisplayFloatingText("FT_HUG");
        TwinBehaviour twin = _machine.context as TwinBehaviour;
        // update sets the other twin's attachment; this line sets this twin's own.
        twin.SetTwinAttachment(true);
	}
}
