/*
 * Drives a bottle that hangs still until a tap or a character's charge crash makes it fall at a
 * random downward speed. While it falls, OnTriggerEnter dispatches on the tag of whatever it
 * enters. Depending on the tag, the bottle poisons barrels, bowls and tables, messes a dress, hits
 * characters, the cat or the gramophone, caramelizes apples, makes wine, or breaks. After a hit it
 * is either destroyed or later returned to its starting pose. FixedUpdate times the breaking,
 * filth-cleaning and carpet-rolling states on a shared stopwatch before calling
 * RespawnFallingBottle. A tap locks gestures to the bottle; RespawnFallingBottle, the carpet case
 * and OnDestroy unlock them.
 */
using UnityEngine;
using System;

public class FallingBottleBehaviour : ItemBehaviour
{
    /// <summary>
    /// Only falling reacts to triggers. Breaking, hasdestroyedFilth and rollingoncarpet are timed
    /// by FixedUpdate and end back at idle.
    /// </summary>
    public enum FallingBottleState
    {
        idle,
        falling,
        rollingoncarpet,
        hasdestroyedFilth,
        breaking
    }

    //Mouseover halo
    private GameObject m_mouseoverhalo;

    public FallingBottleState state = FallingBottleState.idle;

    /// <summary>
    /// Set by the apple-barrel hit before Destroy, so OnDestroy spawns the red broken prefab
    /// instead of the usual one.
    /// </summary>
    bool b_CaramelBottle = false;

    StopWatch m_watch = new StopWatch();
    /// <summary>
    /// The pose is captured once in Start after the model is turned, and RespawnFallingBottle
    /// restores it.
    /// </summary>
    Vector3 m_startingPosition;
    Vector3 m_startingRotation;

    public override void Start ()
    {
        base.Start ();

        // The model is turned to look at the camera, then only its yaw is kept, e.g. angles
        // (20,135,5) become (0,135,0).
        transform.Find(m_itemID).LookAt(Camera.main.transform.position);
        transform.Find(m_itemID).transform.eulerAngles = new Vector3 (0, transform.Find (m_itemID).transform.eulerAngles.y, 0);
        m_startingPosition = transform.position;
        m_startingRotation = transform.eulerAngles;

		m_mouseoverhalo = transform.Find("halo").gameObject;
        Transform mouseoverhaloPlane = m_mouseoverhalo.transform.Find("Plane");
        if (mouseoverhaloPlane != null) {
            // The plane is detached while its world height is set to 0.1, then reattached, so it
            // lies near the floor whatever height the bottle hangs at.
            mouseoverhaloPlane.parent = null;
            mouseoverhaloPlane.position = new Vector3(mouseoverhaloPlane.position.x, 0.1f, mouseoverhaloPlane.position.z);
            mouseoverhaloPlane.parent = m_mouseoverhalo.transform;
        }

        m_mouseoverhalo.SetActive(false);
        
    }

    public override void OnEnable()
    {
        base.OnEnable();
        GameEventManager.CharChargeCrashEvent += HandleCharChargeCrash;
    }

    public override void OnDisable()
    {
        base.OnDisable();
        GameEventManager.CharChargeCrashEvent -= HandleCharChargeCrash; 
    }

	public override void DoMouseOverEffect()
    {
        base.DoMouseOverEffect();

        // The halo only shows for a clickable bottle, a strong enough ghost and an unpaused level.
        if(!b_clickable || Level > GameManager.instance.level.ghostLevel || GameManager.instance.level.isPaused())
            return;

        m_mouseoverhalo.SetActive(true);
    }

    public override void RemoveMouseOverEffect()
    {
        base.RemoveMouseOverEffect();

        // Hiding checks only the level, so a halo shown before the bottle became unclickable still
        // gets hidden.
        if(Level > GameManager.instance.level.ghostLevel)
            return;

        m_mouseoverhalo.SetActive(false);
    }

