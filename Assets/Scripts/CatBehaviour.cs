/*
 * Drives a cat spawned at a window through a state machine stepped in FixedUpdate. The cat jumps
 * in to the window anchor, runs to the bell until a "catbell" trigger sends it back, then jumps
 * out and destroys itself. Touching a rat switches it to eating for 2.5 seconds before it heads
 * back to the window. Touching another cat or a mousetrap only raises events. CallCat in
 * CatWindowBehaviour sets targetBell and targetWindow, and both must be set before the first
 * FixedUpdate.
 */
using UnityEngine;

/// <summary>
/// A freaky pet cat. 
/// </summary>

public class CatBehaviour : ItemBehaviour
{
    [HideInInspector]
	public CatBellBehaviour targetBell;
    [HideInInspector]
	public CatWindowBehaviour targetWindow;
	/// <summary>
	/// Per-step distance for the jump phases, sized so the jump takes as long as its animation.
	/// Example: a distance of 3, a 1.5 s clip and a fixedDeltaTime of 0.02 give 3/1.5*0.02 = 0.04.
	/// The same value is the arrival threshold in updateRunningToWindow.
	/// </summary>
	private float m_stepLength;
	public enum CatState {none, runningToBell, runningToWindow, eatingRat, jumpingIn, jumpingOut};
	/// <summary>
	/// Starting at none makes the first FixedUpdate call JumpIn.
	/// </summary>
	private CatState m_state = CatState.none;

    public override void FixedUpdate()
    {
        base.FixedUpdate();
		switch (m_state)
        {
			case CatState.none:
				JumpIn();
				break;
			case CatState.jumpingIn:
				updateJumpingIn();
				break;
	        case CatState.runningToBell:
	            updateRunningToBell();
	            break;
	        case CatState.runningToWindow:
	            updateRunningToWindow();
	            break;
			case CatState.jumpingOut:
				updateJumpingOut();
				break;
			case CatState.eatingRat:
				updateEatRat ();
				break;
		}

    }

	void JumpIn()
    {
		GameObject anchorobj = targetWindow.anchor;
		// Looking at a point at the cat's own height turns it only about the vertical axis.
		transform.LookAt (new Vector3(anchorobj.transform.position.x,transform.position.y, anchorobj.transform.position.z));
		PlayAnimation ("jumpin");
		GameManager.instance.PlayClip(GLOBALS.CATJUMPCLIP);
		m_state = CatState.jumpingIn;
		m_stepLength = Vector3.Distance(transform.position,targetWindow.anchor.transform.position)/getAnimationTime("jumpin")*Time.fixedDeltaTime;
		GameEventManager.TriggerCatAppeared(this);
	}

	void updateJumpingIn()
    {
		// The arrival check runs before the move, so the MoveTowards below still covers the last
		// partial step in the same tick.
		if (Vector3.Distance(transform.position,targetWindow.anchor.transform.position)<m_stepLength)
        {
			//set the cat to runningtobell
			m_state = CatState.runningToBell;
			PlayAnimation ("run");
			GameManager.instance.PlayClip(GLOBALS.CATRUNCLIP);
		}
		transform.position = Vector3.MoveTowards(transform.position, targetWindow.anchor.transform.position, m_stepLength);
	}

    void updateRunningToBell()
    {
        // There is no arrival check here: this state ends only when a trigger with the bell or a
        // rat changes it.
        transform.position = Vector3.MoveTowards(transform.position, targetBell.transform.position, m_movingSpeed * Time.fixedDeltaTime);
    }

    void updateRunningToWindow()
    {
		if (Vector3.Distance(transform.position,targetWindow.anchor.transform.position)<m_stepLength)
        {
			m_state = CatState.jumpingOut;
			PlayAnimation ("jumpout");
			GameManager.instance.PlayClip(GLOBALS.CATJUMPCLIP);
			// The jump-out step is measured to the window's own position, not its anchor, because
			// updateJumpingOut heads there.
			m_stepLength = Vector3.Distance(transform.position,targetWindow.transform.position)/getAnimationTime("jumpout")*Time.fixedDeltaTime;
		}
        transform.position = Vector3.MoveTowards(transform.position, targetWindow.anchor.transform.position, m_movingSpeed * Time.fixedDeltaTime);    
    }

