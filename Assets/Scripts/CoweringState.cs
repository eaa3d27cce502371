/*
 * Holds a character snapped to grid and angle, looping the cower animation until the machine
 * replaces the state.
 */
using UnityEngine;

public class CoweringState : SKState<CharacterBehaviour>
{
	public CoweringState()
	{
		animation = "Cower";
	}
	
	public override void begin()
	{
		_machine.context.snapToAngle();
		_machine.context.snapToGrid();
		_machine.context.SetLoopAnimation( animation );
	}
	
	
	public override void update( float deltaTime )
	{
	}
	
	
	public override void end()
	{
		_machine.context.StopLoopAnimation();
	}
}
