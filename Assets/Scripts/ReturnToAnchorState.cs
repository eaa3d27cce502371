/*
 * Runs the character's return-to-anchor action once, then pops itself at once so the next queued
 * state begins.
 */
using UnityEngine;

public class ReturnToAnchorState : SKState<CharacterBehaviour>
{
	public override void begin()
	{        
		_machine.context.ReturnToAnchor();
		_machine.popState();
	}	
	
	public override void update( float deltaTime )
	{
	}
	
	
	public override void end()
	{
	}
}