	void updateJumpingOut()
    {
		// The target sits 0.5 below the window origin. The run sound is culled before the cat is
		// destroyed.
		Vector3 offset = new Vector3(0, -0.5f, 0);
		transform.position = Vector3.MoveTowards (transform.position, targetWindow.transform.position + offset, m_stepLength);
		if (Vector3.Distance (transform.position, targetWindow.transform.position+offset) < m_stepLength)
        {
			GameManager.instance.CullSoundChannel(GLOBALS.CATRUNCLIP);
			Destroy(gameObject);
		}
    }

	void updateEatRat()
	{
		animationStopWatch.Update ();
		// animationStopWatch was started by PlayAnimation("eatrat"), since lockgestures defaults
		// to true.
		if (animationStopWatch.RetrieveTimeElapsed() >= 2.5f) {
			PlayAnimation("run");
			GameManager.instance.CullSoundChannel(GLOBALS.CATEATRATCLIP);
			GameManager.instance.PlayClip(GLOBALS.CATRUNCLIP);
			StartRunningToWindow();
		}
	}

	void StartRunningToWindow()
    {
		transform.LookAt(targetWindow.anchor.transform.position);
		m_state = CatState.runningToWindow;
	}

	public void GetHitByBottle()
    {
		GameEventManager.TriggerBottleHitCat (this);
	}
    
	public override void OnTriggerEnter (Collider collision)
    {
		switch (collision.tag)
        {
			case "rat":
				// This guard stops a second rat from restarting the eating phase.
				if (m_state != CatState.eatingRat)
                {
                    EatRat(collision);
				}
				break;
            case "cat": // ran into another cat, stop!
                GameEventManager.TriggerCatFightCat(this);
			    break;
			case "mousetrap":
				GameEventManager.TriggerCatTrapped(this);
			    break;
			case "catbell":
				StartRunningToWindow();
				break;
			}
	}

    void EatRat(Collider collision)
    {
        GameEventManager.TriggerRatKilled(collision.GetComponent<RatBehaviour>());
		m_state = CatState.eatingRat;
		GameManager.instance.CullSoundChannel(GLOBALS.CATRUNCLIP);
		GameManager.instance.PlayClip (GLOBALS.CATEATRATCLIP);
		PlayAnimation("eatrat");
	}

    public override void PlayAnimation(string animationname, float duration = -1, bool lockgestures = true, float speed = 1)
    {
        // Every clip that is playing is frozen and rewound to time 0, then sampled, so the new
        // clip starts from a reset pose.
        if (!IsAbleToPlayAnimation(animationname))
            return;

        Animation targetAnim = transform.Find (m_itemID).GetComponent<Animation> ();
        foreach (AnimationState state in targetAnim)
            if (targetAnim.IsPlaying(state.name))
            {
                state.speed = 0;
                state.time = 0;
            }
        targetAnim.Sample();

        // A negative speed starts the clip at its end, so it plays backwards.
        if (speed < 0)
            targetAnim[animationname].time = targetAnim[animationname].length;
        if (duration > 0)
        {
            // The speed is scaled so the clip fits the duration. Example: a length of 2 with a
            // duration of 0.5 gives a speed of 4.
            targetAnim[animationname].speed = targetAnim[animationname].length / duration;
            m_lockedAnimationDuration = duration;
        }
        else
        {
            targetAnim[animationname].speed = speed;
            // The locked duration is the raw clip length and is not divided by speed.
            m_lockedAnimationDuration = targetAnim[animationname].length;
        }

        if (lockgestures)
        {
            animationStopWatch.Start();
            InputLockedbyAnimation = true;
        }
        targetAnim.Play(animationname);
    }
}