    public override void AddGhostParticleEffect()
    {
        base.AddGhostParticleEffect();
        //this thing needs to rotate backwards for the particles to look right
        transform.Find("GhostItemFX").Find("ItemMouseOverFX").localEulerAngles = new Vector3(90,0,0);
    }
    private void HandleCharChargeCrash(CharacterBehaviour character)
    {
        // FallDown ignores the crash unless the bottle is idle, so a crash during a fall or a
        // respawn wait does nothing.
        FallDown(); 
    }

    public override void OnTap()
    {
        if (GameManager.instance.level.ghostLevel < Level)
            return;

		if (state == FallingBottleState.idle) 
        {
            DoTapGhostParticles();

			// Gestures are locked to this bottle for the fall; RespawnFallingBottle and OnDestroy
			// release them.
			GameManager.instance.level.lockGestures (gameObject);
            FallDown();
		}
    }
    
    void FallDown()
    {
        if(state == FallingBottleState.idle)
        {
            GameManager.instance.PlayClip(GLOBALS.BOTTLEFALLCLIP);

            state = FallingBottleState.falling;
            rigidbody.isKinematic = false;
            // Random.Range returns a value between the bounds, so the bottle starts falling at a
            // speed between 6 and 12.
            rigidbody.velocity = new Vector3(0,UnityEngine.Random.Range(-6.0f, -12.0f), 0);
        }
    }

