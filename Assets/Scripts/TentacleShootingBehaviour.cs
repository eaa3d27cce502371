/*
 * A turret tentacle run by one stopwatch that is restarted at each state change. In
 * waitingcooldown it waits, then picks the next target and enters rotating. In rotating it turns
 * until the progress reaches 0.5, then triggers "Shoot" and enters preparingshot. After the prep
 * time it enters shooting, and after the shot time it spawns a Spine at the tip of a joint chain,
 * aimed at the target, and returns to cooldown. Targets cycle through m_Targets, and the scare
 * target is skipped a growing number of times. A bottle, arrow or explosion hurts the butler and
 * makes the tentacle dormant until Wake.
 */
using UnityEngine;
using System.Collections.Generic;

public class TentacleShootingBehaviour : ItemBehaviour
{
    public enum ShootingTentacleState
    {
        dormant,
        waitingcooldown,
        preparingshot,
        shooting,
        rotating,
        hit,
    }

    public ShootingTentacleState state;
    private Vector3 m_targetPosition;
    private StopWatch m_stopwatch = new StopWatch();

    public List<GameObject> m_Targets;
    /// <summary>
    /// Starts at 1, so the first SetNextTarget moves on to index 2, taken modulo the count.
    /// </summary>
    int m_currentTargetindex = 1;
    float Rotationrate = 0f;
    float rotationProgress = 0;
    ButlerBehaviour butler;

    private readonly int scareShootIndex;
    /// <summary>
    /// How many times in a row the scare target is skipped. Each time it is finally taken, this
    /// grows by one, up to 6.
    /// </summary>
    private int maxScareShootSkips = 2;
    private int scareShootSkips = 0;

    public Animator animator;

    public override void Start()
    {
        base.Start();
        butler = GameObject.Find("Butler").GetComponent<ButlerBehaviour>();
        animator = this.GetComponent<Animator>();
    }
    public override void SetItemID()
    {
        // A tag "T1" gives the ID "T1shooting". UpdateRotation finds the child by this name.
        m_itemID = tag + "shooting";
        if (tag.Length <= 1)
        {
            Debug.LogWarning(name + " doesn't have a tag");
        }
    }
    public override void FixedUpdate()
    {
        if (FROZEN) { return; }
        base.FixedUpdate();
        // Runs in every state. Each state change restarts the stopwatch, so each duration counts
        // from its own transition.
        m_stopwatch.Update();
        switch (state)
        {
            case ShootingTentacleState.dormant:
                break;
            case ShootingTentacleState.waitingcooldown:
                if (m_stopwatch.RetrieveTimeElapsed() >= GLOBALS.TENTACLESHOOTINGCOOLDOWN)
                {
                    SetNextTarget();
                    state = ShootingTentacleState.rotating;
                }
                break;
            case ShootingTentacleState.preparingshot:
                if (m_stopwatch.RetrieveTimeElapsed() >= GLOBALS.TENTACLEPREPSHOTDURATION)
                {
                    state = ShootingTentacleState.shooting;
                    // Restarting here makes the shot duration count from the end of the prep time.
                    m_stopwatch.Start(false);
                }
                break;
            case ShootingTentacleState.rotating:
                UpdateRotation();
                break;
            case ShootingTentacleState.shooting:
                if (m_stopwatch.RetrieveTimeElapsed() >= GLOBALS.TENTACLESHOTDURATION)
                {
                    // Shoot switches back to waitingcooldown, so each cycle fires one spine.
                    Shoot(this.m_targetPosition);
                }
                break;
            case ShootingTentacleState.hit:
                break;
            default:
                break;
        }
    }
    private void Shoot(Vector3 target)
    {

        Transform weaponTip = this.transform.Find("tentacleshooting").Find("anim_grp");
        // Walks anim_grp/joint1/…/joint11 to reach the tip. Transform.Find returns null for a
        // missing child, and the next Find on null throws.
        for (int i = 1; i <= 11; i++)
        {
            weaponTip = weaponTip.Find("joint" + i);
        }

        Vector3 spawnPosition = weaponTip.position;

        GameObject spineClone = GameManager.instance.level.SpawnItem("Spine", spawnPosition, "Spine");
        spineClone.transform.LookAt(target);
        state = ShootingTentacleState.waitingcooldown;
        m_stopwatch.Start(false);
        GameManager.instance.PlayClip(GLOBALS.TENTACLESHOOTCLIPPREFIX+Random.Range(1, 2) ,false);
        GameEventManager.TriggerTentacleShootEvent(this);
    }

