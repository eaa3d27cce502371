/*
 * A bumper that, when tapped while idle, locks gestures, plays its sound and push animation, and
 * raises the bumper event. After one second, FixedUpdate unlocks gestures and returns it to idle.
 * In the destroyed state, the same one-second wait sets broken and plays the destroyed animation.
 * From then on, FixedUpdate returns at once and skips even the base update. hitzone gives the
 * point one unit ahead, and a debug line is drawn to it.
 */
using UnityEngine;

public class BumperBehaviour : ItemBehaviour
{
    public enum BumpwallState
    {
        idle,
        bumping,
        bumped,
        destroyed
    }

    public BumpwallState state;

    StopWatch m_stopwatch = new StopWatch();

    /// <summary>
    /// Once set, this stops all further FixedUpdate work, including the base class update.
    /// </summary>
    public bool broken;

    public override void OnTap()
    {
        if (GameManager.instance.level.ghostLevel < Level)
        {
            return;
        }

        switch (state)
        {
            case BumpwallState.idle:
            {
                GameManager.instance.level.lockGestures(gameObject, true);
                GameManager.instance.PlayClip(GLOBALS.BUMPERHITCLIP);
                state = BumpwallState.bumping;
                // The one-second bumping timer starts when the tap is handled.
                m_stopwatch.Start(false);
                DoTapGhostParticles();
                PlayAnimation("pushing");

                GameEventManager.TriggerBumper(this);
            }
                break;
            default:
                break;
        }
    }

    public override void FixedUpdate()
    {
        if (broken)
        {
            return;
        }

        base.FixedUpdate();

        m_stopwatch.Update();
        switch (state)
        {
            case BumpwallState.bumping:
                if (m_stopwatch.RetrieveTimeElapsed() >= 1f)
                {
                    GameManager.instance.level.unlockGestures(gameObject);
                    state = BumpwallState.idle;
                }
                break;
            case BumpwallState.destroyed:
                // After one second in the destroyed state, broken is set, so this branch runs at
                // most once.
                if(m_stopwatch.RetrieveTimeElapsed() >= 1f)
                {
                    broken = true;
                    GameManager.instance.level.unlockGestures(gameObject);
                    stopAnimation();
                    PlayAnimation("destroyed");
                }
                break;
            default:
                break;
        }


        // Draws a line to the hitzone in the scene view only.
        Debug.DrawLine(transform.position, hitzone, Color.green);
    }

    public Vector3 hitzone
    {
        get
        {
            Vector3 pos = transform.position;
            Vector3 forward = transform.forward;
            float distance = 1f;
            return pos + (forward.normalized * distance);
        }
    }
}
