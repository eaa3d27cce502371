using UnityEngine;
using System;

/// <summary>
/// Goon character. His anchor is the chest: his idle loop is standing at it trying to loot it.
/// When a curtained window is opened while he idles he walks over and shuts it.
/// </summary>
public class GoonBehaviour : CharacterBehaviour
{
	#region Initialization
	public override void Start()
	{
		// Like Mom's vanity, the chest is found by tag before base.Start sends him to it.
		if(m_AnchorObject == null)
		{
			m_AnchorObject = GameObject.FindGameObjectWithTag("chest");
		}
		base.Start();
	}

	public override void OnEnable()
	{
		base.OnEnable();
		GameEventManager.CurtainedWindowEvent += HandleCurtainedWindow;
	}

	public override void OnDisable()
	{
		base.OnDisable();
		GameEventManager.CurtainedWindowEvent -= HandleCurtainedWindow;
	}
	#endregion

	#region Anchor
	/// <summary>
	/// Walks to the chest's anchor position, faces the chest and tries to loot it. While looting
	/// he is home, so the base idle timer's call does nothing.
	/// </summary>
	public override void ReturnToAnchor()
	{
		b_returnToAnchorQueued = false;

		if(GetState() == "GoonTryToLootState" || m_AnchorObject == null || _machine.GetSizeofStateQueue() > 1)
		{
			return;
		}

		ItemBehaviour chest = m_AnchorObject.GetComponent<ItemBehaviour>();
		if(chest == null)
		{
			return;
		}

		inIdleLoop = true;
		_machine.changeState<MovingToState>(chest.anchorPosition, "Walk", true);
		_machine.AddToQueue<TurnState>(chest.transform.position);
		_machine.AddToQueue<GoonTryToLootState>();
	}
	#endregion

	#region Windows
	/// <summary>
	/// A window that was just opened, while he loots or stands idle: he walks to it and shuts it
	/// (GoonCloseWindowState).
	/// </summary>
	private void HandleCurtainedWindow(ItemBehaviour item)
	{
		CurtainedWindowBehaviour window = item as CurtainedWindowBehaviour;
		if(window == null || window.state != CurtainedWindowBehaviour.CurtainedWindowState.open)
		{
			return;
		}
		if(GetState() != "GoonTryToLootState" && GetState() != "IdleState")
		{
			return;
		}

		inIdleLoop = false;
		_machine.changeState<MovingToState>(window.anchorPosition, "Walk", true);
		_machine.AddToQueue<TurnState>(window.transform.position);
		_machine.AddToQueue<GoonCloseWindowState>(window);
	}
	#endregion
}
