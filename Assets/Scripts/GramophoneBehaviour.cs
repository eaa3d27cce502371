/*
 * Runs a gramophone as a three-state toggle. A tap at or below the ghost level turns an idle
 * gramophone on and a playing one off, while a crumbled one ignores taps. Turning it on raises the
 * gramophone event, loops the playing animation and plays a turn-on clip. FixedUpdate then waits
 * on a stopwatch for that clip's length before starting the looping music. TurnOff, a bottle hit
 * while playing, and Break all cut the music channel and cancel any pending start.
 */
using UnityEngine;

public class GramophoneBehaviour : ItemBehaviour
{
    public enum GramophoneState
    {
        idle,
        playingmusic,
        crumbled
    }

	private StopWatch m_watch = new StopWatch();
	/// <summary>
	/// Defaults to 1 second until TurnOn replaces it with the length that PlayClip returns for the
	/// turn-on clip.
	/// </summary>
	private float m_turnOnClipduration = 1f;
	private bool b_waitingToTurnOnMusic = false;
	
    public GramophoneState state;
    public ScreenBehaviour m_attachedScreen;

    public override void Start()
	{
		base.Start();
	}

    public override void OnTap()
    {
		if (GameManager.instance.level.ghostLevel < Level)
		{
			return;
		}
		
        switch (state) {
        case GramophoneState.idle:
			// Ghost particles!
			DoTapGhostParticles(); 
			
            TurnOn();
            break;
        case GramophoneState.playingmusic:
			// Ghost particles!
			DoTapGhostParticles();
			
            TurnOff();
            break;
        default:
            break;
        }
    }

    public void TurnOn()
    {
        GameEventManager.TriggerGramophone(this);
        PlayAnimationLoop("playing");
        state = GramophoneState.playingmusic;
		
		// The music loop starts only after the turn-on clip has finished; FixedUpdate waits for
		// that clip's length.
		m_turnOnClipduration = GameManager.instance.PlayClip(GLOBALS.GRAMOPHONETURNONCLIP);
        
		m_watch.Start(false);
		b_waitingToTurnOnMusic = true;
    }

    public void TurnOff()
    {
        RewindAnimation("playing");
        PlayAnimation("idle");
        GameManager.instance.CullSoundChannel(GLOBALS.GRAMOPHONEMUSICCLIP);
        state = GramophoneState.idle;
		
		// Turning off before the clip ends cancels the pending music start.
		b_waitingToTurnOnMusic = false;
    }

	public override void FixedUpdate()
	{
		base.FixedUpdate();
		
		if (b_waitingToTurnOnMusic)
		{
            m_watch.Update();
            // Music begins on the first fixed step at or after the clip length, so it can start up
            // to one physics step late.
            if(m_watch.RetrieveTimeElapsed() >= m_turnOnClipduration)
            {
                GameManager.instance.PlayClip(GLOBALS.GRAMOPHONEMUSICCLIP, true);
                b_waitingToTurnOnMusic = false;
            }
		}
	}
    
    public void GetHitByBottle()
    {
        // A bottle only affects the gramophone while it is playing.
        if (state == GramophoneState.playingmusic)
        {
            GameEventManager.TriggerGramophoneTurnedOffByBottle(this);
            TurnOff();
        }
    }

    public void Break()
    {
        GameEventManager.TriggerItemDestroyed(this);
        GameManager.instance.PlayClip(GLOBALS.GRAMOPHONECRUMBLECLIP);
        // The music channel is cut whatever the current state.
        GameManager.instance.CullSoundChannel(GLOBALS.GRAMOPHONEMUSICCLIP);
		// The gramophone is marked walkable before the rescan so paths can pass through the
		// crumbled gramophone.
		b_walkable = true;
		clickable = false;
		BuildGraph.instance.DynamicScan();
        RewindAnimation("playing");
        PlayAnimation("crumble");
        state = GramophoneState.crumbled;
		b_waitingToTurnOnMusic = false;
    }
}
