/*
 * Walks a twin along a Seeker path to an anchor, stores the anchor on the twin and tracks the grid
 * cells it passes. begin sets currentGridPosition and breadCrumb to the start cell, and update
 * keeps breadCrumb one cell behind.
 */
using UnityEngine;

public class TwinLeadState : SKState<CharacterBehaviour>
{
	private TwinBehaviour twin;
	public GameObject anchor;
	
	private Seeker seeker;
	
	private bool playSound;
	
	public TwinLeadState( GameObject anchor )
	{
		this.anchor = anchor;
		
		animation = "Walk";
		
		playSound = true;
	}
	
	/// <summary>
	/// This form lets a caller lead without the walk sound; the one-argument form always plays it.
	/// </summary>
	public TwinLeadState( GameObject anchor, bool playSound )
	{
		this.anchor = anchor;
		
		animation = "Walk";
		
		this.playSound = playSound;
	}
	
	public override void begin()
	{
		twin = _machine.context.GetComponent<TwinBehaviour>();
    	if ( twin == null ) {
    		_machine.popState();
    		return;
    	}
		
		seeker = _machine.context.GetComponent<Seeker>();
		seeker.startMovingToTarget( anchor.transform.position, false, true, null );
		twin.m_AnchorObject = anchor;
		
		twin.currentGridPosition = BuildGraph.instance.GetGridPosition( twin.transform.position );
    	twin.breadCrumb = twin.currentGridPosition;
		
		twin.SetLoopAnimation( animation );
		
		if ( playSound )
		{
			_machine.context.PlaySoundClip( "_Walk", false );
		}
	}
	
	public override void update( float deltaTime )
	{
		BuildGraph.GridPosition newGridPosition = BuildGraph.instance.GetGridPosition( twin.transform.position );
		
    	// For example, moving from cell (2,3) to (3,3) sets breadCrumb to (2,3) and
    	// currentGridPosition to (3,3); staying inside one cell changes nothing.
    	if ( newGridPosition.x != twin.currentGridPosition.x || newGridPosition.y != twin.currentGridPosition.y )
    	{
    		twin.breadCrumb = twin.currentGridPosition;
     		twin.currentGridPosition = newGridPosition;
    	}
	}
	
	public override void end()
	{
		twin.StopLoopAnimation();
		seeker.stopMovement();
	}
}
