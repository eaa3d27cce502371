/*
 * Runs the bunny as a state machine. The state property re-decides clickability whenever the state
 * changes. A bunny that starts at height 2 or more hangs, and a tap makes it fall until it lands
 * on the floor or carpet (becoming idle) or in a punchbowl (becoming pinned). The Girl picks it
 * up, and GetThrown flies it along a curved path to the next anchor. Once it has been thrown to
 * every anchor it becomes a monster, and a tap then makes it roar. Rats and arrows drag it.
 * Holding and pinned states each raise an alert event once, after a timer runs out.
 */
using UnityEngine;

public class BunnyBehaviour : ItemBehaviour
{
    public enum BunnyState
    {
        idle,
        hanging,
        falling,
        holding,
        draggingbyrat,
        draggingbyarrow,
        pinnedorinpunchbowl,
        throwing,
    }
    /// <summary>
    /// The throw destinations, used in order. With two anchors, for example, the first throw goes
    /// to anchors[0], the second to anchors[1], and nextAnchorIndex then reaches 2, which turns the
    /// bunny into a monster.
    /// </summary>
    public GameObject[] anchors;

    BunnyState m_state = BunnyState.idle;

    Vector3 m_currentThrowDestination;

    /* 
     * If isMonster is false, then pull the bunny down from the ceiling to turn it into a normal bunny.
     * If isMonster is true, then clicking on the bunny will make it perform some animation and sound.
     */
    public bool isMonster = false;
    public GameObject draggingObject; //this is the rat/arrow that's dragging the bunny.

    //need to check for this bool to see whether the event was triggered
    private bool b_TriggeredHoldingEvent = false;
    /// <summary>
    /// Like the holding flag, this makes the pinned-or-punchbowl alert fire only once per pinning.
    /// Each pinning resets it.
    /// </summary>
    private bool b_TriggeredPinorPunchEvent = false;

    int nextAnchorIndex = 0;
    Vector3 startThrowPosition;
    Vector3 arcPoint;
    /// <summary>
    /// Times throws only. m_watch times the holding and pinned alerts.
    /// </summary>
    StopWatch stopwatch;
    private bool b_bossWorld;

    StopWatch m_watch = new StopWatch();

    public BunnyState state
    {
        get
        {
            return m_state;
        }
        set
        {
            m_state = value;
            // When the bunny's Level is above the current ghostLevel, clickable is left as it was.
            bool inActualLevel = (Level <= GameManager.instance.level.ghostLevel);
            if (inActualLevel)
            {
                if (m_state == BunnyState.hanging || (m_state == BunnyState.idle && isMonster))
                {
                    clickable = true;
                }
                else
                {
                    clickable = false;
                }
            }
        }
    }
    
    public override void Start()
    {
        base.Start();
        // When the first entry of currentLevel is 5, b_bossWorld is set, and OnTriggerEnter then
        // ignores every trigger.
        if(GameManager.instance.currentLevel[0] == 5)
        {
            b_bossWorld = true;
        }

        stopwatch = new StopWatch();
        state = BunnyState.idle;
        // A bunny placed two or more units high starts out hanging, which also makes it clickable.
        if(transform.position.y >= 2)
        {
            state = BunnyState.hanging;
            PlayAnimation("hanging", -1f, false, 1f);
        }
    }

    public override void FixedUpdate()
    {
        base.FixedUpdate();
        switch (state)
        {
            case BunnyState.falling:
                // Falls at m_movingSpeed units per second, with no floor limit in this code. Only
                // a floor, carpet or punchbowl trigger ends the fall.
                transform.Translate(0, -m_movingSpeed * Time.fixedDeltaTime, 0);
                break;
            case BunnyState.draggingbyrat:
            case BunnyState.draggingbyarrow:
                UpdateDrag();
                break;
            case BunnyState.throwing:
                UpdateThrow();
                break;
            case BunnyState.holding:
                if (!b_TriggeredHoldingEvent)
                {
                    m_watch.Update();
                    if (m_watch.RetrieveTimeElapsed() >= GLOBALS.BUNNYHOLDALERTTIME)
                    {
                        b_TriggeredHoldingEvent = true;
                        GameEventManager.TriggerBunnyHoldingEvent(this);
                    }
                }
                break;
            case BunnyState.pinnedorinpunchbowl:
                if (!b_TriggeredPinorPunchEvent)
                {
                    m_watch.Update();
                    if (m_watch.RetrieveTimeElapsed() >= GLOBALS.BUNNYINDANGERALERTTIME)
                    {
                        b_TriggeredPinorPunchEvent = true;
                        GameEventManager.TriggerBunnyPinnedOrInPunch(this);
                    }
                }
                break;
            default:
                break;
        }
    }

