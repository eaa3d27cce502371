/*
 * A tappable item flaps for about one second when tapped, then provokes the character registered
 * as "Goon" into charging at it. Taps count only when the level's ghostLevel has reached the
 * item's Level. OnTap resets the timing fields, locks gestures on this object and sets the
 * flapping state. FixedUpdate then counts unfrozen time and, after one second, returns the item to
 * idle and unlocks gestures. The state field also gates sliding: bumpers and curtained windows can
 * push a coathanger across the floor, but a curtain never moves.
 */
using UnityEngine;

public class FlappingObjectBehaviour : ItemBehaviour
{
	public enum FlappingObjectState
	{
		idle,
		moving,
		flapping
	}
	
	public enum FlappingObjectType
	{
		coathanger,
		curtain
	}
	
	public FlappingObjectState state;
	public FlappingObjectType type;
	
	private float starttime;
	private float timefrozen;
	private float elapsedtime;
	
	public override void OnEnable ()
	{
		base.OnEnable();
	}
	
	public override void OnDisable ()
	{
		base.OnDisable();
	}
	
	public override void SetItemID ()
	{
		// The item ID is the tag followed by the enum name of the type, such as the tag plus
		// "curtain".
		m_itemID = tag + type.ToString();
		
		if (tag == "Untagged") {
			Debug.LogWarning(name + "doesn't have a tag or type");
		}
	}
	
    public override void OnTap()
    {
		if (GameManager.instance.level.ghostLevel < Level)
		{
			return;
		}
		
        // A tap during a flap is ignored, so neither the timer nor the Goon charge restarts.
        if (state != FlappingObjectState.flapping)
        {
			// Ghost particles!
			DoTapGhostParticles();
			
			starttime = Time.time;
			timefrozen = 0;
			elapsedtime = 0;
			
			GameManager.instance.PlayClip(GLOBALS.FLAPPINGOBJECTFLAPCLIP);
			
			// StopMoving must run before the state becomes flapping, because it returns early once
			// flapping; here it halts a sliding coathanger and snaps it to the grid.
			StopMoving();
			PlayAnimation("flapping", 2f, true, 1f);
			state = FlappingObjectState.flapping;

			GameManager.instance.level.lockGestures(gameObject, true);

			MakeGoonCharge();
        }
    }
	
	private void MakeGoonCharge()
	{
		if (GameManager.instance.level.levelcharacters.ContainsKey("Goon"))
		{
			CharacterBehaviour goon = GameManager.instance.level.levelcharacters["Goon"];
			
			if (goon.inIdleLoop)
			{
				return;
			}
			
			Vector3 chargepoint = GetGoonChargeStartPoint(goon);
			
			GameObject[] characters = new GameObject[] { goon.gameObject };
			GameManager.instance.level.sequencer.StartSequence("Goon", "ChargeState", characters);
			
			goon.DisplayFloatingText ("FT_RED_FLAP");
			goon.inIdleLoop = false;
			// The queue is cleared first so the new plan runs alone: turn to the item, walk to the
			// charge point, turn again, look at the item, loop "Hoof" for 1.5 seconds, then
			// charge.
			goon._machine.ClearQueue ();
			goon._machine.changeState<TurnState> (transform.position);
			goon._machine.AddToQueue<MovingToState> (chargepoint);
			goon._machine.AddToQueue<TurnState> (transform.position);
			goon._machine.AddToQueue<LookingAtState> (gameObject);
			goon._machine.AddToQueue<TimedLoopState> ("Hoof", "_Hoof", 1.5f);
			goon._machine.AddToQueue<ChargeState> ();
		}
	}
	
