using UnityEngine;
using System.Collections;

/// <summary>
/// This is the class for the behaviour all the items share: taps and mouse over, level-up and event
/// reactions, pushes and throws, and animations on the model child named like the item ID.
/// </summary>
public class ItemBehaviour : MonoBehaviour {
	#region variables

	public int 									Level 				= 1;		//Lowest ghost level that can use this item
	[HideInInspector]public bool 				FROZEN;							//When true the item does not update (set by LevelBehaviour.FreezeActors)
	[HideInInspector]public Transform 			m_anchor;						//The "anchor" child, where a character stands to use this item
	public bool 								b_walkable;						//Whether BuildGraph treats this item's cell as walkable
	public bool 								b_isMovable;					//Whether bumpers, windows and gloves push this item
	public float 								m_movingSpeed 		= 1.0f;		//Speed of a pushed item, in units per second

	public static bool 							b_isShuttingDown;				//Set on application quit, so destroy side effects can be skipped

	protected string 							m_itemID;						//Name of the model child; the tag unless SetItemID says otherwise
	protected bool 								b_clickable 		= true;
	protected bool 								b_isMoving;
	protected Vector3 							m_movementDirection;

	#region Throw
	protected Vector3 							m_throwOriginPoint;
	protected Vector3 							m_throwDestinationPoint;
	protected Vector3 							m_arcPoint;						//Control point of the throw's arc
	private StopWatch 							m_throwStopWatch 	= new StopWatch();
	private bool 								b_isBeingThrown;
	#endregion Throw

	#region Animation lock
	protected StopWatch 						animationStopWatch 	= new StopWatch();
	protected float 							m_lockedAnimationDuration;
	protected bool 								InputLockedbyAnimation;
	private GameObject 							m_animationLockHolder;			//The model child holding the gesture lock while its animation plays
	private float 								m_lastAnimationLogicTime = -1.0f;
	#endregion Animation lock

	#region Input
	private int 								m_tapFingerIndex 	= -1;		//Finger that went down on this item, -1 when none
	private bool 								b_mouseOver;
	#endregion Input

	private bool 								b_isSwirling;
	private Vector3 							m_swirlTarget;

	#endregion

	#region Properties
	/// <summary>
	/// Whether a tap reaches this item.
	/// </summary>
	public bool clickable
	{
		get { return b_clickable; }
		set { b_clickable = value; }
	}

	/// <summary>
	/// Where a character stands to use this item: the anchor child, else the item itself. Valid before Start.
	/// </summary>
	public Vector3 anchorPosition
	{
		get
		{
			if(m_anchor == null)
			{
				SetAnchorPosition();
			}
			return m_anchor != null ? m_anchor.position : transform.position;
		}
	}

	/// <summary>
	/// The legacy Animation on the model child named m_itemID, or null.
	/// </summary>
	private Animation modelAnimation
	{
		get
		{
			if(string.IsNullOrEmpty(m_itemID))
			{
				SetItemID();
			}
			Transform model = transform.Find(m_itemID);
			return model != null ? model.GetComponent<Animation>() : null;
		}
	}
	#endregion

	#region Initialization and input managment
	public virtual void Start()
	{
		SetItemID();
		SetMaterialName();
		AddGhostParticleEffect();
		SetAnchorPosition();
		ShowClickableEffect(clickable && Level <= GameManager.instance.level.ghostLevel);
	}

	public virtual void OnEnable()
	{
		GameEventManager.GhostLeveledEvent 	+= HandleGhostLeveled;
		GameEventManager.BumperEvent 		+= HandleBumper;
		GameEventManager.ExplosionEvent 	+= HandleExplosion;
		FingerGestures.OnFingerDown 		+= HandleOnFingerDown;
		FingerGestures.OnFingerUp 			+= HandleOnFingerUp;
	}

	public virtual void OnDisable()
	{
		GameEventManager.GhostLeveledEvent 	-= HandleGhostLeveled;
		GameEventManager.BumperEvent 		-= HandleBumper;
		GameEventManager.ExplosionEvent 	-= HandleExplosion;
		FingerGestures.OnFingerDown 		-= HandleOnFingerDown;
		FingerGestures.OnFingerUp 			-= HandleOnFingerUp;
	}

	public virtual void OnDestroy()
	{
	}

	protected void OnApplicationQuit()
	{
		b_isShuttingDown = true;
	}

	/// <summary>
	/// The model child is named like the tag.
	/// </summary>
	public virtual void SetItemID()
	{
		m_itemID = tag;
	}

