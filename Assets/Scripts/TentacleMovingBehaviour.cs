/*
 * A tentacle that loops along its waypoints at m_movingSpeed, always facing the waypoint ahead.
 * When it touches furniture while heading to the first waypoint, every second such contact plays a
 * slap and raises the chimney event. A bottle or explosion hurts the butler and makes the tentacle
 * dormant, which stops all movement until Wake.
 */
using UnityEngine;
using System.Collections.Generic;

public class TentacleMovingBehaviour : ItemBehaviour
{
    public List<GameObject> waypoints;
    /// <summary>
    /// Index of the waypoint being approached. It wraps, so the path is a closed loop.
    /// </summary>
    int currentWaypointIndex = 0;
    [HideInInspector]
    public bool isDormant = false;

    /// <summary>
    /// Counts furniture contacts toward waypoint 0. The first sets it to 1, and the second slaps
    /// and resets it to 0.
    /// </summary>
    int m_collisionPassCounter = 0;
    ButlerBehaviour butler;
    public Animator animator;

    public override void Start()
    {
        base.Start();
        animator = this.GetComponent<Animator>();
        butler = GameObject.Find("Butler").GetComponent<ButlerBehaviour>();
    }

    public override void FixedUpdate()
    {
        if (FROZEN) { return; }
		if (isDormant) {
			return;
		}
        MoveTowardWaypoint();

        // Needs at least one waypoint, or the index is out of range.
        transform.LookAt(waypoints[currentWaypointIndex].transform.position);
    }

    private void MoveTowardWaypoint()
    {
        float step = Time.deltaTime * m_movingSpeed;

        bool snapping = false;
        // Compares squared lengths, so no square root is needed. If this step reaches the
        // waypoint, MoveTowards lands exactly on it. For example, speed 2 and delta 0.02 give step
        // 0.04, so the tentacle snaps when within 0.04.
        if (step * step > Vector3.SqrMagnitude(waypoints[currentWaypointIndex].transform.position - transform.position))
        {
            snapping = true;
        }
        transform.position = Vector3.MoveTowards(transform.position, waypoints[currentWaypointIndex].transform.position, step);
        if (snapping)
        {
            currentWaypointIndex++;
            // With 3 waypoints, index 2 becomes 3 and wraps to 0.
            currentWaypointIndex %= waypoints.Count;
            transform.LookAt(waypoints[currentWaypointIndex].transform.position);
        }
    }

    public override void OnTriggerEnter(Collider collider)
    {
        switch (collider.tag)
        {
            case "furniture":
                {
                    if (currentWaypointIndex == 0)
                    {
                        if (m_collisionPassCounter >= 1)
                        {                     
                            GameManager.instance.PlayClip(GLOBALS.TENTACLESWATCLIP, false);
                            animator.SetTrigger("Slap");
                            GameEventManager.TriggerTentacleChimneyEvent(this);
                            m_collisionPassCounter = 0;
                        }
                        else
                        {
                            m_collisionPassCounter++;
                        }
                    }                    
                    break;
                }

            default:
                {
                    break;
                }
        }
    }
    public void GetHitByBottle()
    {
        TakeDamage();
    }
    public override void DoIdleShake()
    {
        GameManager.instance.PlayClip(GLOBALS.TENTACLEIDLECLIP, false);
    }
	public void GoDormant() {
		if (isDormant) {
			return;
		}
		isDormant = true;
		// Clears pending triggers so a queued Hit or Slap doesn't fire while descending.
		animator.ResetTrigger("Hit");
		animator.ResetTrigger("Slap");
		animator.SetBool("Descend", true);
	}
	public void Wake() {

		if (!isDormant) {
			return;
		}
		isDormant = false;
		animator.SetBool("Descend", false);
	}
    public override void StartFinalScareSwirl(float height)
    {
    }
    public override void HandleBumper(ItemBehaviour item)
    {

    }
    public override void HandleGlove(ItemBehaviour item)
    {
    }
    public override void HandleCurtainedWindowClosed(ItemBehaviour item, RaycastHit hit)
    {
    }
    public override void HandleGhostLeveled()
    {
    }
    public override void GetPushedByCurtainedWindow(ItemBehaviour item, RaycastHit hit)
    {
    }
    public override void Explode(string particleEffect = "Prefabs/Particles/ExplosionFX")
    {
        TakeDamage();
    }
    private void TakeDamage()
    {
        GameManager.instance.PlayClip(GLOBALS.TENTACLEHITCLIP, false);
        butler.GetHurt();
        GoDormant();
        // Set after GoDormant's ResetTrigger, so the Hit animation still plays on the way down.
        animator.SetTrigger("Hit");
    }
}
