using UnityEngine;
using System;

/// <summary>
/// Grandpa character. He keeps a post, his anchor item's anchor position or else the spot he
/// starts on, and goes back to it after each reaction, turning to watch the anchor item or the
/// way he first faced. When an animal head roars he aims at it and shoots an arrow. Tiki
/// spitballs hit only him.
/// </summary>
public class GrandpaBehaviour : CharacterBehaviour
{
	private Vector3 m_postPosition;
	private Vector3 m_watchPoint;

	#region Initialization
	public override void Start()
	{
		// Like the boss-world Dad, the spawn point is the post when no anchor item is set.
		m_postPosition = transform.position;
		m_watchPoint = transform.position + transform.forward;
		base.Start();
		if(m_AnchorObject == null)
		{
			ReturnToAnchor();
		}
	}

	public override void OnEnable()
	{
		base.OnEnable();
		GameEventManager.AnimalHeadRoarEvent += HandleAnimalHeadRoar;
	}

	public override void OnDisable()
	{
		base.OnDisable();
		GameEventManager.AnimalHeadRoarEvent -= HandleAnimalHeadRoar;
	}
	#endregion

	#region Patrol
	/// <summary>
	/// Farther than 0.5 from his post he walks back (GrandpaMovingToAnchorState) and turns to
	/// watch (GrandpaPatrolTurnState); nearer, he just goes on idling.
	/// </summary>
	public override void ReturnToAnchor()
	{
		b_returnToAnchorQueued = false;

		if(_machine.GetSizeofStateQueue() > 1)
		{
			return;
		}

		Vector3 post = m_postPosition;
		Vector3 watch = m_watchPoint;
		ItemBehaviour anchor = m_AnchorObject != null ? m_AnchorObject.GetComponent<ItemBehaviour>() : null;
		if(anchor != null)
		{
			post = anchor.anchorPosition;
			watch = anchor.transform.position;
		}

		inIdleLoop = true;
		if(distanceTo(post) > 0.5f)
		{
			_machine.changeState<GrandpaMovingToAnchorState>(post);
			_machine.AddToQueue<GrandpaPatrolTurnState>(watch, 1.0f);
		}
	}
	#endregion

	#region Shooting
	/// <summary>
	/// Faces the roaring head (ArrowShootingState) and, when that pops, shoots.
	/// </summary>
	private void HandleAnimalHeadRoar(ItemBehaviour head)
	{
		if(!_machine.canChangeState || GameManager.instance.level.state == LevelBehaviour.WMLevelState.finalscare)
		{
			return;
		}

		inIdleLoop = false;
		_machine.changeState<ArrowShootingState>(head.gameObject);
		_machine.AddToQueue<CustomActionState>(new Action(ShootArrow));
	}

	/// <summary>
	/// Spawns an "Arrow" item half a unit ahead at height 0.5, flying the way he faces (as a tiki
	/// spits). Arrows that have not bounced pass through him (ArrowBehaviour.OnTriggerEnter).
	/// </summary>
	private void ShootArrow()
	{
		Vector3 spawnposition = new Vector3(transform.position.x, 0.5f, transform.position.z) + transform.forward.normalized * 0.5f;
		GameObject arrow = GameManager.instance.level.SpawnItem("Arrow", spawnposition, "Arrow");
		arrow.transform.rotation = transform.rotation;
		PlaySoundClip("_Shoot", false);
	}
	#endregion

	#region Hits
	/// <summary>
	/// Only he is hit by tiki spitballs (TikiSpitballBehaviour.OnTriggerEnter): scared, and
	/// CharHitByFireBall is raised.
	/// </summary>
	public override void GetHitByTikiSpitball(TikiSpitballBehaviour spitball)
	{
		base.GetHitByTikiSpitball(spitball);
		_machine.changeState<ScaredState>();
		GameEventManager.TriggerCharHitByFireBall(this);
	}
	#endregion
}