    public override void OnTriggerEnter(Collider collision)
    {
        // Triggers only matter while falling, which keeps a resting or breaking bottle from
        // reacting twice.
        if(state != FallingBottleState.falling)
            return;

        switch(collision.gameObject.tag)
        {
            case "character":
                collision.gameObject.GetComponent<CharacterBehaviour>().GetHitByBottle(transform.position);
            
                GameManager.instance.PlayClip(GLOBALS.BOTTLECRASHCLIP);

                // Only a twin with attachedToTwin set sends the bottle back to its start; any
                // other character destroys it.
                if(collision.gameObject.name.ToLower().Contains("twin") && 
                    collision.gameObject.GetComponent<TwinBehaviour>().attachedToTwin)
                {
                    GameManager.instance.level.unlockGestures (gameObject);
                    RespawnFallingBottle();
                }
                else
                    Destroy(gameObject);
                break;
            
            case "candybarrel":
                CandyBarrelBehaviour candybarrel = collision.gameObject.GetComponent<CandyBarrelBehaviour>();

                // A barrel that is already poisoned just breaks the bottle, which then respawns
                // after the timer.
                if(candybarrel.isPoisoned)
                {
                    CrashAndRespawn();
                }
                else
                {
                    candybarrel.Poison();

                    GameManager.instance.PlayClip(GLOBALS.BOTTLECRASHCLIP);

                    Destroy (gameObject);
                }
                break;
            
            case "punchbowl":
                // An unpoisoned bowl raises the poisoned-drink-table event before Poison is
                // called, then the bottle is destroyed; a poisoned bowl returns the bottle at
                // once.
                if(!collision.gameObject.GetComponent<PunchbowlBehaviour>().IsPoisoned())
                {
                    GameEventManager.TriggerBottlePoisonedDrinkTable(this);
                    collision.gameObject.GetComponent<PunchbowlBehaviour>().Poison();
                    
                    GameManager.instance.PlayClip(GLOBALS.BOTTLECRASHCLIP);
                    
                    Destroy(gameObject);
                }
                else
                {
					GameManager.instance.level.unlockGestures (gameObject);
                    RespawnFallingBottle();
                }
                break;
            
            case "drinktable":
                collision.gameObject.GetComponent<DrinkTableBehaviour>().Poison();

                GameManager.instance.PlayClip(GLOBALS.BOTTLECRASHCLIP);

                Destroy(gameObject);
                break;
            
            case "cat":
                collision.GetComponent<CatBehaviour>().GetHitByBottle();

                GameManager.instance.PlayClip(GLOBALS.BOTTLECRASHCLIP);

                // The cat case spawns the shards and respawns at once, without the breaking wait.
                Instantiate(Resources.Load(GLOBALS.FALLINGBOTTLEBROKEN), transform.position, Quaternion.Euler(270,0,0));
                
                GameManager.instance.level.unlockGestures (gameObject);
            
                GameEventManager.TriggerBottleBreak(this);
                RespawnFallingBottle();	
                break;
            
            case "dress":
                collision.gameObject.GetComponent<DressBehaviour>().MessDress();

                GameManager.instance.PlayClip(GLOBALS.BOTTLECRASHCLIP);

                Destroy(gameObject);
                break;
            
            case "gramophone":
                collision.gameObject.GetComponent<GramophoneBehaviour>().GetHitByBottle();

                GameManager.instance.PlayClip(GLOBALS.BOTTLECRASHCLIP);

                GameEventManager.TriggerBottleBreak(this);
                
                Destroy(gameObject);
                break;
            
            case "filth":
                // The filth case hands over to SetBottleCrashedOnFilth, which starts the short
                // cleaning timer.
                SetBottleCrashedOnFilth();
                break;
            
            case "wall":
            case "bumper":
            case "floor":
            case "broom":
            case "movingcart":
                CrashAndRespawn();
                break;
            
            case "flappingobject":
                // Only curtain-type flapping objects break the bottle; any other type leaves it
                // falling through.
                if(collision.gameObject.GetComponent<FlappingObjectBehaviour>().type == FlappingObjectBehaviour.FlappingObjectType.curtain)
                    CrashAndRespawn();
                break;

            case "carpet":
                // On carpet, gestures are freed at once and the bottle rolls as a physics object
                // until FixedUpdate respawns it after 2.0.
                GameManager.instance.level.unlockGestures (gameObject);
                state = FallingBottleState.rollingoncarpet;
                m_watch.Start();
                ActivateRagDoll(true);

                GameManager.instance.PlayClip(GLOBALS.BOTTLECARPETHITCLIP);
                    
                break;
            
            case "rat":
                //little secret: the falling may also kill rats
                GameEventManager.TriggerRatKilled(collision.GetComponent<RatBehaviour>());
                // The rat-killed event is raised in every level, but only level indexes 5 and 2
                // also destroy the bottle; elsewhere it keeps falling.
                if(GameManager.instance.currentLevel[0] == 5 && GameManager.instance.currentLevel[1] == 2)
                {   
                    GameEventManager.TriggerBottleKilledRatEvent(this);

                    GameManager.instance.PlayClip(GLOBALS.BOTTLECRASHCLIP);
                    
                    Destroy(gameObject);
                }
                break;
            
            case "applebarrel":
                // The flag is set before Destroy so OnDestroy can still read it.
                b_CaramelBottle = true;

                collision.GetComponent<AppleBarrelBehaviour>().Caramelize();

                GameManager.instance.PlayClip(GLOBALS.BOTTLECRASHCLIP);

                Destroy(gameObject);
                break;
            
            case "waterbarrel":
                collision.GetComponent<WaterBarrelBehaviour>().MakeWine();
                
                GameManager.instance.PlayClip(GLOBALS.BOTTLECRASHCLIP);

                Destroy(gameObject);
                break;
        }

    }
    
    /// <summary>
    /// Switches the bottle between free physics and its hanging setup. When on, all constraints are
    /// lifted, a random push of 0 to 200 is applied on each axis and gravity is enabled. The
    /// collider becomes solid and clicks are blocked. When off, x and z position and all rotation
    /// are frozen, leaving only vertical motion. Velocity is zeroed, and the collider goes back to
    /// a clickable trigger.
    /// </summary>
    public void ActivateRagDoll(bool toggle)
    {
        if(toggle)
        {
            rigidbody.constraints = RigidbodyConstraints.None;
            float force = 200.0f;
            rigidbody.AddForce(new Vector3(UnityEngine.Random.Range(0.0f, force),UnityEngine.Random.Range(0.0f, force),UnityEngine.Random.Range(0.0f, force)));
        }
        else
        {
            rigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
            rigidbody.velocity = Vector3.zero;
        }
        rigidbody.useGravity = toggle;
        collider.isTrigger = !toggle;
        clickable = !toggle;
    }
    
