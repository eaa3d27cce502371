/*
 * Runs a tentacle enemy as a state machine advanced in FixedUpdate. While waiting it spawns a
 * summon circle that travels toward the next slam position, and the circle calls back to start a
 * burrow-and-rise there. After slamming, the tentacle checks the mouse trap and the girl's
 * distance, then burrows back to an anchor created at its starting pose. A stopwatch times the
 * waiting, slamming and trapped phases, while the b_Risen flag, set by a delayed Rise call, ends
 * the two burrowing phases. Bottle hits and explosions send it dormant, which also kills the
 * circle; Wake restarts the cycle.
 */
using UnityEngine;
using System.Collections.Generic;

public class TentacleSlammingBehaviour : ItemBehaviour
{
  /// <summary>
  /// Normal cycle is waiting, burrowingToSlam, slamming, returningFromSlam, then waiting again;
  /// trapped replaces returningFromSlam when the trap catches it, and dormant is left only through
  /// Wake.
  /// </summary>
  public enum SlammingTentacleState
  {
    dormant,
    waiting,
    burrowingToSlam,
    slamming,
    returningFromSlam,
    trapped
  };
  
  public List<GameObject> slamPositions;
  
  /// <summary>
  /// Set by Rise after the delayed Invoke and consumed by FixedUpdate, so the burrowing states end
  /// only once the tentacle has actually moved.
  /// </summary>
  private bool b_Risen = false;
  private MouseTrapBehaviour mousetrap;
  /// <summary>
  /// Index into slamPositions for the next slam; GoToSlam advances it and wraps it by the list
  /// count.
  /// </summary>
  private int slamIndex = 0;
  /// <summary>
  /// Slot 3 is the scare slam, which GoToSlam skips maxScareSlamSkips times before allowing it, and
  /// the allowance grows by one each time up to 6.
  /// </summary>
  private readonly int scareSlamIndex = 3;
  private int scareSlamSkips = 0;
  private int maxScareSlamSkips = 1;
  /// <summary>
  /// Created in Start at the tentacle's initial pose; every return and every dormant reset goes
  /// back to it.
  /// </summary>
  private GameObject anchor;
  private GameObject target;
  private ButlerBehaviour butler;
  private GirlBehaviour girl;
  public Animator animator;
  public TentacleSummonCircleBehaviour summonCircle;
  private StopWatch m_stopwatch = new StopWatch();
  
  public SlammingTentacleState state = SlammingTentacleState.dormant;
  
  public float timeBetweenSlams = 3f;
  public float burrowTime = 3f;
  public float slamTime = 0.8f;
  public float trapTime = 3f;
  
  public override void Start()
  {
    base.Start();
    
    // The trap is optional here; CheckTrap repeats this lookup if it was not found yet.
    if(GameObject.FindGameObjectWithTag("mousetrap") != null)
    {
      mousetrap = GameObject.FindGameObjectWithTag("mousetrap").GetComponent<MouseTrapBehaviour>();
    }
    anchor = new GameObject("slamAnchor");
    anchor.transform.position = transform.position;
    anchor.transform.forward = transform.forward;
	
    // Butler and Girl must exist by these exact names, since slams, trap hits and damage call into
    // both without null checks.
    butler = GameObject.Find("Butler").GetComponent<ButlerBehaviour>();
	girl = GameObject.Find ("Girl").GetComponent<GirlBehaviour>();
    
    animator = GetComponent<Animator>();
  }
  
