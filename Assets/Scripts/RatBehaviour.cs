/*
 * Drives a rat sent from one hole to another. SetDestination turns the rat toward the target hole
 * and starts the exit phase. FixedUpdate then moves through exiting (0.3 on the stopwatch),
 * running forward every physics step, and entering the hole until RATHOLEENTRYDURATION, when the
 * rat fills the destination hole and the level removes it. Touching an active mouse trap traps the
 * rat and makes it tappable. A rat holding a firecracker explodes when tapped. KillRat reassigns
 * the rat to a hole, frees its trap and destroys the object.
 */
using UnityEngine;
using System.Linq.Expressions;

public class RatBehaviour : ItemBehaviour
{
	public enum RatState
	{
        idle,
        exitinghole,
		running,
		enteringHole,
		trapped,
		withFirecracker}

    public enum RatType { normal, world5 };
	
	public RatState state;

    public RatType type;
	
    public RatHoleBehaviour m_originHole;
	public RatHoleBehaviour m_destinationhole;
	
	private MouseTrapBehaviour m_mouseTrap;
	
	/// <summary>
	/// One timer shared by the exiting and entering-hole phases. Each phase restarts it with Start.
	/// </summary>
	private StopWatch m_stopwatch = new StopWatch();
	
	 public override void Start()
	{
		// Level is assigned before base.Start runs, so the base setup already sees 1.
		Level = 1;
		
		base.Start();

        if (type == RatType.normal)
            GameManager.instance.PlayClip(GLOBALS.RATRUNCLIP);

    }

    /// <summary>
    /// Write-only property that spawning code uses to record the hole the rat left.
    /// </summary>
    public RatHoleBehaviour originHole {
        set 
        { 
            m_originHole = value;
        }
    }

    public override void OnTap()
	{
		if (state == RatState.trapped)
		{
			DoTapGhostParticles();
			GameEventManager.TriggerTrappedRatTapped(this);
		}
		else if (state == RatState.withFirecracker)
		{
			DoTapGhostParticles();
			Explode("Prefabs/Particles/ExplosionFX");
		}
	}
	
	public override void ShowClickableEffect (bool isBw)
	{
	}
	
	public override void OnTriggerEnter(Collider collider)
	{
		switch(collider.gameObject.tag)
		{
		case "character":
			// Only the character named Maid reacts. A trapped rat crumbles its origin hole and
			// dies. In any other state the rat crumbles the origin hole and keeps going.
			if (collider.gameObject.name == "Maid")
			{
				collider.gameObject.GetComponent<MaidBehaviour>().GetScaredByRat(gameObject);
                if (state != RatState.trapped && m_originHole != null)
                    m_originHole.Crumble();
                if (state == RatState.trapped && m_originHole != null) {
                    m_originHole.Crumble();
                    KillRat();
                }

            }
			break;
		case "mousetrap":
			// The trap counts only when its Level is within the current ghost level and the trap
			// is active.
			if (collider.gameObject.GetComponent<MouseTrapBehaviour>().Level <= GameManager.instance.level.ghostLevel
			    && collider.gameObject.GetComponent<MouseTrapBehaviour>().state == MouseTrapBehaviour.MouseTrapState.active)
			{
				GameEventManager.TriggerMousetrapKilledRatEvent(this);
                GetTrapped(collider.gameObject);
			}
			break;
		case "rathole":
			// Other rat holes passed on the way are ignored. Only the destination hole's instance
			// ID starts the entry phase.
			if (collider.gameObject.GetInstanceID() == m_destinationhole.gameObject.GetInstanceID())
			{
				m_stopwatch.Start();
				state = RatState.enteringHole;
				PlayAnimation("enterhole", GLOBALS.RATHOLEENTRYDURATION, true, 1);
			}
			break;
		}
	}
	
	public void SetDestination(RatHoleBehaviour destinationhole)
	{
		if (state == RatState.trapped)
			return;
		
		// The target's height is forced to 0, so a rat on the floor plane turns only around the
		// vertical axis.
		Vector3 desPosSameY = new Vector3(destinationhole.transform.position.x, 0, destinationhole.transform.position.z);

		m_destinationhole = destinationhole;
		transform.LookAt(desPosSameY);
        state = RatState.exitinghole;
        QueueAnimation("exithole", 0.3f, true);
		m_stopwatch.Start();
    }


    
    /// <summary>
    /// The rat runs along its current forward direction rather than toward the hole. It depends on
    /// the LookAt in SetDestination and on the trigger at the destination hole to end the run.
    /// </summary>
    private void RunToDestination()
	{
        if (m_destinationhole == null)
        {
            return;
        }

        int distAheadOfMe = 2;

        // move across terrain towards destination
        Vector3 direction = transform.forward; //Direction of my transform.
        // The point 2 units ahead, with y set to 0, is the target. MoveTowards caps each step at
        // RATSPEED * deltaTime, so the rat advances steadily and cannot overshoot it. MovePosition
        // moves the rat through its rigidbody.
        Vector3 pointAheadOfMe = transform.position + (direction.normalized * distAheadOfMe); //point ahead of my position in the direction of my forward facing.
        pointAheadOfMe.y = 0;

		Vector3 newPos = Vector3.MoveTowards(transform.position, pointAheadOfMe, GLOBALS.RATSPEED * Time.deltaTime);
		rigidbody.MovePosition(newPos);
	}