    private void CrashAndRespawn()
    {
        // Breaking makes FixedUpdate wait GLOBALS.ITEMRESPAWNTIMER before raising bottle-break and
        // respawning.
        state = FallingBottleState.breaking;

        GameManager.instance.PlayClip(GLOBALS.BOTTLECRASHCLIP);

        Instantiate(Resources.Load(GLOBALS.FALLINGBOTTLEBROKEN), 
            transform.position, Quaternion.Euler(270,0,0));

        m_watch.Start();
    }
    
    public void RespawnFallingBottle()
    {
        GameManager.instance.level.unlockGestures (gameObject);
        // The physics setup is restored before the pose, so the stopped bottle is placed back at
        // its starting position and angles.
        ActivateRagDoll(false);
        state = FallingBottleState.idle;
        transform.position = m_startingPosition;
        transform.eulerAngles = m_startingRotation;
    }
    
    public override void OnDestroy()
    {
        // During shutdown, reset or scene loading the side effects are skipped, so no events fire
        // and no shards spawn.
        if (ItemBehaviour.b_isShuttingDown || GameManager.instance.isResetting || GameManager.instance.b_isLoadingAScene)
            return;

		GameManager.instance.level.unlockGestures (gameObject);

        GameEventManager.TriggerItemDestroyed(this);

        // A bottle that cleaned filth already spawned its shards in SetBottleCrashedOnFilth, so
        // none are added here.
        if(state != FallingBottleState.hasdestroyedFilth)
        {
            if(b_CaramelBottle)
            {
                Instantiate(Resources.Load("Prefabs/Items/FallingbottleBrokenRed"), 
                transform.position, Quaternion.Euler(270,0,0));
            }
            else
            {
                Instantiate(Resources.Load(GLOBALS.FALLINGBOTTLEBROKEN), 
                transform.position, Quaternion.Euler(270,0,0));
            }
        }

        Destroy(gameObject);
        // The navigation graph is rescanned after the bottle is removed.
        BuildGraph.instance.DynamicScan();
    }

    public void SetBottleCrashedOnFilth()
    {
        // The guard stops a second filth contact from spawning shards and raising the event again.
        if(state == FallingBottleState.hasdestroyedFilth)
            return;

        state = FallingBottleState.breaking;

        GameManager.instance.PlayClip(GLOBALS.BOTTLECRASHCLIP);

        Instantiate(Resources.Load(GLOBALS.FALLINGBOTTLEBROKEN), 
            transform.position, Quaternion.Euler(270,0,0));

        m_watch.Start();
        // Listeners receive the event while the state is still breaking; it becomes
        // hasdestroyedFilth straight after.
        GameEventManager.TriggerBottleCrashedOnFilth(this);

        state = FallingBottleState.hasdestroyedFilth;
    }

    public override void FixedUpdate()
    {
        base.FixedUpdate();

        switch(state)
        {
            case FallingBottleState.breaking:
                m_watch.Update();
                // Breaking waits the global respawn timer before raising bottle-break and
                // respawning.
                if(m_watch.RetrieveTimeElapsed() >= GLOBALS.ITEMRESPAWNTIMER)
                {
                    GameEventManager.TriggerBottleBreak(this);
                    RespawnFallingBottle();
                }
                break;
            case FallingBottleState.hasdestroyedFilth:
                m_watch.Update();
                // Filth cleaning waits only 0.5 before the cleaned-filth event and respawn.
                if(m_watch.RetrieveTimeElapsed() >= 0.5f)
                {
                    GameEventManager.TriggerBottleCleanedFilth(this);
                    RespawnFallingBottle();
                }
                break;
            case FallingBottleState.rollingoncarpet:
                m_watch.Update();
                if(m_watch.RetrieveTimeElapsed() >= 2.0f)
                {
                    RespawnFallingBottle();
                }
                break;
        }
    }
}