	/// <summary>
	/// Names the model's materials after the item ID.
	/// </summary>
	public void SetMaterialName()
	{
		Transform model = transform.Find(m_itemID);
		if(model == null)
		{
			return;
		}
		foreach(Transform child in model.GetComponentsInChildren<Transform>())
		{
			if(child.renderer != null)
			{
				foreach(Material material in child.renderer.materials)
				{
					material.name = m_itemID;
				}
			}
		}
	}

	/// <summary>
	/// Adds the ghost effects child "GhostItemFX"; its child "ItemMouseOverFX" shows while the mouse is over the item.
	/// </summary>
	public virtual void AddGhostParticleEffect()
	{
		if(transform.Find("GhostItemFX") != null)
		{
			return;
		}
		GameObject fx = Instantiate(Resources.Load("Prefabs/Particles/GhostParticles/GhostItemFX"), transform.position, Quaternion.identity) as GameObject;
		fx.name = "GhostItemFX";
		fx.transform.parent = transform;
		ToggleMouseOverParticles(false);
	}

	/// <summary>
	/// Binds m_anchor to the "anchor" child.
	/// </summary>
	public virtual void SetAnchorPosition()
	{
		m_anchor = transform.Find("anchor");
	}

	/// <summary>
	/// A finger going down on this item starts a tap.
	/// </summary>
	void HandleOnFingerDown(int fingerIndex, Vector2 fingerPos)
	{
		m_tapFingerIndex = (CanBeTapped() && IsFirstItemHitAt(new Vector3(fingerPos.x, fingerPos.y, 0.0f))) ? fingerIndex : -1;
	}

	/// <summary>
	/// The same finger going up on this item, with taps still allowed, taps it.
	/// </summary>
	void HandleOnFingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
	{
		if(fingerIndex != m_tapFingerIndex)
		{
			return;
		}
		m_tapFingerIndex = -1;
		if(!CanBeTapped() || !IsFirstItemHitAt(new Vector3(fingerPos.x, fingerPos.y, 0.0f)))
		{
			return;
		}
		GameEventManager.TriggerItemTapped(this);
		GameEventManager.TriggerInputDown();
		OnTap();
	}

	/// <summary>
	/// Taps count while the level's gestures are unlocked and the item is clickable, not frozen and not locked by its animation.
	/// The ghost level is left to OnTap.
	/// </summary>
	private bool CanBeTapped()
	{
		LevelBehaviour level = GameManager.instance.level;
		return level != null && !level.isPaused() && clickable && !FROZEN && !InputLockedbyAnimation;
	}

	/// <summary>
	/// Whether this item is the nearest item whose collider the ray through the screen point hits.
	/// </summary>
	private bool IsFirstItemHitAt(Vector3 screenPos)
	{
		if(Camera.main == null)
		{
			return false;
		}
		Ray ray = Camera.main.ScreenPointToRay(screenPos);
		ItemBehaviour nearest = null;
		float nearestDistance = float.PositiveInfinity;
		foreach(RaycastHit hit in Physics.RaycastAll(ray.origin, ray.direction))
		{
			ItemBehaviour item = hit.collider.GetComponent<ItemBehaviour>();
			if(item != null && hit.distance < nearestDistance)
			{
				nearest = item;
				nearestDistance = hit.distance;
			}
		}
		return nearest == this;
	}

	/// <summary>
	/// What a tap does; items override it and check the ghost level themselves.
	/// </summary>
	public virtual void OnTap()
	{
	}
	#endregion

	#region Update Logic
	/// <summary>
	/// Mouse over: the effects start when the mouse comes over this item and end when it leaves.
	/// The animation lock runs out here too, for items whose FixedUpdate skips the base (CobwebBehaviour).
	/// </summary>
	protected void Update()
	{
		if(!FROZEN)
		{
			UpdateAnimationLogic();
		}

		bool over = IsFirstItemHitAt(Input.mousePosition);
		if(over == b_mouseOver)
		{
			return;
		}
		b_mouseOver = over;
		if(over)
		{
			DoMouseOverEffect();
		}
		else
		{
			RemoveMouseOverEffect();
		}
	}

	public virtual void FixedUpdate()
	{
		// While FROZEN, motion, throws and the animation lock timer are all paused.
		if(FROZEN)
		{
			return;
		}

		UpdateAnimationLogic();

		if(b_isMoving)
		{
			transform.position += m_movementDirection.normalized * m_movingSpeed * Time.fixedDeltaTime;
		}

		if(b_isBeingThrown)
		{
			UpdateThrow();
		}

		if(b_isSwirling)
		{
			transform.position = Vector3.MoveTowards(transform.position, m_swirlTarget, Time.fixedDeltaTime);
			transform.Rotate(Vector3.up * 360.0f * Time.fixedDeltaTime);
		}
	}