	private void SpawnFloatingSkull(HUDBehaviour.HUDSkullType skulltype = HUDBehaviour.HUDSkullType.normal)
	{
		// The skull is parented with zeroed local rotation and position so it follows the rat.
		GameObject floatskull = Instantiate(Resources.Load("Prefabs/Doodads/FloatingSkull")) as GameObject;
		floatskull.transform.parent = transform;
		floatskull.transform.localEulerAngles = Vector3.zero;
		floatskull.transform.localPosition = Vector3.zero;
        floatskull.GetComponent<FloatingSkullBehaviour>().Init(skulltype, gameObject, false);
    }


    /// <summary>
    /// The rat snaps to the trap's pose and becomes clickable, so OnTap can fire the
    /// trapped-rat-tapped event. Only normal rats get a floating skull. Both the killed and trapped
    /// events fire.
    /// </summary>
    private void GetTrapped(GameObject trap) {
        state = RatState.trapped;
        transform.position = trap.transform.position;
        transform.rotation = trap.transform.rotation;
        clickable = true;

        if (type == RatType.normal)
            SpawnFloatingSkull();

        m_mouseTrap = trap.GetComponent<MouseTrapBehaviour>();
        m_mouseTrap.TrapVictim(gameObject);

        stopAnimation();
        PlayAnimation("gettrapped", -1, true, 1);
        QueueAnimation("trapped", -1, true);
        GameManager.instance.PlayClip(GLOBALS.RATTRAPPEDCLIP);

        GameEventManager.TriggerRatKilled(this);
        GameEventManager.TriggerRatTrapped(this);
    }

	private void EnterDestinationHole()
	{
		// Marks the destination hole as holding the rat before the level removes this object.
		m_destinationhole.FillHole();
		
		//*DESTROY SELF*
		GameManager.instance.level.DestroyItem(this);
	}

	public void SetCracker()
	{
		state = RatState.withFirecracker;
		PlayAnimation("getcracker",-1,true,1);
	}
	
	/// <summary>
	/// Fires the explosion and firecracker-kill events, then KillRat destroys the rat.
	/// </summary>
	public override void Explode (string particleEffect)
	{
		base.Explode (GLOBALS.FIRECRACKERPARTICLE);
		
		GameEventManager.TriggerExplosion(this);
		GameEventManager.TriggerRatKilledByFirecracker(this);
		
		KillRat();
	}

    public void KillRat()
    {
        // If no destination was ever set, the first object tagged rathole stands in, so that
        // AssignRatToNewHole can still run.
        if (m_destinationhole == null)
            m_destinationhole = GameObject.FindWithTag("rathole").GetComponent<RatHoleBehaviour>();

        //reassign the rat to a new hole
        if (m_destinationhole != null)
            m_destinationhole.AssignRatToNewHole();

        // m_mouseTrap is only assigned in GetTrapped, so a rat that got its firecracker without
        // being trapped has no trap to release.
        if ((state == RatState.trapped || state == RatState.withFirecracker) && m_mouseTrap != null)
            m_mouseTrap.ReleaseVictim();

        // Events and the crumble clip fire before Destroy, while the object is still valid.
        GameEventManager.TriggerItemDestroyed(this);
        GameManager.instance.PlayClip(GLOBALS.RATCRUMBLECLIP);

        Destroy(gameObject);

    }

	/// <summary>
	/// Crumbles whichever of the two holes is known. A null origin or destination is skipped.
	/// </summary>
	public void CrumbleBothRatHoles()
	{
        if (m_originHole != null)
            m_originHole.Crumble();

        if (m_destinationhole != null)
            m_destinationhole.Crumble();
	}


        public override void FixedUpdate()
	{
		// While FROZEN, no state advances and the animation logic is not updated.
		if (FROZEN)
			return;
		
		switch(state)
		{
        case RatState.exitinghole:
            m_stopwatch.Update();
            // 0.3 matches the duration of the exithole animation queued in SetDestination. After
            // that the running loop starts.
            if (m_stopwatch.RetrieveTimeElapsed() >= 0.3f)
            {
                stopAnimation();
                PlayAnimationLoop("running");
                state = RatState.running;
            }
            break;
		case RatState.running:
			RunToDestination();
			break;
		case RatState.enteringHole:
			m_stopwatch.Update();
			
			if (m_stopwatch.RetrieveTimeElapsed() >= GLOBALS.RATHOLEENTRYDURATION)
				EnterDestinationHole();
			break;
   
		}

        UpdateAnimationLogic();
	}


    
}
