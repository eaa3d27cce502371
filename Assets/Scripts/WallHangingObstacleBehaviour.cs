/*
 * Runs a china piece hanging on a wall. An idle tap plays a one second jiggle with shatter
 * particles; FixedUpdate then returns the piece to idle, unlocks gestures and raises the china
 * jiggle event. On a character charge crash it checks for characters beneath it. If any are within
 * reach they are hit and the piece crumbles for good; otherwise it drops under physics and is put
 * back at its starting pose once it falls below y = -1. An explosion within 1.5 units destroys it
 * two seconds later.
 */
using UnityEngine;

public class WallHangingObstacleBehaviour : ItemBehaviour
{
    public enum HangingObjectType
    {
        china
    }
    
    public enum HangingObjectState
    {
        idle,
        jiggling,
        falling,
        crumbled
    }
    
    /// <summary>
    /// Pose captured in Start and restored by RespawnHangingObject after a fall.
    /// </summary>
    private Vector3 m_startingPosition;
    private Vector3 m_startingRotation;
    
    public HangingObjectType type = HangingObjectType.china;
    public HangingObjectState state = HangingObjectState.idle;
    
    private StopWatch m_stopwatch = new StopWatch();

    public override void Start()
    {
        base.Start();
        m_startingPosition = transform.position;
        m_startingRotation = transform.eulerAngles;
    }

    public override void OnEnable()
    {
        base.OnEnable();
        GameEventManager.CharChargeCrashEvent += HandleCharChargeCrash;
        GameEventManager.ExplosionEvent += HandleExplosionEvent;
    }

    public override void OnDisable()
    {
        base.OnDisable();
        GameEventManager.CharChargeCrashEvent -= HandleCharChargeCrash;
        GameEventManager.ExplosionEvent -= HandleExplosionEvent;
    }
    
    public override void SetItemID()
    {
        if (tag.Length <= 1) {
            Debug.LogWarning(name + "doesn't have a tag");
        }
        m_itemID = tag + type.ToString();
    }
    
    public override void OnTap()
    {
        if (GameManager.instance.level.ghostLevel < Level) {
            return;
        }
        if (state == HangingObjectState.idle)
        {
            DoTapGhostParticles();
            Jiggle();
        }
    }

    private void Jiggle()
    {
        if (state == HangingObjectState.crumbled){
            return;
        }
        GameManager.instance.PlayClip(GLOBALS.WALLHANGINGOBJECTJIGGLECLIP);
        state = HangingObjectState.jiggling;
        // Gestures stay locked for the 1 second jiggle and are unlocked in FixedUpdate when it
        // ends, or by a charge crash that cuts it short.
        GameManager.instance.level.lockGestures(gameObject,true);
        m_stopwatch.Start();
        PlayAnimation("jiggle", -1, true);
        Instantiate(Resources.Load(GLOBALS.CHINASHATTERPARTICLE),transform.position,transform.rotation);
    }

    private void FallDown()
    {
        if (state == HangingObjectState.crumbled){
            return;
        }
        state = HangingObjectState.falling;
        rigidbody.isKinematic = false;
        // Turning off kinematic hands the piece to physics, and the downward 6 units per second
        // starts the fall at once.
        rigidbody.velocity = new Vector3(0,-6,0);
    }

    public void RespawnHangingObject()
    {
        rigidbody.velocity = Vector3.zero;
        state = HangingObjectState.idle;
        transform.position = m_startingPosition;
        transform.eulerAngles = m_startingRotation;
    }

    private void HandleExplosionEvent(ItemBehaviour item)
    {
        if (Vector3.Distance(item.gameObject.transform.position, gameObject.transform.position) <= 1.5f)
        {
            Destroy(gameObject, 2f);
        }
    }

    private void HandleCharChargeCrash(CharacterBehaviour character)
    {
        if(this.state==HangingObjectState.jiggling)
            GameManager.instance.level.unlockGestures(gameObject);
        // Every piece that has not crumbled reacts to a crash, whether it is idle, jiggling or
        // already falling.
        if(this.state!=HangingObjectState.crumbled)
            DoHangingObjectCrash();
    }



    private void DoHangingObjectCrash()
    {        
        // Distance is measured in the x-z plane and ignores height, so a character standing under
        // the piece counts: a piece at (2, 3, 0) and a character at (2.6, 0, 0.8) are exactly 1
        // apart, and the character is hit.
        Vector2 wallHangingObjectPosition = new Vector2(transform.position.x, transform.position.z);
        Vector2 charPos = Vector2.zero;
        bool hit = false;
        // Every character in reach is notified, not just the first, and the piece crumbles if at
        // least one was hit.
        foreach (GameObject character in GameObject.FindGameObjectsWithTag("character")){
            charPos = new Vector2(character.transform.position.x,character.transform.position.z);
            if (Vector2.Distance(charPos,wallHangingObjectPosition) <= 1f){
                    character.GetComponent<CharacterBehaviour>().GetHitByWallHangingObject(this);
                    hit = true;
            }
        }

        if (hit) {
            Crumble();
        } else {
            FallDown();
        }
    }


    public void Crumble()
    {
        GameManager.instance.PlayClip(GLOBALS.WALLHANGINGOBJECTCRUMBLECLIP);
        state = HangingObjectState.crumbled;
        clickable = false;
        PlayAnimation("crash", -1, true);
        rigidbody.velocity = Vector3.zero;
        GameEventManager.TriggerItemDestroyed(this);
    }

    public override void FixedUpdate()
    {
        // While FROZEN, neither the base FixedUpdate nor the jiggle timer or fall check runs, so a
        // jiggle's one second pauses too.
        if (FROZEN) {
            return;
        }
        base.FixedUpdate();
        switch (this.state)
        {
            case HangingObjectState.jiggling:
                m_stopwatch.Update();
                if (m_stopwatch.RetrieveTimeElapsed() >= 1f){
                    this.state = HangingObjectState.idle;
                    GameManager.instance.level.unlockGestures(gameObject);
                    GameEventManager.TriggerChinaJiggle(this);
                }
                break;
            case HangingObjectState.falling:
                if (this.transform.position.y <= -1){
                    RespawnHangingObject();
                }
                break;
            default:
                break;
        }
    }
}