	/// <summary>
	/// Advances the animation lock and releases it once m_lockedAnimationDuration has passed. Runs once per step,
	/// however often it is called.
	/// </summary>
	public void UpdateAnimationLogic()
	{
		if(m_lastAnimationLogicTime == Time.time)
		{
			return;
		}
		m_lastAnimationLogicTime = Time.time;

		if(!InputLockedbyAnimation)
		{
			return;
		}
		animationStopWatch.Update();
		if(animationStopWatch.RetrieveTimeElapsed() >= m_lockedAnimationDuration)
		{
			InputLockedbyAnimation = false;
			if(m_animationLockHolder != null)
			{
				GameManager.instance.level.unlockGestures(m_animationLockHolder);
				m_animationLockHolder = null;
			}
		}
	}
	#endregion

	#region Movement Related
	/// <summary>
	/// how far away this item is from target position in world
	/// </summary>
	public float DistanceTo(Vector3 targetpos)
	{
		return Vector3.Distance(transform.position, targetpos);
	}

	/// <summary>
	/// how far away this item is from another object in world
	/// </summary>
	public float DistanceTo(GameObject item)
	{
		return Vector3.Distance(transform.position, item.transform.position);
	}

	/// <summary>
	/// set object to center of current grid cell on map, keeping its height
	/// </summary>
	public void snapToGrid()
	{
		Vector3 currentposition = transform.position;
		transform.position = new Vector3(Mathf.RoundToInt(currentposition.x), currentposition.y, Mathf.RoundToInt(currentposition.z));
		if(rigidbody != null)
		{
			rigidbody.position = transform.position;
		}
	}

	/// <summary>
	/// A movable item starts sliding along the direction.
	/// </summary>
	private void GetPushed(Vector3 direction)
	{
		if(!b_isMovable)
		{
			return;
		}
		m_movementDirection = direction;
		b_isMoving = true;
	}

	/// <summary>
	/// A sliding item stops on anything but characters, floor and carpet.
	/// </summary>
	public virtual void OnTriggerEnter(Collider collision)
	{
		if(!b_isMoving)
		{
			return;
		}
		switch(collision.tag)
		{
		case "character":
		case "floor":
		case "carpet":
			break;
		default:
			b_isMoving = false;
			snapToGrid();
			SetAnchorPosition();
			BuildGraph.instance.DynamicScan();
			GameEventManager.TriggerSlidingItemHasStopped(this);
			break;
		}
	}

	/// <summary>
	/// Solid hits are handled like triggers.
	/// </summary>
	public virtual void OnCollisionEnter(Collision collision)
	{
		OnTriggerEnter(collision.collider);
	}

	/// <summary>
	/// Throws the item over one second along an arc 4 units above the midpoint; ItemThrownEnded is raised when it lands.
	/// </summary>
	public virtual void GetThrown(Vector3 destination)
	{
		m_throwOriginPoint = transform.position;
		m_throwDestinationPoint = destination;
		m_arcPoint = Vector3.Lerp(m_throwOriginPoint, destination, 0.5f) + new Vector3(0, 4, 0);
		m_throwStopWatch.Start();
		b_isBeingThrown = true;
	}

	/// <summary>
	/// One step of the throw: a quadratic Bezier from origin through the arc point to the destination.
	/// </summary>
	protected virtual void UpdateThrow()
	{
		m_throwStopWatch.Update();
		float t = m_throwStopWatch.RetrieveTimeElapsed() / 1.0f;
		if(t >= 1.0f)
		{
			transform.position = m_throwDestinationPoint;
			b_isBeingThrown = false;
			m_throwStopWatch.Stop();
			GameEventManager.TriggerItemThrownEnded(this);
		}
		else
		{
			transform.position = Mathf.Pow(1 - t, 2) * m_throwOriginPoint + (2 * t * (1 - t)) * m_arcPoint + Mathf.Pow(t, 2) * m_throwDestinationPoint;
		}
	}

	/// <summary>
	/// During the final scare the item rises by height at 1 unit a second, spinning.
	/// </summary>
	public virtual void StartFinalScareSwirl(float height)
	{
		m_swirlTarget = transform.position + Vector3.up * height;
		b_isSwirling = true;
	}

	public virtual void Hide(Transform character)
	{
	}

	public virtual void Leave()
	{
	}
	#endregion

