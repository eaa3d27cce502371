using UnityEngine;
using System;

/// <summary>
/// Maid character. Her anchor is a cobweb: she walks from cobweb to cobweb and sweeps each one.
/// Rats and rat tails scare her, she walks over to free a character caught in a mouse trap and
/// scolds it, and she gets out of a trap herself after a short wait.
/// </summary>
public class MaidBehaviour : CharacterBehaviour
{
	#region Initialization
	public override void Start()
	{
		// Like Mom's vanity, the first cobweb is found by tag before base.Start sends her to it.
		if(m_AnchorObject == null)
		{
			SetNextAnchorCobweb();
		}
		base.Start();
	}
	#endregion

	#region Cobwebs
	/// <summary>
	/// Makes the cobweb after the current one her anchor (objects tagged "cobweb", in the order
	/// the scene gives them, wrapping round). With a single cobweb she keeps it.
	/// </summary>
	public override void SetNextAnchorCobweb()
	{
		GameObject[] cobwebs = GameObject.FindGameObjectsWithTag("cobweb");
		if(cobwebs.Length == 0)
		{
			return;
		}
		int current = Array.IndexOf(cobwebs, m_AnchorObject);
		m_AnchorObject = cobwebs[(current + 1) % cobwebs.Length];
	}

	/// <summary>
	/// Walks to the anchor cobweb, sweeps it and takes the next cobweb as anchor. The base idle
	/// timer then sends her on to that one, 5 seconds after she stands idle away from it. An
	/// anchor that is no cobweb gets the base return.
	/// </summary>
	public override void ReturnToAnchor()
	{
		b_returnToAnchorQueued = false;

		if(m_AnchorObject == null || _machine.GetSizeofStateQueue() > 1)
		{
			return;
		}

		CobwebBehaviour cobweb = m_AnchorObject.GetComponent<CobwebBehaviour>();
		if(cobweb == null)
		{
			base.ReturnToAnchor();
			return;
		}

		inIdleLoop = true;
		_machine.changeState<MovingToState>(cobweb.anchorPosition, "Walk", true);
		_machine.AddToQueue<TurnState>(cobweb.transform.position);
		_machine.AddToQueue<CleaningAnchorState>();
		_machine.AddToQueue<CustomActionState>(new Action(SetNextAnchorCobweb));
	}
	#endregion

	#region Rats
	/// <summary>
	/// A rat ran into her (RatBehaviour.OnTriggerEnter).
	/// </summary>
	public void GetScaredByRat(GameObject rat)
	{
		if(GameManager.instance.level.state == LevelBehaviour.WMLevelState.finalscare)
		{
			return;
		}

		inIdleLoop = false;
		_machine.changeState<ScaredState>();
		GameEventManager.TriggerCharScaredByRat(this);
	}

	/// <summary>
	/// A rat tail popped out near her (RatTailBehaviour). After the scare she sweeps at the tail
	/// when her anchor is a cobweb (CleaningState cleans that cobweb when it ends), then the tail
	/// crumbles; the tail sets itself to scaringMaid only after this call returns.
	/// </summary>
	public void GetScaredByRatTail(GameObject tail)
	{
		if(GameManager.instance.level.state == LevelBehaviour.WMLevelState.finalscare)
		{
			return;
		}

		RatTailBehaviour ratTail = tail.GetComponent<RatTailBehaviour>();

		inIdleLoop = false;
		_machine.changeState<ScaredState>();
		if(m_AnchorObject != null && m_AnchorObject.GetComponent<CobwebBehaviour>() != null)
		{
			_machine.AddToQueue<CleaningState>(tail, ratTail.m_activeradius);
		}
		_machine.AddToQueue<CustomActionState>(new Action(() => { ratTail.Crumble(); }));
		GameEventManager.TriggerCharScaredByRatTail(this);
	}
	#endregion

	#region Mouse traps
	/// <summary>
	/// Called by a trap that just caught a character (MouseTrapBehaviour.TrapVictim). She walks
	/// to the trap, which frees the victim (FreeMousetrapState.end), then scolds it. Ignored when
	/// she is the victim or cannot change state.
	/// </summary>
	public void FreeFromTrap(MouseTrapBehaviour trap)
	{
		GameObject victim = trap.victim;
		if(victim == null || victim == gameObject || !_machine.canChangeState)
		{
			return;
		}

		inIdleLoop = false;
		_machine.changeState<FreeMousetrapState>(trap);
		_machine.AddToQueue<CustomActionState>(new Action(() =>
		{
			DisplayFloatingText("FT_SCOLD");
			PlayBeatAnimation("Scold");
		}));
		_machine.AddToQueue<MaidScoldingState>(victim, GLOBALS.SCOLDDURATION);
	}

	/// <summary>
	/// As the base, but nobody comes to free her, so the trapped state lets her go after
	/// GLOBALS.MAIDWAITINMOUSETRAPTIME seconds (TrappedState.end releases the trap).
	/// </summary>
	public override void GetStuckinMouseTrap(MouseTrapBehaviour trap)
	{
		if(trap.victim != null || !b_canGetStuckinTrap)
		{
			return;
		}

		DisplayFloatingText("FT_TRAPPED");
		trap.TrapVictim(gameObject);
		inIdleLoop = false;
		transform.rotation = trap.transform.rotation;
		PlaySoundClip("_TrapSprung", false);

		_machine.changeState<ForceMoveState>(trap.transform.position);
		_machine.AddToQueue<TrappedState>(GLOBALS.MAIDWAITINMOUSETRAPTIME);

		GameEventManager.TriggerCharStuckInTrap(this);
	}
	#endregion
}
