/*
 * A rat tail that pops out when tapped. From idle, a tap at a high enough ghost level plays popout
 * and enters peekingout for 2.25, then peeking for 0.75, then idle again. A Maid within
 * m_activeradius at tap time or at the end of peekingout, or one entering the trigger while the
 * tail is peeking, gets scared and the state becomes scaringMaid. No code in this class moves the
 * tail out of scaringMaid or crumbled.
 */
using UnityEngine;
using System.Linq.Expressions;

public class RatTailBehaviour : ItemBehaviour
{
	public enum RatTailState
	{
		idle,
		peekingout,
		peeking,
		scaringMaid,
		crumbled
	};
	
	private StopWatch m_stopwatch = new StopWatch();
	public RatTailState state;
	
	/// <summary>
	/// OnTap sets this to 2.25 before it enters peekingout.
	/// </summary>
	private float m_peekingoutduration = 0.3f;
	public float m_activeradius = 1.6f;
	

	public override void OnTap ()
	{
		if (GameManager.instance.level.ghostLevel < Level )
			return;
		
		// Only idle accepts taps, so the tail cannot be restarted mid-sequence.
		if (state != RatTailState.idle)
			return;
		
		DoTapGhostParticles();


		m_stopwatch.Start();
		state = RatTailState.peekingout;
        GameManager.instance.PlayClip(GLOBALS.RATTAILPEEKCLIP);
        m_peekingoutduration = 2.25f;
        PlayAnimation("popout", -1, true, 1);
		
		if (GameManager.instance.level.levelcharacters.ContainsKey("Maid"))
        {
            // The Maid is scared immediately if she is already within range when the tail pops
            // out.
            if (GameManager.instance.level.levelcharacters["Maid"].distanceTo(gameObject) <= m_activeradius)
            {
                GameManager.instance.level.levelcharacters["Maid"].gameObject.GetComponent<MaidBehaviour>().GetScaredByRatTail(gameObject);
                state = RatTailState.scaringMaid;
            }
        }
			
	}
	
	 public override void OnTriggerEnter(Collider collider)
	{
		if (collider.gameObject.name == "Maid")
		{
			if (state == RatTailState.peeking)
			{
				collider.gameObject.GetComponent<MaidBehaviour>().GetScaredByRatTail(gameObject);
				state = RatTailState.scaringMaid;
			}
		}
	}
	
	
	public void Crumble()
	{
        GameManager.instance.PlayClip(GLOBALS.RATTAILCRUMBLECLIP);
        PlayAnimation("crumble", -1, true, 1);
		state = RatTailState.crumbled;
		clickable = false;
		// Both click flags are cleared so the crumbled tail no longer responds.
		b_clickable = false;
        GameEventManager.TriggerItemDestroyed(this);
	}
	
	
	public override void FixedUpdate()
	{
		base.FixedUpdate();
		
		switch(state)
		{
		case RatTailState.peekingout:
			m_stopwatch.Update();
			if (m_stopwatch.RetrieveTimeElapsed() >= m_peekingoutduration)
			{
				// The stopwatch is restarted to time the 0.75 peeking phase, unless the Maid is
				// scared first.
				m_stopwatch.Start();
				state = RatTailState.peeking;
                if (GameManager.instance.level.levelcharacters.ContainsKey("Maid"))
                {
                    if (GameManager.instance.level.levelcharacters["Maid"].distanceTo(gameObject) <= m_activeradius)
                    {
                         GameManager.instance.level.levelcharacters["Maid"].gameObject.GetComponent<MaidBehaviour>().GetScaredByRatTail(gameObject);
                        state = RatTailState.scaringMaid;
                    }
                }
			}
			break;
		case RatTailState.peeking:
			m_stopwatch.Update();
			if (m_stopwatch.RetrieveTimeElapsed() >= 0.75f)
			{
				// The stopwatch is stopped on returning to idle. The next tap restarts it.
				m_stopwatch.Stop();
				state = RatTailState.idle;
			}
			break;
		}

    }

    public override void StartFinalScareSwirl(float height) { }

}