    void UpdateDrag()
    {
        if (state == BunnyState.draggingbyarrow)
        {
            // The flag is true when the arrow has stopped or is gone, and that is when the bunny is
            // pinned.
            bool objectHasStopped = false;
            if (draggingObject != null)
            {
                if (draggingObject.GetComponent<ArrowBehaviour>().state == ArrowBehaviour.ArrowState.stopped)
                {
                    objectHasStopped = true;
                }
            }
            else
            {
                objectHasStopped = true;
            }

            if (objectHasStopped)
            {
                draggingObject = null;
                GetComponent<BoxCollider>().center = new Vector3(0f, 0.3f, 1f);
                state = BunnyState.pinnedorinpunchbowl;
                b_TriggeredPinorPunchEvent = false;
                m_watch.Start(false);
            }
            else
            {
                // Keeps the bunny locked to the arrow's position until the arrow stops.
                transform.position = draggingObject.transform.position;
            }
        }
        else if (state == BunnyState.draggingbyrat)
        {
            if (draggingObject == null)
            {
                // When the rat is gone, the bunny is dropped as idle, not pinned.
                state = BunnyState.idle;
            }
            else
            {
                transform.position = draggingObject.transform.position;
            }
        }
    }

    protected override void UpdateThrow()
    {    
        stopwatch.Update();
        if (stopwatch.RetrieveTimeElapsed() > GLOBALS.ITEMTHROWNDURATION)
        {
            // Snaps the bunny to the exact destination, because the curve only approaches it as t
            // nears 1.
            transform.position = m_currentThrowDestination;
            state = BunnyState.idle;
            nextAnchorIndex++;
            stopwatch.Stop();
            if (transform.position.y <= 1f)
            {
                stopAnimation();
            }
            else
            {
                // This comes after the state is set to idle, so it overrides the setter, which
                // would make a non-monster idle bunny unclickable. A bunny left up high can
                // therefore be tapped again to fall.
                clickable = true;
            }
            
            if (nextAnchorIndex >= anchors.Length)
            {
                TurnIntoMonster();
            }
        }
        else
        {
            // t runs from 0 to 1 over GLOBALS.ITEMTHROWNDURATION and traces a quadratic Bézier
            // curve. At t = 0.5 the weights are 0.25, 0.5 and 0.25. Since arcPoint is the midpoint
            // raised by the arc height, the bunny passes half that height above the straight-line
            // midpoint.
            float t = stopwatch.RetrieveTimeElapsed() / GLOBALS.ITEMTHROWNDURATION;
            transform.position = ((Mathf.Pow(1f - t, 2f) * startThrowPosition) + (2f * t * (1f - t) * arcPoint) + (Mathf.Pow(t, 2f) * m_currentThrowDestination));
        }
    }

    public override void GetPushedByCurtainedWindow(ItemBehaviour item, RaycastHit hit)
    {
        // Only an idle bunny can be pushed by a curtained window.
        if (state == BunnyState.idle)
        {
            base.GetPushedByCurtainedWindow(item, hit);
        }
    }

    public override void HandleBumper(ItemBehaviour item)
    {
        // Only an idle bunny responds to a bumper.
        if (state == BunnyState.idle)
        {
            base.HandleBumper(item);
        }
    }

    public override void OnTap()
    {
        if (isMonster)
        {
            base.OnTap();
            GameEventManager.TriggerBunnyRoarEvent(this);
            PlayAnimation("monster", -1, true, 1f);
            GameManager.instance.PlayClip(GLOBALS.BUNNYROARCLIP);
        }
        else
        {
            // A non-monster drops only when it is above one unit. On the ground a tap just plays
            // an animation, and base.OnTap is not called.
            if(transform.position.y > 1f)
            {
                base.OnTap();
                state = BunnyState.falling;
                GameManager.instance.PlayClip(GLOBALS.BUNNYDROPCLIP);
            }
            else
            {
                PlayAnimation("tapped", -1f, true);
            }           
        }   
    }

    public void ToggleVisibility(bool toggle)
    {
        // The visible model is the child named after m_itemID. Hiding it while the bunny is held
        // keeps the collider and the script active.
        transform.Find(m_itemID).gameObject.SetActive(toggle);
    }

