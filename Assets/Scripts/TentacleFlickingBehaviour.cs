/*
 * A tentacle that flicks an item toward a destination. StartFlickingItem moves the tentacle to the
 * item's anchor, faces the item, triggers the child Animator's "Flick" and starts a stopwatch.
 * FixedUpdate then waits TENTACLEFLICKINGDURATION before FlickTarget throws the item and returns
 * to idle. Gestures are locked from the start until the throw.
 */
using UnityEngine;

public class TentacleFlickingBehaviour : ItemBehaviour {
    private GameObject g_ObjectToFlick;

	StopWatch stopwatch = new StopWatch();

	public Vector3 FlickedObjectDestination {
		get;
		set;
	}



    public enum FlickingTentacleState
    {
        idle,
        flickqueued,
        flicking,
    }

    public FlickingTentacleState state = FlickingTentacleState.idle;

    public void StartFlickingItem(ItemBehaviour item, Vector3 flickedObjectDestination)
    {
        GameManager.instance.level.lockGestures(this.gameObject);
        g_ObjectToFlick = item.gameObject;
		FlickedObjectDestination = flickedObjectDestination;
        state = FlickingTentacleState.flicking;
        GameManager.instance.level.lockGestures(this.gameObject);
        this.transform.position = item.anchorPosition;
        this.transform.LookAt(item.transform.position);
        // Requires a child named by m_itemID that has an Animator.
        transform.Find(m_itemID).GetComponent<Animator>().SetTrigger("Flick");
		stopwatch.Start(false);
	}
    private void FlickTarget()
    {
		ItemBehaviour targetItem = g_ObjectToFlick.GetComponent<ItemBehaviour>();

        GameManager.instance.PlayClip(GLOBALS.TENTACLEFLICKCLIP,false);
		targetItem.GetThrown(FlickedObjectDestination);
        // Clearing the target and going idle keeps FixedUpdate from throwing the same item again.
        g_ObjectToFlick = null;
        state = FlickingTentacleState.idle;
        GameManager.instance.level.unlockGestures(this.gameObject);
    }

    public override void FixedUpdate()
    {
        // While FROZEN, the base update is skipped and the stopwatch doesn't advance, so the
        // pending flick waits.
        if (FROZEN)
        {
            return;
        }
        base.FixedUpdate();
        switch (state)
        {
            case FlickingTentacleState.flicking:
			stopwatch.Update();
			if(stopwatch.RetrieveTimeElapsed() >= GLOBALS.TENTACLEFLICKINGDURATION)
	        {
				GameManager.instance.level.unlockGestures(this.gameObject);
				FlickTarget();
	        }
                break;
            default: break;
        }
    }
    public override void DoIdleShake()
    {
        GameManager.instance.PlayClip(GLOBALS.TENTACLEIDLECLIP ,false);
    }
    public override void StartFinalScareSwirl(float height)
    {
    }
}
