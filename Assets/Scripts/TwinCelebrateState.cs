/*
 * Plays a laugh animation and sound for a character, then pops itself off the machine once its
 * stopwatch reaches maxTime seconds, two by default.
 */
using UnityEngine;

public class TwinCelebrateState : SKState<CharacterBehaviour>
{
	private StopWatch timer;
	private float maxTime;
	
	public TwinCelebrateState( float maxTime = 2.0f )
	{
		this.maxTime = maxTime;
		
		timer = new StopWatch();
	}
	
	public override void begin()
	{
		timer.Start( false );
		
		_machine.context.PlayBeatAnimation( "Laugh" );
		_machine.context.PlaySoundClip( "_Laugh", false );
	}
	
	public override void update( float deltaTime )
	{
		timer.Update();
		
		if ( timer.RetrieveTimeElapsed() >= maxTime )
		{
			_machine.popState();
		}
	}
	
	public override void end()
	{
		
	}
}
