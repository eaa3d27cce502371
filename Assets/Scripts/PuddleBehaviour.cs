/*
 * Keeps the puddle's collider off until SpillOutofBarrel enables it along with the pouring
 * animation. Separately, a stopwatch started in Start moves the state from dormant to active once
 * it reports at least 1.
 */
using UnityEngine;
using System.Linq.Expressions;

public class PuddleBehaviour : ItemBehaviour
{
	StopWatch m_watch = new StopWatch();
	
    public puddleState state;

    public enum puddleState
    {
        dormant,
        active
    }

	 public override void Start()
	{
		base.Start();
		
		m_watch.Start();
		GetComponent<BoxCollider>().enabled = false;
	}

    public void SpillOutofBarrel()
    {
        PlayAnimation("pouring", -1, true, 1);

        GetComponent<BoxCollider>().enabled = true;
    }
	
	
	public override void FixedUpdate()
	{
		base.FixedUpdate();
		m_watch.Update();
		
		if (state == puddleState.dormant && m_watch.RetrieveTimeElapsed() >= 1)
            state = puddleState.active;

	}


    
}
