/*
 * Fires the puke animator trigger and sound, adds vomit to the twin's target candy barrel, and
 * pops itself after GLOBALS.TWINPUKEDURATION seconds. Attached twins let only the non-pink one add
 * vomit, the same rule TwinEatState uses for barrel animations. end releases the barrel, which
 * TwinEatState.end leaves in use once its puke flag is set.
 */
using UnityEngine;

public class TwinPukeState : SKState<CharacterBehaviour>
{
	private StopWatch m_watch = new StopWatch();
	
	public TwinPukeState()
	{
		animation = "Puke";
	}
	
	public override void begin()
	{
    	_machine.context.GetComponent<Animator>().SetTrigger( animation );
    	m_watch.Start( false );
		_machine.context.PlaySoundClip( "_Puke", false );
        
		TwinBehaviour twin = _machine.context as TwinBehaviour;
        
        if (twin.attachedToTwin)
        {
            if (twin.isPink == false)
            {
                twin.targetCandyBarrel.AddVomit();
            }
        }
        else
        {
            twin.targetCandyBarrel.AddVomit();
        }
	}
	
	public override void update( float deltaTime )
	{
		m_watch.Update();
		
    	if ( m_watch.RetrieveTimeElapsed() >= GLOBALS.TWINPUKEDURATION )
    	{
    		_machine.popState();
    	}
	}
	
	public override void end()
	{
    	// Clears the EatCandy animator bool before the barrel replays usedout under the same
    	// attachment rule, then frees the barrel.
    	_machine.context.GetComponent<Animator>().SetBool( "EatCandy", false );
		TwinBehaviour twin = _machine.context as TwinBehaviour;
        if (twin.attachedToTwin)
    	{
            if (twin.isPink == false)
            {
                twin.targetCandyBarrel.PlayAnimation("usedout", -1.0f, true, 1.0f);
            }
        }
        else
        {
            twin.targetCandyBarrel.PlayAnimation("usedout", -1.0f, true, 1.0f);
        }
        twin.targetCandyBarrel.b_isBeingUsed = false;
    }
}
