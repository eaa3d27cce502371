/*
 * Runs a doll that vomits when a ghost taps it and then either resets or crumbles. A tap is
 * accepted only at a high enough ghost level and only while idle. It starts the stopwatch, plays
 * the possessed animation, sound and vomit particles, and messes Mom if she stands within one
 * graph step. FixedUpdate ends the vomiting phase after 2.0 on the stopwatch and raises the
 * doll-vomiting event. RunOutOfVomit retires the doll for good. A dress answers that event by
 * calling RunOutOfVomit, and so does the doll itself when it hit Mom.
 */
using UnityEngine;
using System;

public class DollBehaviour : ItemBehaviour 
{
    public enum DollState
    {
        idle,
        vomiting,
        outofvomit
    }

    /// <summary>
    /// Idle accepts taps, vomiting blocks them until FixedUpdate resets it, and outofvomit is final
    /// because nothing in this class leaves it.
    /// </summary>
    public DollState state = DollState.idle;
    /// <summary>
    /// Remembered until the vomiting phase ends, so the crumble happens after the vomit finishes
    /// rather than at once.
    /// </summary>
    public bool b_vomitedonmom = false;

    private StopWatch m_stopwatch = new StopWatch();
    
	public override void OnTap()
    {
        // A tap from a ghost weaker than the item is ignored, e.g. ghostLevel 1 against Level 2.
        if (GameManager.instance.level.ghostLevel < Level)
            return;

        if (state != DollState.idle)
            return;

		m_stopwatch.Start();
        DoTapGhostParticles();

        Vomit();
    }

    public void Vomit()
    {
        state = DollState.vomiting;
        GameManager.instance.PlayClip(GLOBALS.DOLLVOMITCLIP);
        
        PlayAnimation ("possessed");

        string path = "doll/root_jnt/translation_jnt/rotation_jnt/orientation_jnt/hip_joint/spine1_joint/spine2_joint/spine3_joint/neck_joint/head_joint/jaw_joint/bottom_lip_joint/Vomit";

        // Each segment is looked up from the previous transform, because Find resolves one step
        // per call here; the first missing segment leaves currTransform null and stops the walk.
        string[] splitPath = path.Split(new char[]{'/'});

        var currTransform = transform;
        foreach (string part in splitPath)
        {
            currTransform = currTransform.Find (part);
            if(currTransform == null)
            {
                Debug.Log ("null child at " + part);
                break;
            }
        }

        // The name check makes sure the full path was reached before playing every particle system
        // directly under the Vomit node.
        if (currTransform != null && currTransform.name == "Vomit") 
        {
            foreach (Transform child in currTransform)
            {
                if(child.GetComponent<ParticleSystem>() != null)
                {
                    child.GetComponent<ParticleSystem>().Play();
                }
            }
        }

        if(GameManager.instance.level.levelcharacters.ContainsKey("Mom"))
        {
            MomBehaviour mom = GameManager.instance.level.levelcharacters["Mom"] as MomBehaviour;
            // Mom is only messed when the graph counts her as a neighbour within one step of the
            // doll.
            if(BuildGraph.instance.AreNeighbors(gameObject, mom.gameObject, 1))
            {
                mom.DisplayFloatingText("FT_DOLL_MESS");
                mom.MakeMomMessy();
                b_vomitedonmom = true;
            }
        }
    }
    public void RunOutOfVomit()
    {
        if(state == DollState.outofvomit)
            return;

        // The collider is removed and the flags changed before DynamicScan, so the rescan sees the
        // crumbled doll as walkable ground.
        Destroy(GetComponent<BoxCollider>());
        state = DollState.outofvomit;

        PlayAnimation("crumble");
        GameManager.instance.PlayClip(GLOBALS.DOLLCRUMBLECLIP);
        b_clickable = false;
        b_walkable = true;
		BuildGraph.instance.DynamicScan();
    }

    public override void FixedUpdate()
    {
        base.FixedUpdate();

        m_stopwatch.Update();
        // Elapsed time is only checked while vomiting, so the stopwatch running in other states
        // has no effect.
        if(state == DollState.vomiting && m_stopwatch.RetrieveTimeElapsed() >= 2.0f)
        {
			Debug.Log("going to idle from " + state.ToString());
            state = DollState.idle;
			m_stopwatch.Stop();
            // The event goes out before the doll's own crumble check; a nearby dress may already
            // call RunOutOfVomit, and the second call then returns early.
            GameEventManager.TriggerDollVomiting(this);

            if(b_vomitedonmom)
                RunOutOfVomit();
        }
    }
}
