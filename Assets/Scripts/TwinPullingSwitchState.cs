/*
 * Shows the FT_SWITCH floating text and loops the pull-switch animation until the state ends; end
 * stops the loop and tells the glove switch to stop pulling.
 */
using UnityEngine;

public class TwinPullingSwitchState : SKState<CharacterBehaviour>
{
	public GloveSwitchBehaviour gloveSwitchBehaviour;
	
	public TwinPullingSwitchState( GloveSwitchBehaviour gloveSwitchBehaviour )
	{
		this.gloveSwitchBehaviour = gloveSwitchBehaviour;
		
		animation = "PullSwitch";
	}
	
	public override void begin()
	{
		_machine.context.DisplayFloatingText( "FT_SWITCH" );
		
		Vector3 directionToSwitch = gloveSwitchBehaviour.transform.position;
		directionToSwitch.y = 0;
		
		_machine.context.SetLoopAnimation( animation );
	}
	
	public override void update( float deltaTime )
	{
		
	}
	
	public override void end()
	{
    	_machine.context.StopLoopAnimation();
    	gloveSwitchBehaviour.StopPulling();
	}
}
