/*
 * Moves an arrow along its horizontal facing until a trigger hit stops it, turns it, sets it on
 * fire or destroys it. Once stopped, the arrow stays in place for GLOBALS.ARROWLIFETIME, timed by
 * m_stopwatch, and then destroys itself. A burning arrow sets fire to animal heads, tikis, vases,
 * hiding holes and dresses, and Stop destroys it at once instead of leaving it in place. After a
 * reflecting object turns it, b_redirected lets the arrow hit Grandpa and tentacles. A tentacle
 * spine never stays in place: it scares the Girl if it stops near her, then destroys itself.
 */
using UnityEngine;

public class ArrowBehaviour : ItemBehaviour
{
    /// <summary>
    /// Set by reflecting objects and RedirectTo. While it is false, the arrow ignores the character
    /// named Grandpa and all tentacles.
    /// </summary>
    private bool b_redirected;
    private bool b_onFire;
    public bool b_tentacleSpine = false;
    public enum ArrowState
    {
        flying,
        stopped
    }

    public ArrowState state = ArrowState.flying;

    StopWatch m_stopwatch = new StopWatch();

    public override void Start()
    {
        // Only a flying arrow that is not a tentacle spine locks gestures here, and Stop or a hit
        // on a character unlocks them again for this object.
        if (state == ArrowState.flying && !b_tentacleSpine)
        {
            //lock gestures here b/c the level controller doesn't check for this type of item.
            GameManager.instance.level.lockGestures(gameObject, false);
        }
        base.Start();
    }

    private void MoveForward()
    {
        // Rotates about the local x axis by minus the current pitch, which levels the arrow so
        // that its forward vector lies flat.
        transform.Rotate(-transform.eulerAngles.x, 0, 0);
        int speed = 2;
        Vector3 forward = transform.forward;
        // nextPos is two units ahead, at a fixed height of 0.5, and serves only as a target.
        // MoveTowards limits each step to GLOBALS.ARROWSPEED times the tick length, so the arrow
        // never passes that target in one step.
        Vector3 nextPos = transform.position + (forward.normalized * speed);
        nextPos.y = 0.5f;
        Vector3 pos = Vector3.MoveTowards(transform.position, nextPos, GLOBALS.ARROWSPEED * Time.deltaTime);
        // Moving through the rigidbody, rather than setting the transform, lets the physics engine
        // raise trigger events along the path.
        transform.rigidbody.MovePosition(pos);
    }

    public override void FixedUpdate()
    {
        base.FixedUpdate();

        // Updating the stopwatch every tick does no harm while flying. It only starts counting in
        // Stop, so the lifetime is measured from the moment the arrow stops.
        m_stopwatch.Update();
        if (state == ArrowState.stopped)
        {
            if (m_stopwatch.RetrieveTimeElapsed() >= GLOBALS.ARROWLIFETIME)
            {
                Destroy(gameObject);
            }
        }
        else
        {
            MoveForward();
        }
    }