    private void SetNextTarget()
    {
        m_currentTargetindex++;
        m_currentTargetindex %= m_Targets.Count;
        // When the index lands on the scare target, it steps past it until the skips reach the
        // maximum. Then the target is taken and the maximum grows. With a maximum of 2: skipped
        // twice, taken on the third landing, then skipped three times before the next.
        if (m_currentTargetindex == scareShootIndex)
        {
            if (scareShootSkips < maxScareShootSkips)
            {
                m_currentTargetindex++;
                scareShootSkips++;
            }
            else
            {
                scareShootSkips = 0;
                maxScareShootSkips = Mathf.Min(maxScareShootSkips + 1, 6);
            }
        }
        Rotationrate = GLOBALS.TENTACLEROTATIONSPEED;
        m_targetPosition = m_Targets[m_currentTargetindex].transform.position;
        state = ShootingTentacleState.rotating;
    }

    private void UpdateRotation()
    {

        Vector3 difference = this.m_targetPosition - this.transform.position;
        Quaternion newRotation;
        if (difference == Vector3.zero)
        {
            newRotation = Quaternion.identity;
        }
        else
        {
            newRotation = Quaternion.LookRotation(difference);
        }
        // Progress builds at TENTACLEROTATIONSPEED per second and ends rotation at 0.5. For
        // example, a speed of 1 rotates for 0.5 s. Meanwhile the slerp closes half the remaining
        // angle each frame.
        rotationProgress += (Rotationrate * Time.deltaTime);
        this.transform.rotation = Quaternion.Slerp(this.transform.rotation, newRotation, 0.5f);
        int rotamt = Mathf.RoundToInt(this.transform.localEulerAngles.y);
        Transform shootingTentacle = this.transform.Find(this.m_itemID);
        if (shootingTentacle == null)
        {
            return;
        }
        // Detaches the child and gives it only the rounded parent yaw. The parent is then
        // flattened to yaw only, by removing the pitch and roll that LookRotation adds, before the
        // child is reattached.
        shootingTentacle.parent = null;
        shootingTentacle.rotation = Quaternion.identity;
        while (rotamt > 360)
        {
            rotamt -= 360;
        }
        shootingTentacle.localEulerAngles = new Vector3(0.0f, rotamt, 0.0f);
        this.transform.eulerAngles = new Vector3(0.0f, this.transform.eulerAngles.y, 0.0f);
        shootingTentacle.parent = this.transform;
        if (rotationProgress >= 0.5f)
        {
            rotationProgress = 0f;
            state = ShootingTentacleState.preparingshot;
            m_stopwatch.Start(false);
            animator.SetTrigger("Shoot");
        }
    }

    public override void DoIdleShake()
    {
        GameManager.instance.PlayClip(GLOBALS.TENTACLEIDLECLIP, false);
    }

    public void GetHitByBottle()
    {
        TakeDamage();
    }

    public void GetHitByArrow()
    {
        GameEventManager.TriggerShootingTentacleHitByArrow(this);
        TakeDamage();
    }

    private void TakeDamage()
    {
        GameManager.instance.PlayClip(GLOBALS.TENTACLEHITCLIP, false);
        butler.GetHurt();
        GoDormant();
        animator.SetTrigger("Hit");

    }
	public void GoDormant() {
        // Idempotent: a second call changes nothing, so repeated hits don't reset the animator
        // again.
        if (state == ShootingTentacleState.dormant)
        {
            return;
        }
        state = ShootingTentacleState.dormant;
        animator.ResetTrigger("Hit");
        animator.ResetTrigger("Shoot");
        animator.SetBool("Descend", true);
	    // Stops the clock while dormant. Wake then restarts the cooldown from zero.
	    m_stopwatch.Stop();
	}
	public void Wake()
	{
        if (state != ShootingTentacleState.dormant)
	    {
	        return;
	    }
        animator.SetBool("Descend", false);
	    m_stopwatch.Start(false);
        state = ShootingTentacleState.waitingcooldown;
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
}