	/// <summary>
	/// Returns a floor point (y = 0) lined up with the item along the axis it faces, which the Goon
	/// walks to before charging.
	/// </summary>
	private Vector3 GetGoonChargeStartPoint(CharacterBehaviour goon)
	{
		Vector3 direction = transform.forward;
		Vector3 destination = new Vector3();
		
		switch(type)
		{
		case FlappingObjectType.coathanger:
			// A coathanger facing mostly along z keeps the Goon's z if it is at least one unit
			// behind on the low-z side, for example item (3,0,5) and Goon (1,0,2) give (3,0,2);
			// otherwise the point is two units from the item on the Goon's side.
			if (Mathf.Abs(direction.x) < Mathf.Abs(direction.z)) 
			{
				if (Mathf.Abs(goon.transform.position.z - transform.position.z) >= 1 &&
				    goon.transform.position.z < transform.position.z) 
				{
					destination = new Vector3(transform.position.x, 0, goon.transform.position.z);
				}
				else
				{
					if (goon.transform.position.z < transform.position.z) 
					{
						destination = new Vector3(transform.position.x, 0, transform.position.z - 2);
					}
					else
					{
						destination = new Vector3(transform.position.x, 0, transform.position.z + 2);
					}
				}
			}
			else
			{
				// When the coathanger faces mostly along x, a Goon within one unit in x is sent
				// two units toward +x; otherwise it keeps its own x at the item's z.
				if (Mathf.Abs(goon.transform.position.x - transform.position.x) <= 1)
				{
					destination = new Vector3(transform.position.x + 2, 0, transform.position.z);
				}
				else
				{
					destination = new Vector3(goon.transform.position.x, 0, transform.position.z);
				}
			}	
			break;
			
		case FlappingObjectType.curtain:		
			// For a curtain, forward is rounded to an axis and the Goon's offset is projected onto
			// it: a curtain at (2,1,4) facing +x with the Goon at (6,0,7) gives offset (4,-1,3),
			// magnitude 4, and destination (6,0,4).
			Vector3 floorDir = new Vector3(Mathf.Round(direction.x), 0, Mathf.Round(direction.z));
			Vector3 goonDir = goon.transform.position - transform.position;
			Vector3 floorMagVec = new Vector3(floorDir.x*goonDir.x, 0, floorDir.z*goonDir.z);
			float floorMag = Vector3.Magnitude(floorMagVec);
			
			if (floorMag <= 1) {
				destination = transform.position + 2*floorDir;
			} else {
				destination = Vector3.Dot(goonDir,floorDir)*floorDir;
				destination += new Vector3(transform.position.x, 0, transform.position.z);
			}
			break;
		}
		
		// If the point lies on a grid cell, it steps one unit at a time toward the item until the
		// cell is walkable, giving up within one unit of the item.
		if (BuildGraph.instance.GetCell (BuildGraph.instance.GetGridPosition (destination)) != null) {
			while (!BuildGraph.instance.GetCell (BuildGraph.instance.GetGridPosition (destination)).walkable) {
				destination = Vector3.MoveTowards (destination, transform.position, 1);

				if (Vector3.Distance (destination, transform.position) <= 1)
					break;
			}
		}
		
		return destination;
	}
	
	
	public override void HandleBumper(ItemBehaviour item)
	{
		Vector3 bumperFront = item.transform.position + item.transform.forward.normalized;
		
		// The item slides only when it sits about one unit directly in front of the bumper, within
		// 0.5 units of that point.
		if (Vector3.Distance(transform.position, bumperFront) <= 0.5f)
		{
			StartMoving(item.transform.forward.normalized*GLOBALS.STANDARDITEMSLIDESPEED);
		}
	}
	
	public override void GetPushedByCurtainedWindow(ItemBehaviour item, RaycastHit hit)
	{
		// A curtained window pushes the item only when the two are aligned within 0.5 units on x
		// or z.
		if (Mathf.Abs(transform.position.z - item.transform.position.z) <= 0.5f ||
		    Mathf.Abs(transform.position.x - item.transform.position.x) <= 0.5f)
		{
			StartMoving(item.transform.forward.normalized*GLOBALS.STANDARDITEMSLIDESPEED);
		}
	}
	
	public void StartMoving(Vector3 velocityVector)
	{
		if (state == FlappingObjectState.flapping || type == FlappingObjectType.curtain) return;
		
		// If the item is already moving, the old slide animation is stopped so "sliding" restarts
		// with the new velocity.
		if (state == FlappingObjectState.moving) {
			stopAnimation();
		} else {
			state = FlappingObjectState.moving;
		}

		PlayAnimation("sliding", -1f, false, 1f);
		// Turning off kinematic mode lets the assigned velocity actually move the body.
		rigidbody.isKinematic = false;
		rigidbody.velocity = velocityVector;
	}
	
	public void StopMoving()
	{
		if (state == FlappingObjectState.flapping || type == FlappingObjectType.curtain) return;
		
		stopAnimation();
		state = FlappingObjectState.idle;
		rigidbody.velocity = Vector3.zero;
		// Snapping to the grid before DynamicScan lets the pathfinding graph see the final cell.
		snapToGrid();
		BuildGraph.instance.DynamicScan();
	}
	
	public override void OnTriggerEnter(Collider collision)
	{
		switch(collision.gameObject.tag)
		{
		case "character":
			if(collision.gameObject.GetComponent<CharacterBehaviour>().GetState() == "ChargeState")
			{
				PlayAnimation ("matadorspin");
			}
			else
			{
				PlayAnimation ("spin");
			}
			break;
		// Floor and carpet contacts are ignored so a slide is not stopped by the ground it moves
		// over.
		case "floor":
		case "carpet":
			break;
		default:
			if (state == FlappingObjectState.moving)
			{
				StopMoving();
			}
			break;
		}
	}
	
	public override void HandleExplosion(ItemBehaviour item)
	{
		if (DistanceTo(item.gameObject) <= 1.5f)
		{
			PlayAnimation("crumble");
			Destroy (collider);
		}
	}

	public override void FixedUpdate()
	{
		base.FixedUpdate();

		if(state == FlappingObjectState.flapping)
		{
			// While frozen, timefrozen absorbs the time passed so elapsedtime holds still. With
			// start 10 and elapsed 0.4, timefrozen is 1.6 at time 12, and at 12.1 elapsed becomes
			// 0.5.
			if(FROZEN)
			{
				timefrozen = Time.time - starttime - elapsedtime;
				return;
			}

			elapsedtime = Time.time - starttime - timefrozen; 

			if(elapsedtime >= 1f)
			{
				state = FlappingObjectState.idle;
                GameManager.instance.level.unlockGestures(gameObject);
			}
		}
	}
}
