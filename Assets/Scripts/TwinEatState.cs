/*
 * Runs a twin eating from its target candy barrel: begin marks the barrel in use and plays its
 * usedin animation, update watches for poison, and end plays usedout and frees the barrel. When
 * the twins are attached, only the non-pink twin drives the barrel animations, so the pair plays
 * them once.
 */
using UnityEngine;

public class TwinEatState : SKState<CharacterBehaviour>
{
	TwinBehaviour twin;
    CandyBarrelBehaviour activebarrel;
    /// <summary>
    /// This is set once a poisoned barrel's candy reaches the CandyLoop animator state; end then
    /// returns early and leaves the barrel marked in use.
    /// </summary>
    public bool b_EatstateGoingintoPukeState;

	
	public TwinEatState()
	{
		animation = "EatCandy";
	}
	
	public override void begin()
	{
		twin = _machine.context.GetComponent<TwinBehaviour>();
        twin.inIdleLoop = false;
        activebarrel = twin.targetCandyBarrel;

        if (twin.attachedToTwin)
        {
            if (twin.isPink == false)
            {
                activebarrel.PlayAnimation("usedin", -1.0f, true, 1.0f);
            }
        }
        else
        {
            activebarrel.PlayAnimation("usedin", -1.0f, true, 1.0f);
        }
		
		twin.SetLoopAnimation( animation );
        activebarrel.b_isBeingUsed = true;
		_machine.context.PlaySoundClip( "_Eat_02", true );
        if (activebarrel.isPoisoned == false)
        {
            _machine.context.DisplayFloatingText("FT_CANDY_BARREL");
        }
	}
	
	public override void update( float deltaTime )
	{
		if (activebarrel != null && activebarrel.isPoisoned == true)
		{
		    if ( twin.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("CandyLoop") )
		    {
			    b_EatstateGoingintoPukeState = true;
			    twin.EatPoisonCandy();
		    }
		}
	}
	
	public override void end()
	{
		_machine.context.stopClip();
        if (b_EatstateGoingintoPukeState == true)
        {
            return;
        }

        if (twin.attachedToTwin)
        {
            if (twin.isPink == false)
            {
                activebarrel.PlayAnimation("usedout", -1.0f, true, 1.0f);
            }   
        }
        else
        {
            activebarrel.PlayAnimation("usedout", -1.0f, true, 1.0f);
        }

    	activebarrel.b_isBeingUsed = false;
	}
}
