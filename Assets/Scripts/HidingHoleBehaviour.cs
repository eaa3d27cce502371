/*
 * A hiding hole a character can occupy, crumble or have thrown. The state field gates each action.
 * Hide and Leave toggle occupancy and the character's hiding flag. An explosion within 1.5 units
 * crumbles the hole only when it is occupied. GetThrown locks gestures and sets up an arc, and
 * FixedUpdate then drives UpdateThrow along a quadratic curve for ITEMTHROWNDURATION, spinning the
 * child named by m_itemID. On landing the hole returns to empty and gestures are unlocked.
 */
using UnityEngine;

public class HidingHoleBehaviour : ItemBehaviour
{
    public enum HidingHoleState
    {
        empty,
        occupied,
        crumbled,
        thrown
    }

    public HidingHoleState state;
    Transform hidingCharacter;

	private StopWatch m_stopwatch = new StopWatch();

    public override void Hide(Transform character)
    {
        // Hide rejects only the occupied state; it does not check for crumbled or thrown.
        if (state == HidingHoleState.occupied)
            return;

        state = HidingHoleState.occupied;

        stopAnimation();
        PlayAnimation("enter");

        hidingCharacter = character;
        // The hiding character must carry BratBehaviour, and the hole's position becomes its
        // alternate spot to cower.
        hidingCharacter.GetComponent<BratBehaviour>().hiding = true;
        hidingCharacter.GetComponent<BratBehaviour>().m_alternateSpotToCower = transform.position;
    }

    public override void Leave()
    {
        // Leaving an empty or crumbled hole does nothing, so a crumbled hole stays crumbled.
        if (state == HidingHoleState.empty || state == HidingHoleState.crumbled)
            return;

        state = HidingHoleState.empty;

        stopAnimation();
        PlayAnimation("idle");

        if (hidingCharacter != null)
        {
            hidingCharacter.GetComponent<CharacterBehaviour>().hiding = false;
            hidingCharacter = null;
        }
    }

    public override void HandleExplosion(ItemBehaviour item)
    {
        if (DistanceTo(item.transform.position) <= 1.5f)
        {
			Explode ("Prefabs/Particles/ExplosionFX");
        }
    }
	
	public override void Explode (string particleEffect)
	{
		// An empty hole survives an explosion; only an occupied one crumbles.
		if (state == HidingHoleState.occupied)
		{
			Crumble ();
		}
	}

	protected override void UpdateThrow()
	{
		m_stopwatch.Update();	

		if (m_stopwatch.RetrieveTimeElapsed() > GLOBALS.ITEMTHROWNDURATION)
		{
			// On completion the hole snaps exactly to the destination and its spin is reset, since
			// the last curve point can fall short.
			transform.position = m_throwDestinationPoint;
			transform.Find (m_itemID).transform.localRotation = Quaternion.identity;

			state = HidingHoleState.empty;
			
			m_stopwatch.Stop();
			GameManager.instance.level.unlockGestures(gameObject);

		}
		else
		{
			// With t as the elapsed fraction, position is (1-t)²·origin + 2t(1-t)·arc +
			// t²·destination. At t = 0.5 this is the midpoint raised by half the arc height.
			float timeElapsedDuringThrow = m_stopwatch.RetrieveTimeElapsed()/GLOBALS.ITEMTHROWNDURATION;
            transform.position = 
                Mathf.Pow((1 - timeElapsedDuringThrow), 2) * m_throwOriginPoint +
                    (2 * timeElapsedDuringThrow * (1 - timeElapsedDuringThrow)) * m_arcPoint +
                        Mathf.Pow(timeElapsedDuringThrow, 2) * m_throwDestinationPoint;
			
			// The rotation per step grows with elapsed time, so the spin speeds up during flight.
			float rotationSpeed = m_stopwatch.RetrieveTimeElapsed() * GLOBALS.ITEMTHROWNROTATIONSPEED;
			transform.Find (m_itemID).transform.Rotate(Vector3.forward * rotationSpeed);
			transform.Find (m_itemID).transform.Rotate(Vector3.up * rotationSpeed);
			transform.Find (m_itemID).transform.Rotate(Vector3.right * rotationSpeed);
		}

        // The graph is rescanned every step so pathfinding follows the moving hole.
        BuildGraph.instance.DynamicScan();
	}
	
	public override void GetThrown(Vector3 destination)
	{
        GameManager.instance.level.lockGestures(gameObject, true);
		BuildGraph.instance.DynamicScan();
        GameEventManager.TriggerHidingHoleFlicked(this);
        state = HidingHoleState.thrown;

		this.m_throwOriginPoint = transform.position;
		this.m_throwDestinationPoint = destination;

		// The curve's control point sits above the midpoint by ITEMTHROWNARCHEIGHT.
		this.m_arcPoint = Vector3.Lerp(m_throwOriginPoint, destination, 0.5f) + new Vector3(0, GLOBALS.ITEMTHROWNARCHEIGHT, 0);
		
		// Resetting before starting makes elapsed time count from this throw.
		m_stopwatch.Reset();
		m_stopwatch.Start(false);
	}

	public override void FixedUpdate()
	{
		base.FixedUpdate();

		if (state == HidingHoleState.thrown)
		{
			UpdateThrow ();
		}
	}

	public void Crumble()
    {
        // A crumbled hole becomes walkable and is removed from play through the destroyed events.
        b_walkable = true;
        BuildGraph.instance.DynamicScan();
        state = HidingHoleState.crumbled;
        GameEventManager.TriggerItemDestroyed(this);
        GameEventManager.TriggerHidingHoleDestroyed(this);
        GameManager.instance.PlayClip(GLOBALS.HIDINGHOLECRUMBLECLIP, false);
        stopAnimation();
        PlayAnimation("crumble");
    }
}