	#region Item Events
	/// <summary>
	/// Once the ghost reaches this item's level it shows it can be used.
	/// </summary>
	public virtual void HandleGhostLeveled()
	{
		if(GameManager.instance.level.ghostLevel < Level)
		{
			return;
		}
		if(clickable)
		{
			ShowClickableEffect(true);
		}
		DoLevelUpGhostParticles();
		DoIdleShake();
	}

	/// <summary>
	/// A movable item within 0.5 of the bumper's hit zone slides along the bumper's forward.
	/// </summary>
	public virtual void HandleBumper(ItemBehaviour item)
	{
		if(DistanceTo(item.GetComponent<BumperBehaviour>().hitzone) <= 0.5f)
		{
			GetPushed(item.transform.forward);
		}
	}

	public virtual void HandleExplosion(ItemBehaviour item)
	{
	}

	/// <summary>
	/// A punch makes a movable item slide along the glove's forward.
	/// </summary>
	public virtual void HandleGlove(ItemBehaviour item)
	{
		GetPushed(item.transform.forward);
	}

	/// <summary>
	/// An opening window makes a movable item slide along the window's forward.
	/// </summary>
	public virtual void GetPushedByCurtainedWindow(ItemBehaviour item, RaycastHit hit)
	{
		GetPushed(item.transform.forward);
	}

	public virtual void HandleCurtainedWindowClosed(ItemBehaviour item, RaycastHit hit)
	{
	}

	/// <summary>
	/// Makes the explosion effect at the item. Raising ExplosionEvent is left to the caller.
	/// </summary>
	public virtual void Explode(string particleEffect = "Prefabs/Particles/ExplosionFX")
	{
		Instantiate(Resources.Load(particleEffect), transform.position, Quaternion.identity);
	}

	/// <summary>
	/// Shows or hides the child "FireFX", made on first use.
	/// </summary>
	public virtual void SetOnFire(bool isOn)
	{
		GameObject fireFX = GameManager.instance.GetChild("FireFX", transform);
		if(fireFX == null)
		{
			fireFX = Instantiate(Resources.Load("Prefabs/Particles/FireFX"), transform.position, Quaternion.identity) as GameObject;
			fireFX.name = "FireFX";
			fireFX.transform.parent = transform;
		}
		fireFX.SetActive(isOn);
	}
	#endregion

	#region Effects
	/// <summary>
	/// Sets the shader's _EffectAmount on all the item's materials: 1 when true (the callers pass true once the ghost can use the item), 0 when false.
	/// </summary>
	public virtual void ShowClickableEffect(bool isBW)
	{
		foreach(Transform child in GetComponentsInChildren<Transform>())
		{
			if(child.renderer != null)
			{
				foreach(Material material in child.renderer.materials)
				{
					material.SetFloat("_EffectAmount", isBW ? 1.0f : 0.0f);
				}
			}
		}
	}

	/// <summary>
	/// A short jiggle ("idle" clip) that hints the item can be used; it does not lock gestures.
	/// </summary>
	public virtual void DoIdleShake()
	{
		PlayAnimation("idle", -1.0f, false);
	}

	/// <summary>
	/// Ghost particles where the item was tapped.
	/// </summary>
	public void DoTapGhostParticles()
	{
		SpawnParticles("Prefabs/Particles/GhostParticles/ItemTapFX");
	}

	/// <summary>
	/// Ghost particles when the item becomes usable.
	/// </summary>
	public void DoLevelUpGhostParticles()
	{
		SpawnParticles("Prefabs/Particles/GhostParticles/sacredGround");
	}

	private void SpawnParticles(string path)
	{
		GameObject fx = Instantiate(Resources.Load(path), transform.position, Quaternion.identity) as GameObject;
		Destroy(fx, 2.0f);
	}

	/// <summary>
	/// Mouse came over the item: the ghost particles and, for an item the ghost can use, the HUD pointer effect.
	/// </summary>
	public virtual void DoMouseOverEffect()
	{
		ToggleMouseOverParticles(true);
		if(clickable && Level <= GameManager.instance.level.ghostLevel)
		{
			GameManager.instance.GetComponent<HUDBehaviour>().TogglePointerMouseOver(true);
		}
	}

	/// <summary>
	/// Mouse left the item.
	/// </summary>
	public virtual void RemoveMouseOverEffect()
	{
		ToggleMouseOverParticles(false);
		GameManager.instance.GetComponent<HUDBehaviour>().TogglePointerMouseOver(false);
	}

	private void ToggleMouseOverParticles(bool toggle)
	{
		Transform fx = transform.Find("GhostItemFX");
		if(fx != null && fx.Find("ItemMouseOverFX") != null)
		{
			fx.Find("ItemMouseOverFX").gameObject.SetActive(toggle);
		}
	}
	#endregion

