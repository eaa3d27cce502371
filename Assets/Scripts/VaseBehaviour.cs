/*
 * Runs a vase or jug as a small state machine with four states: idle, carrying a firecracker, fuse
 * lit, and broken. A tap jiggles an idle vase, lights the fuse of one holding a firecracker, and
 * only jiggles the rubble of a broken one. Once the fuse is lit, FixedUpdate times it and calls
 * Explode, which breaks the vase through breakVase and then announces the blast. HandleExplosion
 * breaks vases near another exploding item. Dispenser-spawned jugs burn a 0.2 second fuse instead
 * of 2 seconds, and their animations never lock gestures.
 */
using UnityEngine;

public class VaseBehaviour : ItemBehaviour
{
    public enum VaseState
    {
        idle,
        broken,
        withfirecracker,
        fuselit
    }

    public enum VaseType
    {
        statue,
        jug
    }
        
    /// <summary>
    /// Fuse timer, started by LightFuse and advanced only in FixedUpdate while the fuse is lit.
    /// </summary>
    private StopWatch m_stopwatch = new StopWatch();
    public bool b_dispenserspawnedJug = false;
    public VaseType type;
    public VaseState state = VaseState.idle;
    
    public override void SetItemID()
    {
        // The ID joins the tag and the type name, so a vase of type jug gets its tag followed by
        // "jug".
        m_itemID = tag + type.ToString();
        if(m_itemID.Length <= 1){
            Debug.LogWarning(name + "doesn't have a tag or type");
        }
    }
    
    public override void OnTap()
    {
        // Taps are ignored until the level's ghostLevel reaches this item's Level; the dispenser
        // sets Level to 4 on jugs that are still hanging.
        if (GameManager.instance.level.ghostLevel < Level) {
            return;
        }
        switch (state)
        {
            case VaseState.withfirecracker:
                DoTapGhostParticles();
                LightFuse();
                break;
            case VaseState.idle:
                DoTapGhostParticles();
                if (type == VaseType.jug) {
                    GameManager.instance.PlayClip(GLOBALS.VASEJUGJIGGLECLIP);
                } else {
                    GameManager.instance.PlayClip(GLOBALS.VASESTATUEJIGGLECLIP);
                }
                PlayAnimation("idle", -1, true);
                GameEventManager.TriggerVaseJiggle(this);
                break;
            case VaseState.broken:
                DoTapGhostParticles();
                GameEventManager.TriggerRubbleJiggle(this);
                break;
        }
    }
    
    public override void HandleExplosion(ItemBehaviour explodingitem)
    {
        // Neither the exploding item itself nor rubble reacts, so a blast cannot break an already
        // broken vase again.
        if ((explodingitem.transform.GetInstanceID() == this.transform.GetInstanceID()) || (state == VaseState.broken))
        {
            return;
        }
        // Only items within 1.5 units, as measured by DistanceTo, count: a blast 1.2 away breaks
        // the vase, while one 1.6 away does not.
        if (DistanceTo(explodingitem.transform.position) <= 1.5f)
        {
            breakVase();
        }
    }
    
    private void LightFuse()
    {
        state = VaseState.fuselit;
        m_stopwatch.Start();
        PlayAnimation("crumble", -1, true);
        GameManager.instance.PlayClip(GLOBALS.POWDERKEGFUSECLIP);
    }
        
    public override void Explode(string particleEffect)
    {
        GameManager.instance.PlayClip(GLOBALS.POWDERKEGEXPLODECLIP);
        // Called in the fuselit state, breakVase takes the broken path, which also keeps
        // FixedUpdate from calling Explode a second time.
        breakVase();
        GameEventManager.TriggerExplosion(this);
    }
    
    public void breakVase()
    {
        // The collider is removed before the state switch, so a vase whose fuse is only being lit
        // here also loses its collider.
        clickable = false;
        Destroy(GetComponent<BoxCollider>());
        switch (state)
        {
            // A vase holding a firecracker does not break yet; the blast lights its fuse, and it
            // breaks when the fuse runs out.
            case VaseState.withfirecracker:
                LightFuse();
                break;
            case VaseState.idle:
            case VaseState.fuselit:
                Instantiate(Resources.Load("Prefabs/Particles/FireCrackerFX"), transform.position, Quaternion.Euler(270, 0, 0));
                b_walkable = true;
                // The spot is marked walkable before the rescan so the path graph picks up the
                // rubble as passable.
                BuildGraph.instance.DynamicScan();
                state = VaseState.broken;
                if (type == VaseType.jug) {
                    GameManager.instance.PlayClip(GLOBALS.VASEJUGCRUMBLECLIP);
                } else {
                    GameManager.instance.PlayClip(GLOBALS.VASESTATUECRUMBLECLIP);
                }
				
                GameEventManager.TriggerVaseDestroyed(this);
                GameEventManager.TriggerItemDestroyed(this);
                // A vase riding a moving cart or sitting in a hiding hole is removed entirely
                // rather than left as rubble.
                if(transform.parent != null) {
                    if(transform.parent.tag == "movingcart" || transform.parent.tag == "hidinghole")
                    {
                        Destroy(gameObject);
                    }
                }
                break;
        }
    }
    
    public override void OnCollisionEnter(Collision collision) {
        OnTriggerEnter(collision.collider);
    }
    
    public override void OnTriggerEnter(Collider collision)
    {
        switch (collision.gameObject.tag)
        {
            case "character":
            case "floor":
            case "carpet":
            case "rathole":
            case "rattail":
                break;
            default:
                StopMoving();
                break;
        }
    }        
    
    public override void PlayAnimation(string animationname, float duration, bool lockgestures, float speed = 1f)
    {
        if (state == VaseState.broken) {
            return;
        }
        base.PlayAnimation(animationname, duration, (b_dispenserspawnedJug == false) ? lockgestures : false, speed);
    }
    
    public override void BlendAnimation(string animationname, float duration, bool lockgestures)
    {
        if (state == VaseState.broken) {
            return;
        }
        base.BlendAnimation(animationname, duration, (b_dispenserspawnedJug == false) ? lockgestures : false);
    }
    
    private void StopMoving()
    {
        if (rigidbody == null)
        {
            return;
        }
        b_isMoving = false;
        rigidbody.velocity = Vector3.zero;
        BuildGraph.instance.DynamicScan();
        SetAnchorPosition();
    }

    public override void FixedUpdate()
    {
        base.FixedUpdate();
        switch (state)
        {
            case VaseState.fuselit:
                m_stopwatch.Update();
                // With the 2 second fuse, a fuse lit at time 10 explodes on the first fixed step
                // at or past 12.
                float fusetime = (b_dispenserspawnedJug == true) ? 0.2f : 2f;
                if (m_stopwatch.RetrieveTimeElapsed() >= fusetime){
                    Explode("Prefabs/Particles/ExplosionFX");
                }
                break;
        }
    }
    
    public override void DoIdleShake()
    {
        if ((state == VaseState.withfirecracker) || (state == VaseState.broken))
        {
            return;
        }
        base.DoIdleShake();
    }
    
    public void SetCracker()
    {
        PlayAnimation("getcracker", -1, true);
        state = VaseState.withfirecracker;
    }
}
