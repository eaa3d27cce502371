using UnityEngine;
using System;

/// <summary>
/// Brat character. His anchor is a hiding hole: he walks to it and hides inside. When that hole
/// is destroyed he takes the next one, and with none left he cowers where he last hid. He puts a
/// firecracker into a jiggled vase or a tapped trapped rat, and beats up a lone twin that got
/// beaten up running into him.
/// </summary>
public class BratBehaviour : CharacterBehaviour
{
	/// <summary>
	/// Where he cowers once no hiding hole is left: his start, then each hole he hid in
	/// (set by HidingHoleBehaviour.Hide).
	/// </summary>
	[HideInInspector] public Vector3 m_alternateSpotToCower;

	#region Initialization
	public override void Start()
	{
		m_alternateSpotToCower = transform.position;
		// The first hole is found before base.Start sends him to it.
		if(m_AnchorObject == null)
		{
			PickHidingHole();
		}
		base.Start();
	}

	public override void OnEnable()
	{
		base.OnEnable();
		GameEventManager.HidingHoleDestroyedEvent += HandleHidingHoleDestroyed;
		GameEventManager.VaseJiggleEvent += HandleVaseJiggle;
		GameEventManager.TrappedRatTappedEvent += HandleTrappedRatTapped;
		GameEventManager.CharBeatenUp += HandleCharBeatenUp;
	}

	public override void OnDisable()
	{
		base.OnDisable();
		GameEventManager.HidingHoleDestroyedEvent -= HandleHidingHoleDestroyed;
		GameEventManager.VaseJiggleEvent -= HandleVaseJiggle;
		GameEventManager.TrappedRatTappedEvent -= HandleTrappedRatTapped;
		GameEventManager.CharBeatenUp -= HandleCharBeatenUp;
	}
	#endregion

	#region Hiding holes
	/// <summary>
	/// Called by BratSetNextHidingHoleState: takes the next hole as anchor and asks the seeker
	/// for a path to it (answered in ReactToPathpossibleQuery).
	/// </summary>
	public void SetNextHidingHole()
	{
		PickHidingHole();
		if(m_AnchorObject != null)
		{
			GetComponent<Seeker>().HasPathAvailable(m_AnchorObject.GetComponent<ItemBehaviour>().anchorPosition);
		}
	}

	public override void ReactToPathpossibleQuery(System.Collections.Generic.IEnumerable<Vector3> pathfound)
	{
		if(pathfound != null)
		{
			GameEventManager.TriggerCharImmediatelyFoundPathtoHidingHole(this);
		}
	}

	/// <summary>
	/// The nearest usable hole (tag "hidinghole") other than the current anchor; else the current
	/// one if still usable; else none.
	/// </summary>
	private void PickHidingHole()
	{
		GameObject next = null;
		foreach(GameObject hole in GameObject.FindGameObjectsWithTag("hidinghole"))
		{
			if(hole == m_AnchorObject || !IsUsableHole(hole))
			{
				continue;
			}
			if(next == null || distanceTo(hole) < distanceTo(next))
			{
				next = hole;
			}
		}

		if(next == null && IsUsableHole(m_AnchorObject))
		{
			return;
		}
		m_AnchorObject = next;
	}

	private bool IsUsableHole(GameObject hole)
	{
		if(hole == null || hole.GetComponent<HidingHoleBehaviour>() == null)
		{
			return false;
		}
		HidingHoleBehaviour.HidingHoleState state = hole.GetComponent<HidingHoleBehaviour>().state;
		return state != HidingHoleBehaviour.HidingHoleState.crumbled && state != HidingHoleBehaviour.HidingHoleState.thrown;
	}

	/// <summary>
	/// Walks to the hole, waits GLOBALS.BRATIDLEWAITTIMEBEFOREHIDING and hides. Without a usable
	/// hole he cowers at m_alternateSpotToCower. Hidden or cowering he stays put.
	/// </summary>
	public override void ReturnToAnchor()
	{
		b_returnToAnchorQueued = false;

		if(GetState() == "GoIntoHidingState" || GetState() == "CoweringState" || _machine.GetSizeofStateQueue() > 1)
		{
			return;
		}

		if(!IsUsableHole(m_AnchorObject))
		{
			PickHidingHole();
		}

		inIdleLoop = true;
		if(m_AnchorObject == null)
		{
			_machine.changeState<MovingToState>(m_alternateSpotToCower, "Walk", true);
			_machine.AddToQueue<CoweringState>();
			return;
		}

		_machine.changeState<MovingToState>(m_AnchorObject.GetComponent<ItemBehaviour>().anchorPosition, "Walk", true);
		_machine.AddToQueue<TurnState>(m_AnchorObject.transform.position);
		_machine.AddToQueue<IdleState>("Idle", GLOBALS.BRATIDLEWAITTIMEBEFOREHIDING);
		_machine.AddToQueue<GoIntoHidingState>();
	}

	/// <summary>
	/// His hole crumbled (HidingHoleBehaviour.Crumble): scared out of it if he was inside, else
	/// surprised, then on to the next hole. Hole.Leave does nothing for a crumbled hole, so the
	/// hiding flag is cleared here.
	/// </summary>
	public override void HandleHidingHoleDestroyed(ItemBehaviour item)
	{
		if(item.gameObject != m_AnchorObject || !_machine.canChangeState)
		{
			return;
		}

		bool wasHiding = hiding;
		hiding = false;
		inIdleLoop = false;

		if(wasHiding)
		{
			_machine.changeState<ScaredState>();
		}
		else
		{
			_machine.changeState<SurprisedState>();
		}
		_machine.AddToQueue<BratSetNextHidingHoleState>();
	}
	#endregion

	#region Firecrackers and fights
	private void HandleVaseJiggle(ItemBehaviour vase)
	{
		GoPutCracker(vase);
	}

	private void HandleTrappedRatTapped(ItemBehaviour rat)
	{
		GoPutCracker(rat);
	}

	/// <summary>
	/// Only while in his idle loop (hiding or on his way there): he leaves, walks next to the
	/// target and puts a firecracker in it (BratCrackerState.end).
	/// </summary>
	private void GoPutCracker(ItemBehaviour target)
	{
		if(!inIdleLoop || !_machine.canChangeState)
		{
			return;
		}

		inIdleLoop = false;
		_machine.changeState<SurprisedState>();
		_machine.AddToQueue<MovingToState>(target.transform.position, "Walk", true);
		_machine.AddToQueue<TurnState>(target.transform.position);
		_machine.AddToQueue<BratCrackerState>(target.gameObject);
	}

	/// <summary>
	/// A lone twin runs into him and gets beaten up (TwinBehaviour.OnCollisionEnter); he does the
	/// beating, and BratBeatingUpState sends the twin running to its twin when it ends.
	/// </summary>
	private void HandleCharBeatenUp(CharacterBehaviour character)
	{
		TwinBehaviour twin = character as TwinBehaviour;
		if(twin == null || twin.attachedToTwin || !_machine.canChangeState || distanceTo(twin.gameObject) > 1.5f)
		{
			return;
		}

		inIdleLoop = false;
		_machine.changeState<BratBeatingUpState>(twin, 2.0f);
	}
	#endregion
}
