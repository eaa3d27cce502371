/*
 * Keeps one jug hanging at the "jugspawn" child, spawning it at Start and again whenever the
 * tracked jug is destroyed. When a cart with no child named "jug" hits the dispenser, FixedUpdate
 * slides the jug onto the cart over the length of its falling animation. It then parents the jug
 * to the cart, makes it tappable and spawns the next jug. A cart that already has a jug only makes
 * the hanging jug tip.
 */
using UnityEngine;

public class VaseDispenserBehaviour : ItemBehaviour
{
    public VaseBehaviour jug;
    private MovingCartBehaviour targetCart;
    private GameObject spawnAnchor;
    private float animTime;
    private float fallSpeed;

    public enum JugState
    {
        idle,
        falling
    }
    
    private JugState state = JugState.idle;
    
    public override void Start() {
        base.Start();
        spawnAnchor = transform.FindChild("jugspawn").gameObject;
        SpawnJug();
    }
        
    public override void OnEnable()
    {
        base.OnEnable();
        GameEventManager.VaseDestroyedEvent += HandleVaseDestroyedEvent;
    }

    public override void OnDisable()
    {
        base.OnDisable();
        GameEventManager.VaseDestroyedEvent -= HandleVaseDestroyedEvent;
    }

    private void HandleVaseDestroyedEvent(ItemBehaviour item)
    {
        // After a jug lands, jug already points at its replacement, so breaking the landed jug
        // does not spawn another one.
        if(jug == null || item.gameObject.GetInstanceID() == jug.gameObject.GetInstanceID())
        {
            SpawnJug();
        }
    }

    public override void FixedUpdate() {
        switch (state) {
            case JugState.idle:
                break;
            case JugState.falling:
                UpdateFalling();
                break;
        }
    }
    
    public void UpdateFalling() {
        jug.transform.position = Vector3.MoveTowards(jug.transform.position,targetCart.transform.position,fallSpeed * Time.fixedDeltaTime);
        // Inside FixedUpdate, Unity's Time.deltaTime equals fixedDeltaTime, so the jug snaps into
        // place once it is within one step of the cart.
        if (Vector3.Distance(targetCart.transform.position,jug.transform.position) < fallSpeed * Time.deltaTime) {
            jug.transform.parent = targetCart.transform;
            jug.transform.localPosition = Vector3.zero;
            jug.Level = 1;
            jug.clickable = true;
            state = JugState.idle;
            SpawnJug();
        }
    }
    
    public void GetHitByCart(MovingCartBehaviour cart) {
        if (jug != null) {
            if (cart.transform.FindChild("jug") == null) {
                targetCart = cart;   
                GameManager.instance.PlayClip(GLOBALS.VASEDISPENSERCLIP);
                jug.PlayAnimation("falling",-1,true);
                animTime = jug.getAnimationTime("falling");
                // The speed makes the drop last as long as the animation: 3 units over a 0.5
                // second animation gives 6 units per second, or 0.12 per 0.02 second step.
                fallSpeed = Vector3.Distance(targetCart.transform.position,jug.transform.position)/animTime;
                state = JugState.falling;
            } else {
                jug.PlayAnimation("tipping",-1,true);
            }
        } else {
            Debug.LogWarning("Cart hit empty vase dispenser");
        }
    }
    
    private void SpawnJug() {
            
        jug = GameManager.instance.level.SpawnItem("Jug",spawnAnchor.transform.position,"jug").GetComponent<VaseBehaviour>();
        jug.transform.localEulerAngles = Vector3.zero;
        jug.transform.forward = spawnAnchor.transform.forward;
        // Level 4 and clickable false keep the hanging jug from being tapped until UpdateFalling
        // lands it and sets Level to 1.
        jug.Level = 4;
        jug.b_dispenserspawnedJug = true;
        jug.PlayAnimationLoop("tipping");
        jug.clickable = false;
    }
}
