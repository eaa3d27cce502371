/*
 * A wall that bleeds when tapped, but only when it is idle and the level's ghostLevel is at least
 * the wall's Level. Ooze starts the animation, the sound, the child blood particles and a
 * 1.8-second stopwatch. If Mom is a direct neighbour in BuildGraph, Ooze also makes her messy.
 * FixedUpdate waits out those 1.8 seconds, returns the wall to idle and raises the bleeding event.
 * If Mom was hit, it then calls RunOutOfOoze, which leaves the wall crumbled and unclickable for
 * good.
 */
using UnityEngine;

public class BleedingWallBehaviour : ItemBehaviour
{

    public enum BleedingWallState
    {
        idle,
        oozing,
        outofooze
    }

    /// <summary>
    /// Set only when Mom was adjacent during Ooze. It decides whether the wall crumbles after
    /// bleeding or can be tapped again.
    /// </summary>
    private bool b_oozedOnMom = false;

    public BleedingWallState state;

    StopWatch m_stopwatch = new StopWatch();

    public override void OnTap()
    {
        if (GameManager.instance.level.ghostLevel < Level)
        {
            return;
        }

        if (state != BleedingWallState.idle)
        {
            return;
        }
        DoTapGhostParticles();
        Ooze();
    }

    public void Ooze()
    {
        PlayAnimation("bleed");
        state = BleedingWallState.oozing;

        GameManager.instance.PlayClip(GLOBALS.BLEEDINGWALLGUSHCLIP);

        // Plays every particle system found among the direct children of the BloodParticleFX
        // child.
        foreach(Transform t in transform.Find("BloodParticleFX"))
        {
            if(t.GetComponent<ParticleSystem>() != null)
            {
                t.GetComponent<ParticleSystem>().Play();
            }
        }

        m_stopwatch.Start(false);

        if (GameManager.instance.level.levelcharacters.ContainsKey("Mom"))
        {
            MomBehaviour mom = GameManager.instance.level.levelcharacters["Mom"] as MomBehaviour;
            // Mom counts as adjacent when she is one step away in the build graph.
            if (BuildGraph.instance.AreNeighbors(gameObject, mom.gameObject, 1))
            {
                mom.DisplayFloatingText("FT_BLOODWALL_MESS");
                mom.MakeMomMessy();
                b_oozedOnMom = true;
            }
        }
    }

    public void RunOutOfOoze()
    {
        GameManager.instance.PlayClip(GLOBALS.BLEEDINGWALLCRUMBLECLIP);
        state = BleedingWallState.outofooze;
        b_clickable = false;
        QueueAnimation("crumble", -1f, true);

        GameEventManager.TriggerItemDestroyed(this);
    }

    public override void FixedUpdate()
    {
        base.FixedUpdate();

        m_stopwatch.Update();
        switch (state)
        {
            case BleedingWallState.idle:
                break;
            case BleedingWallState.oozing:
                // The bleed lasts a fixed 1.8 seconds of stopwatch time.
                if (m_stopwatch.RetrieveTimeElapsed() >= 1.8f)
                {
                    // Going back to idle allows another tap, unless RunOutOfOoze then moves the
                    // wall to outofooze.
                    state = BleedingWallState.idle;
                    GameEventManager.TriggerWallBleeding(this);
                    if (b_oozedOnMom)
                    {
                        RunOutOfOoze();
                    }
                }
                break;
            case BleedingWallState.outofooze:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Returns the point one unit ahead of the wall. For example, a wall at (3, 0, 4) facing +z
    /// gives (3, 0, 5).
    /// </summary>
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