  public override void FixedUpdate()
  {
    // While frozen, neither the base update nor the stopwatch update runs.
    if ( FROZEN )
      return;
      
    base.FixedUpdate();
    
    m_stopwatch.Update();
    
    switch(state)
    {
    case SlammingTentacleState.dormant:
      break;
    case SlammingTentacleState.waiting:
      // Wait spawns a circle only when none exists, so later ticks while the circle travels do
      // nothing beyond resetting the stopwatch.
      if(m_stopwatch.RetrieveTimeElapsed() >= timeBetweenSlams)
      {
        Wait();
        m_stopwatch.Reset();
      }
      break;
    case SlammingTentacleState.burrowingToSlam:
      // The stopwatch is reset here so the slamming phase measures slamTime from the moment the
      // tentacle surfaces.
      if(b_Risen)
      {
        b_Risen = false;
        m_stopwatch.Reset();
        Slam();
      }
      break;
    case SlammingTentacleState.slamming:
      if(m_stopwatch.RetrieveTimeElapsed() >= slamTime)
      {
        m_stopwatch.Reset();
        CheckTrap();
		CheckGirlScare ();
        
        if(summonCircle != null)
          summonCircle.ParentTentacleReadyToSlam();
        
        // GetTrapped may have switched the state inside CheckTrap; the trapped branch then handles
        // the return after trapTime.
        if(state != SlammingTentacleState.trapped)
          GoToAnchor();
      }
      break;
    case SlammingTentacleState.returningFromSlam:
      if(b_Risen)
      {
        b_Risen = false;
        m_stopwatch.Reset();
        
        // Clearing every pending trigger first keeps a queued Rise, Descend or smash trigger from
        // replaying after the switch to Idle.
        animator.ResetTrigger("Rise");
        animator.ResetTrigger("Descend");
        animator.ResetTrigger("Smashing");
        animator.ResetTrigger("Trapped");
        animator.ResetTrigger("SmashingOut");
        animator.SetTrigger("Idle");
        
        state = SlammingTentacleState.waiting;
      }
      break;
    case SlammingTentacleState.trapped:
      if(m_stopwatch.RetrieveTimeElapsed() >= trapTime)
      {
        m_stopwatch.Reset();
        FreeFromTrap();
      }
      break;
    }
  }
  
  /// <summary>
  /// The parameter shadows the state field, hence this.state; Rise is always invoked one second
  /// later, after the Descend animation starts.
  /// </summary>
  private void BurrowAndRise(GameObject target, SlammingTentacleState state)
  {
    this.state = state;
    animator.SetTrigger("Descend");
    this.target = target;
    Invoke("Rise", 1.0f);
  }
  
  /// <summary>
  /// Moves the tentacle while it is under ground, matching the target's position and facing, then
  /// flags completion for FixedUpdate.
  /// </summary>
  private void Rise()
  {
    transform.position = target.transform.position;
    transform.forward = target.transform.forward;
    animator.SetTrigger("Rise");
    b_Risen = true;
  }
  
  private void Slam()
  {
    GameManager.instance.PlayClip(GLOBALS.TENTACLESLAMCLIP);
    state = SlammingTentacleState.slamming;
    animator.SetTrigger("Smashing");
    
    GameEventManager.TriggerTentacleSlamEvent(this);
  }
  
  /// <summary>
  /// With no trap in the scene, it retries the lookup but still plays the smash-out. With a trap,
  /// it is caught only if the trap is active and within 1.25 units; otherwise the trap is snapped
  /// shut.
  /// </summary>
  public void CheckTrap()
  {
    if(mousetrap == null)
    {
      if(GameObject.FindGameObjectWithTag("mousetrap") != null)
        mousetrap = GameObject.FindGameObjectWithTag("mousetrap").GetComponent<MouseTrapBehaviour>();
      animator.SetTrigger("SmashingOut");
      return;
    }
      
    if(mousetrap.state == MouseTrapBehaviour.MouseTrapState.active && Vector3.Distance(transform.position, mousetrap.transform.position) <= 1.25f)
    {
      GetTrapped();
    }
    else
    {
      animator.SetTrigger("SmashingOut");
      mousetrap.SnapShut();
    }
  }


  public void CheckGirlScare()
  {
	// Within 2.5 units, the girl leaves her idle loop, shows an evil skull and is surprised; a
	// queued custom action puts her back into the idle loop afterward.
	if (Vector3.Distance (transform.position, girl.transform.position) <= 2.5f) 
	{
		girl.inIdleLoop = false;

		girl.SpawnFloatingSkull(HUDBehaviour.HUDSkullType.evil);
		girl._machine.changeState<SurprisedState>();

		girl._machine.AddToQueue<CustomActionState>(new object[] {new System.Action(() => girl.inIdleLoop = true)});
	}
  }
  
  /// <summary>
  /// Being trapped also hurts the butler and springs the trap, and it makes the trap unclickable
  /// until FreeFromTrap releases it.
  /// </summary>
  public void GetTrapped()
  {
    if(mousetrap == null)
      return;
    GameManager.instance.PlayClip(GLOBALS.TENTACLEHITCLIP);
    state = SlammingTentacleState.trapped;
    animator.SetTrigger("Trapped");
    butler.GetHurt();
    mousetrap.PlayAnimation("spring");
    mousetrap.clickable = false;
  }
  
  public void FreeFromTrap()
  {
    if(mousetrap == null)
      return;
    GoToAnchor();
    mousetrap.ReleaseVictim();
  }
  