	#region Animations
	/// <summary>
	/// Whether the model child has an Animation with the clip.
	/// </summary>
	public bool IsAbleToPlayAnimation(string animationname)
	{
		Animation anim = modelAnimation;
		return anim != null && anim[animationname] != null;
	}

	/// <summary>
	/// Length of the clip in seconds, 0 when the item cannot play it.
	/// </summary>
	public float getAnimationTime(string animationname)
	{
		return IsAbleToPlayAnimation(animationname) ? modelAnimation[animationname].length : 0.0f;
	}

	/// <summary>
	/// Plays the clip on the model. A positive duration stretches it to last that long, a negative speed plays it
	/// from the end; lockgestures locks taps until it has played.
	/// </summary>
	public virtual void PlayAnimation(string animationname, float duration = -1.0f, bool lockgestures = true, float speed = 1.0f)
	{
		StartAnimation(animationname, duration, lockgestures, speed, false);
	}

	/// <summary>
	/// Like PlayAnimation, but the clip plays alongside the others.
	/// </summary>
	public virtual void BlendAnimation(string animationname, float duration, bool lockgestures)
	{
		StartAnimation(animationname, duration, lockgestures, 1.0f, true);
	}

	private void StartAnimation(string animationname, float duration, bool lockgestures, float speed, bool blend)
	{
		if(!IsAbleToPlayAnimation(animationname))
		{
			return;
		}
		Animation anim = modelAnimation;
		AnimationState state = anim[animationname];
		anim.wrapMode = WrapMode.Default;
		if(speed < 0)
		{
			state.time = state.length;
		}
		state.speed = duration > 0 ? state.length / duration : speed;
		if(blend)
		{
			anim.Blend(animationname);
		}
		else
		{
			anim.Play(animationname);
		}
		if(lockgestures)
		{
			LockGesturesForAnimation(anim.gameObject, duration > 0 ? duration : state.length);
		}
	}

	/// <summary>
	/// Plays the clip once the ones playing now have ended; lockgestures keeps taps locked until then.
	/// </summary>
	public virtual void QueueAnimation(string animationname, float duration = -1.0f, bool lockgestures = true)
	{
		if(!IsAbleToPlayAnimation(animationname))
		{
			return;
		}
		Animation anim = modelAnimation;
		AnimationState state = anim[animationname];
		float cliptime = duration > 0 ? duration : state.length;
		state.speed = state.length / cliptime;
		anim.PlayQueued(animationname);
		if(lockgestures)
		{
			float waiting = InputLockedbyAnimation ? m_lockedAnimationDuration - animationStopWatch.RetrieveTimeElapsed() : 0.0f;
			LockGesturesForAnimation(anim.gameObject, waiting + cliptime);
		}
	}

	/// <summary>
	/// Plays the clip over and over; it does not lock gestures.
	/// </summary>
	public void PlayAnimationLoop(string animationname)
	{
		if(!IsAbleToPlayAnimation(animationname))
		{
			return;
		}
		Animation anim = modelAnimation;
		anim.wrapMode = WrapMode.Loop;
		anim[animationname].speed = 1.0f;
		anim.Play(animationname);
	}

	public virtual void RewindAnimation(string animationname)
	{
		if(IsAbleToPlayAnimation(animationname))
		{
			modelAnimation.Rewind(animationname);
		}
	}

	/// <summary>
	/// Rewinds and stops one clip, then plays the other.
	/// </summary>
	public virtual void ReplaceAndPlayAnimation(string rewind, string play)
	{
		RewindAnimation(rewind);
		stopAnimation(rewind);
		PlayAnimation(play);
	}

	/// <summary>
	/// Stops every clip of the model; a gesture lock still runs out on its own.
	/// </summary>
	public virtual void stopAnimation()
	{
		Animation anim = modelAnimation;
		if(anim != null)
		{
			anim.Stop();
		}
	}

	public virtual void stopAnimation(string oldanimation)
	{
		if(IsAbleToPlayAnimation(oldanimation))
		{
			modelAnimation.Stop(oldanimation);
		}
	}

	/// <summary>
	/// Locks taps on this item and the level's gestures for the duration. The holder is the animated model child,
	/// so a lock the item itself holds is left alone.
	/// </summary>
	private void LockGesturesForAnimation(GameObject holder, float duration)
	{
		m_lockedAnimationDuration = duration;
		animationStopWatch.Start();
		InputLockedbyAnimation = true;
		m_animationLockHolder = holder;
		GameManager.instance.level.lockGestures(holder);
	}
	#endregion
}
