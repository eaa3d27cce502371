/*
 * Turns a twin to face its twin and argues for GLOBALS.CHARACTERFIGHTDURATION seconds before
 * popping itself. Only the non-pink twin spawns the FightCloud prefab at its position, so a
 * fighting pair shares one cloud, which that twin's end destroys.
 */
using UnityEngine;

public class TwinFightingState : SKState<CharacterBehaviour>
{
	private StopWatch stopWatch;
	private GameObject fightcloud;
	
	public TwinFightingState()
	{
		stopWatch = new StopWatch();
	}
	
	public override void begin()
	{
		_machine.context.transform.LookAt( (_machine.context as TwinBehaviour).GetTwin().transform.position );
		stopWatch.Start( false );
		
		_machine.context.PlayBeatAnimation( "Argue" );
		_machine.context.PlaySoundClip( "_Fight", false );
		
		TwinBehaviour twin = ( _machine.context as TwinBehaviour );
		if(twin.isPink == false)
		{
			fightcloud = Object.Instantiate( Resources.Load( "Prefabs/Doodads/FightCloud" ) ) as GameObject;
			fightcloud.transform.position = _machine.context.transform.position;
		}
	}
	
	public override void update( float deltaTime )
	{
		stopWatch.Update();
		
		if ( stopWatch.RetrieveTimeElapsed() >= GLOBALS.CHARACTERFIGHTDURATION )
		{
			_machine.popState();
		}
	}
	
	public override void end()
	{
    	if ( fightcloud != null )
        {
    		Object.Destroy( fightcloud );
		}
	}
}