    public override void OnTriggerEnter(Collider collision)
    {
        // Stop also destroys the collider, but this guard drops any trigger events still queued
        // after the stop.
        if (state == ArrowState.stopped)
        {
            return;
        }

        switch (collision.gameObject.tag)
        {
            case "character":
                //tentacle spine attacks scare the girl
                if(b_tentacleSpine && (collision.name == "Girl"))
                {
                    collision.GetComponent<GirlBehaviour>()._machine.changeState<ScaredState>(new object[] { "Alert", HUDBehaviour.HUDSkullType.evil });
                    Destroy(gameObject);
                }
                else if(!b_redirected && collision.name == "Grandpa")
                {
                    // An arrow that has not been turned passes through Grandpa with no effect.
                    break;
                }
                else if (state != ArrowState.stopped)
                {
                    // On a hit, the arrow plays its sound and releases the gesture lock taken in
                    // Start. It then destroys itself without calling Stop.
                    collision.GetComponent<CharacterBehaviour>().GetHitByArrow();
                    GameManager.instance.PlayClip(GLOBALS.ARROWHITCLIP);
                    GameManager.instance.level.unlockGestures(gameObject);
                    Destroy(gameObject);
                }

                break;
            case "tentacle":
                // Only a turned arrow affects a tentacle. The components are tried in order:
                // shooting, then moving, then slamming. If none is found, a scared event is raised
                // instead. In every one of these cases the arrow then stops.
                if(b_redirected)
                {
                    TentacleShootingBehaviour shootTent = collision.GetComponent<TentacleShootingBehaviour>();
                    if(shootTent != null)
                    {
                        shootTent.GetHitByArrow();
                    }
                    else
                    {
                        TentacleMovingBehaviour movTent = collision.GetComponent<TentacleMovingBehaviour>();
                        if(movTent != null)
                        {
                            movTent.GetHitByBottle();
                        }
                        else
                        {
                            TentacleSlammingBehaviour slamTent = collision.GetComponent<TentacleSlammingBehaviour>();
                            if(slamTent != null)
                            {
                                slamTent.GetHitByBottle();
                            }
                            else
                            {
                                GameEventManager.TriggerActorScared(collision.gameObject, HUDBehaviour.HUDSkullType.good);
                            }
                        }
                    }
                    Stop();
                 }
                break;
            case "animalhead":
                // Unity defers Destroy until the end of the frame, so the fire checks still run
                // after Stop has destroyed a burning arrow.
                if(state == ArrowState.flying)
                {
                    Stop();
                }
                if(IsOnFire())
                {
                    collision.GetComponent<AnimalHeadBehaviour>().SetOnFire(true);
                    collision.GetComponent<AnimalHeadBehaviour>().Crumble();
                }
                break;

            case "chimney":
                Stop();
                collision.gameObject.GetComponent<ChimneyBehaviour>().MakeGoonPeekOut();
                break;
			case "light":
				// A lit light sets the arrow on fire. The light is toggled off in either case, and
				// the arrow keeps flying.
				if (collision.GetComponent<LightBehaviour> ().isLit ()) {
					SetOnFire ();
				}
				collision.GetComponent<LightBehaviour>().ToggleLight(false, true, false);
				break;
            case "reflectingobject":
                Vector3 redirection = collision.GetComponent<ReflectingObjectBehaviour>().GetReflectionVector(gameObject);
                //the arrow hit its back
                if(redirection == Vector3.zero && state != ArrowState.stopped)
                {
                    Stop();
                }
                else
                {
                    // Moves the arrow onto the reflector's x and z, keeping its own height, and
                    // then aims it along the reflection vector. The arrow keeps flying in its new
                    // direction.
                    transform.position = new Vector3(collision.transform.position.x, transform.position.y,
                        collision.transform.position.z);
                    transform.forward = redirection;
                    b_redirected = true;
                    collision.GetComponent<ReflectingObjectBehaviour>().PlayAnimation("reflect");
                }
                break;
            case "powderkeg":
                PowderkegBehaviour powder = collision.GetComponent<PowderkegBehaviour>();
                powder.Explode(GLOBALS.POWDERKEGPARTICLE);
                Stop();
                break;

            case "flimsywall":
                    Stop();            
                break;
            case "tiki":
                // The tiki is hit only by a burning arrow, but the arrow stops on the tiki either
                // way.
                if (IsOnFire())
                {
                    collision.GetComponent<TikiBehaviour>().GetHitByFlamingArrow();
                }
                Stop();
                break;
            case "vase":
                if (IsOnFire())
                {
                    VaseBehaviour vase = collision.GetComponent<VaseBehaviour>();
                    // A burning arrow explodes a vase only if the vase's fuse is lit or it holds a
                    // firecracker. The arrow flies through a broken vase and stops on any other
                    // vase.
                    if(vase.state == VaseBehaviour.VaseState.fuselit ||
                        vase.state == VaseBehaviour.VaseState.withfirecracker)
                    {
                        vase.Explode("Prefabs/Particles/ExplosionFX");
                    }
                }
                if (collision.GetComponent<VaseBehaviour>().state != VaseBehaviour.VaseState.broken)
                {
                    Stop();
                }
                break;
            case "hidinghole":
                // A burning arrow sets an uncrumbled hiding hole on fire and crumbles it. The
                // arrow never stops on a hiding hole or on a dress.
                if(IsOnFire())
                {
                    HidingHoleBehaviour hole = collision.GetComponent<HidingHoleBehaviour>();
                    if(hole.state != HidingHoleBehaviour.HidingHoleState.crumbled)
                    {
                        hole.SetOnFire(true);
                        hole.Crumble();
                    }
                }
                break;
            case "dress":
                if(IsOnFire())
                {
                    collision.GetComponent<DressBehaviour>().BurnDress();
                }
                break;

            // The arrow flies through objects with these tags without reacting.
            case "floor":
            case "carpet":
            case "curtainedwindow":
			case "bunny":
            case "tikispitball":
            case "arrow":
                break;
            case "movingcart":
                //don't stop if it's a tentacle spine
                if(b_tentacleSpine)
                {
                    break;
                }
                else
                {
                    if (state != ArrowState.stopped)
                    {
                        Stop();
                    }
                }
                break;
            default:
                // Any tag not listed above stops the arrow.
                if (state != ArrowState.stopped)
                {
                    Stop();
                }
                break;
        }
    }

    public void Stop()
    {
        // A tentacle spine skips the sound, the hit animation and the lifetime wait. It releases
        // its gesture lock, scares the Girl if she is closer than 1.2 units, and destroys itself.
        // The lookup expects levelcharacters to hold "Girl".
        if(b_tentacleSpine)
        {
            state = ArrowState.stopped;
            GameManager.instance.level.unlockGestures(gameObject);
            GirlBehaviour girl = GameManager.instance.level.levelcharacters["Girl"] as GirlBehaviour;
            if ((Vector3.Distance(transform.position,
                girl.transform.position))
                < 1.2f)
            {
                girl._machine.changeState<ScaredState>(new object[] { "Alert", HUDBehaviour.HUDSkullType.evil });
            }
            Destroy(gameObject);
            return;
        }
        GameManager.instance.PlayClip(GLOBALS.ARROWHITCLIP);
        PlayAnimation("hit");
        state = ArrowState.stopped;
        // Starts the stopwatch that FixedUpdate compares against GLOBALS.ARROWLIFETIME.
        m_stopwatch.Start(false);
        GameManager.instance.level.unlockGestures(gameObject);
        // Removing the collider means a stopped arrow raises no further trigger events.
        Destroy(collider);
        if (IsOnFire())
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Marks the arrow as turned, just as a reflector hit does, but leaves its position where it
    /// is.
    /// </summary>
    public void RedirectTo(Vector3 newDirection)
    {
        b_redirected = true;
        // LookAt takes a world point, so the direction is added to the arrow's position.
        transform.LookAt(transform.position + newDirection);
        GameManager.instance.PlayClip(GLOBALS.ARROWREFLECTCLIP);
    }

    void SetOnFire()
    {
        b_onFire = true;
        base.SetOnFire(b_onFire);
    }

    public bool IsOnFire() { return b_onFire; }
}
