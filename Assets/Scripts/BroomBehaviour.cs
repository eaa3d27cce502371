/*
 * A broom that, when tapped while idle, locks gestures and slides along its facing or the reverse
 * of it. The base item does the moving through b_isMoving and m_movementDirection. While sliding,
 * the broom crumbles filth, makes Mom scream and passes other brooms. Any other trigger stops it:
 * the broom snaps to the grid, reports cleaned filth once, and raises the stopped event. A stop
 * after sweeping also flips the direction and releases the gesture lock, so each tap-driven sweep
 * goes the opposite way from the last.
 */
using UnityEngine;

public class BroomBehaviour : ItemBehaviour
{
    public enum BroomState
    {
        sweeping,
        idle
    }
    public BroomState state = BroomState.idle;
    private bool b_directionReversed = false;

    /// <summary>
    /// Set when the broom crumbles any filth during a slide, and cleared after the cleaned-filth
    /// event is raised at the next stop.
    /// </summary>
    public bool hasCleanedFilth { get; private set; }

    public override void Start()
    {
        base.Start();    
        // Sets the starting direction for the base movement. SlideForward sets it again on each
        // tap.
        m_movementDirection = transform.forward;
    }

    public override void OnTap()
    {
        if(GameManager.instance.level.ghostLevel < Level)
        {
            return;
        }

        if (state != BroomState.idle)
        {
            return;
        }
        DoTapGhostParticles();
        // Locks gestures until the sweep ends, when the stop handler below unlocks them.
        GameManager.instance.level.lockGestures(gameObject, true);
        SlideForward();
    }

    public void SlideForward()
    {
        // Chooses the direction from b_directionReversed, which flips after every sweep that a tap
        // started.
        m_movementDirection = b_directionReversed ? -transform.forward : transform.forward;
        state = BroomState.sweeping;
        GameManager.instance.PlayClip(GLOBALS.BROOMSWEEPCLIP);
        PlayAnimation("cleaning");
        b_isMoving = true;
    }

    public void SwapDirection()
    {
        b_directionReversed = !b_directionReversed;
    }

    public override void OnTriggerEnter(Collider collider)
    {
        switch (collider.tag)
        {
            case "filth":
                collider.gameObject.GetComponent<FilthBehaviour>().Crumble();
                hasCleanedFilth = true;
                break;
            case "character":
                // Mom reacts only while the broom is sweeping, not while it is moving for other
                // reasons.
                if(collider.GetComponent<MomBehaviour>() != null && state == BroomState.sweeping)
                {
                    collider.GetComponent<MomBehaviour>().DisplayFloatingText("FT_BROOM_TOUCHED");
                    collider.GetComponent<MomBehaviour>()._machine.changeState<MomScreamState>(new object[] { });
                }
                break;
            case "broom":
                break;
            default:
                if (state == BroomState.sweeping)
                {
                    Debug.Log("sweeping stopped by " + collider.tag);
                    PlayAnimation("rest");
                    state = BroomState.idle;
                    b_isMoving = false;
                    snapToGrid();
                    if (hasCleanedFilth)
                    {
                        GameEventManager.TriggerBroomCleanedFilthEvent(this);
                        hasCleanedFilth = false;
                    }
                    SwapDirection();
                    GameManager.instance.level.unlockGestures(gameObject);
                    GameEventManager.TriggerSlidingItemHasStopped(this);
                }
                else if (b_isMoving)
                {
                    Debug.Log("moving ended by " + collider.tag);
                    PlayAnimation("rest");
                    b_isMoving = false;
                    snapToGrid();
                    if (hasCleanedFilth)
                    {
                        GameEventManager.TriggerBroomCleanedFilthEvent(this);
                        hasCleanedFilth = false;
                    }
                    GameEventManager.TriggerSlidingItemHasStopped(this);
                }
                
                break;
        }
    }
}