    public void StartGirlHugTimer()
    {
        ToggleVisibility(false);
        state = BunnyState.holding;
        b_TriggeredHoldingEvent = false;
        // Restarts the alert timer and the once-only flag, so every hug can raise the holding
        // event again.
        m_watch.Start(false);
    }

    public override void OnTriggerEnter(Collider collision)
    {
        if (b_bossWorld)
        {
            return;
        }
        base.OnTriggerEnter(collision);
        switch (collision.gameObject.tag)
        {
            case "character":
                // The Girl ignores a bunny that is in the air from a throw or is already held.
                if(collision.gameObject.name == "Girl" 
                    && state != BunnyState.throwing && state != BunnyState.holding)
                {
                    if (!isMonster)
                    {
                        GetComponent<BoxCollider>().center = new Vector3(0f, 0.3f, 0f);
                        collision.gameObject.GetComponent<GirlBehaviour>().GetBunny(this);
                    }
                    else
                    {
                        collision.gameObject.GetComponent<GirlBehaviour>().DisplayFloatingText("FT_MONSTER_BUNNY");
                    }
                }
                break;
            case "punchbowl":
                // Only a falling bunny lands in a punchbowl. It is placed 0.3 units above the
                // bowl's centre.
                if(state != BunnyState.falling)
                { 
                    break; 
                }
                
                GetComponent<BoxCollider>().center = new Vector3(0f, 0.3f, 1f);

                transform.position = new Vector3(collision.transform.position.x,
                    collision.transform.position.y + 0.3f,
                    collision.transform.position.z);

                state = BunnyState.pinnedorinpunchbowl;
                GameEventManager.TriggerBunnyFellInPunchbowl(this);
                b_TriggeredPinorPunchEvent = false;
                m_watch.Start(false);
                break;
            case "drinktable":
                collision.GetComponent<DrinkTableBehaviour>().SpillDrink();
                GameEventManager.TriggerBunnySpilledDrink(this);
                break;
            case "floor":
            case "carpet":
                if (state == BunnyState.falling)
                {
                    state = BunnyState.idle;
                    stopAnimation();
                }
                break;
            case "mousetrap":
                if (state != BunnyState.holding)
                {
                    GameEventManager.TriggerBunnyTrapped(this);
                }
                break;
            case "rat":
                // A rat or an arrow starts dragging the bunny whatever its current state.
                state = BunnyState.draggingbyrat;
                draggingObject = collision.gameObject;
                GameEventManager.TriggerRatCarriedBunny(this);
                break;
            case "arrow":
                state = BunnyState.draggingbyarrow;
                draggingObject = collision.gameObject;
                GameEventManager.TriggerArrowCarriedBunny(this);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Pins the bunny and raises the same event as a punchbowl landing, then restarts the pinned
    /// alert.
    /// </summary>
    public void PinnedByCart()
    {
        GameManager.instance.PlayClip(GLOBALS.BUNNYDROPCLIP);
        state = BunnyState.pinnedorinpunchbowl;
        GameEventManager.TriggerBunnyFellInPunchbowl(this);
        b_TriggeredPinorPunchEvent = false;
        m_watch.Start(false);
    }

    public override void GetThrown(Vector3 destination)
    {
        ToggleVisibility(true);
        state = BunnyState.throwing;
        PlayAnimation("hanging", -1f);
        startThrowPosition = transform.position;

        // A monster is thrown to one unit behind the main camera. Otherwise the bunny goes to the
        // next anchor. If neither case applies, the previous destination is used again.
        if (isMonster)
        {
            m_currentThrowDestination = Camera.main.transform.position + (-Camera.main.transform.forward.normalized * 1f);
        }
        else if (nextAnchorIndex < anchors.Length)
        {
            m_currentThrowDestination = anchors[nextAnchorIndex].transform.position;
        }
        // The control point is halfway between the start and the destination, raised by
        // GLOBALS.ITEMTHROWNARCHEIGHT.
        arcPoint = Vector3.Lerp(startThrowPosition, m_currentThrowDestination, 0.5f) + (new Vector3(0, GLOBALS.ITEMTHROWNARCHEIGHT, 0));
        // Resetting before starting makes every throw begin timing from zero.
        stopwatch.Reset();
        stopwatch.Start(false);
    }

    private void TurnIntoMonster()
    {
        // Sets clickable directly, not through the state setter, so the bunny can be tapped at
        // once whatever its Level.
        isMonster = true;
        clickable = true;
    }
}