  /// <summary>
  /// Example with 5 positions and maxScareSlamSkips 1: slams go 0,1,2, then index 3 is skipped to 4
  /// and wraps to 0. On the next pass the skip count is used up, so it resets, the allowance
  /// becomes 2, and slot 3 is slammed.
  /// </summary>
  public void GoToSlam()
  {
    BurrowAndRise(slamPositions[slamIndex], SlammingTentacleState.burrowingToSlam);
    ++slamIndex;
    
    if(slamIndex == (scareSlamIndex))
    {
      if(scareSlamSkips < maxScareSlamSkips)
      {
        ++slamIndex;
        ++scareSlamSkips;
      }
      else
      {
        scareSlamSkips = 0;
        maxScareSlamSkips = Mathf.Min(maxScareSlamSkips + 1, 6);
      }
    }
    
    // The wrap comes after the scare check, so index 3 is compared before any modulo.
    slamIndex = slamIndex % slamPositions.Count;
  }
  
  public void GoToAnchor()
  {
    BurrowAndRise(anchor, SlammingTentacleState.returningFromSlam);
  }
  
  public override void DoIdleShake()
  {
    GameManager.instance.PlayClip(GLOBALS.TENTACLEIDLECLIP);
  }
  
  public void GetHitByBottle()
  {
    TakeDamage();
  }
  
  /// <summary>
  /// Taking damage also hurts the butler before the tentacle goes dormant.
  /// </summary>
  private void TakeDamage()
  {
    GameManager.instance.PlayClip(GLOBALS.TENTACLEHITCLIP);
    animator.SetTrigger("Hit");
    butler.GetHurt();
    GoDormant();
  }
  
  // ------------------------------------------------------------------------
  //  EVENTS
  // ------------------------------------------------------------------------
  public void SummoningCircleReadyForSlam()
  {
    GoToSlam();
  }
  
  /// <summary>
  /// Going dormant twice is a no-op. CancelInvoke stops a pending Rise from teleporting the
  /// tentacle, and the circle is told to shrink. The tentacle snaps straight back to the anchor
  /// without burrowing.
  /// </summary>
  public void GoDormant()
  {
    if (state == SlammingTentacleState.dormant)
      return;
    
    state = SlammingTentacleState.dormant;
    m_stopwatch.Stop();
    m_stopwatch.Reset();
    CancelInvoke("Rise");
    if(summonCircle != null)
      summonCircle.Die();
    
    animator.ResetTrigger("Rise");
    animator.ResetTrigger("Descend");
    animator.ResetTrigger("Smashing");
    animator.ResetTrigger("Trapped");
    animator.ResetTrigger("SmashingOut");
    animator.SetTrigger("Idle");
    animator.SetBool("Dormant", true);
    
    transform.position = anchor.transform.position;
  }
  
  /// <summary>
  /// Only a dormant tentacle can wake; the stopwatch starts so the first circle appears after
  /// timeBetweenSlams.
  /// </summary>
  public void Wake()
  {
    if (state != SlammingTentacleState.dormant)
      return;

    state = SlammingTentacleState.waiting;
    m_stopwatch.Start();
    animator.SetBool("Dormant", false);
  }
  
  // ------------------------------------------------------------------------
  //  ITEM ANIM SKIP EFFECTS
  // ------------------------------------------------------------------------
  public override void StartFinalScareSwirl(float height) {}
  public override void HandleBumper(ItemBehaviour item) {}
  public override void HandleGlove(ItemBehaviour item) {}
  public override void HandleCurtainedWindowClosed(ItemBehaviour item, RaycastHit hit) {}
  public override void HandleGhostLeveled() {}
  public override void GetPushedByCurtainedWindow(ItemBehaviour item, RaycastHit hit) {}
  /// <summary>
  /// An explosion counts as a hit: it plays the hurt sequence and sends the tentacle dormant.
  /// </summary>
  public override void Explode(string particleEffect = "Prefabs/Particles/ExplosionFX") { TakeDamage(); }
  
  /// <summary>
  /// The circle's target is one unit in front of the current slam position, at floor height 0.01,
  /// so the marker lies just above the ground.
  /// </summary>
  private void Wait()
  {
    // spawn the attack location indicator
    if(summonCircle == null)
    {
      GameObject circleObj = Instantiate(Resources.Load("Prefabs/Items/TentacleSummonCircle")) as GameObject;
      summonCircle = circleObj.GetComponent<TentacleSummonCircleBehaviour>();
      
      Vector3 target = slamPositions[slamIndex].transform.position + slamPositions[slamIndex].transform.forward;
      summonCircle.Init(this, new Vector3(target.x, 0.01f, target.z));
    }
  }
}
