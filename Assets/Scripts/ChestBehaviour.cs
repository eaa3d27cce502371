using UnityEngine;

/// <summary>
/// Characters can slide or being picked up to a chest. 
/// </summary>

public class ChestBehaviour : ItemBehaviour
{
    public enum ChestType {normal, sarcophagus};
	public ChestType type = ChestType.normal;
    public enum ChestState {idle, moving};
	public ChestState state = ChestState.idle;

    // this checks if it gets collided with a bumper.
    // ONLY forces change if the bumper and chest are in the SAME aisle
    public override void HandleBumper(ItemBehaviour item)
    {
        if (!b_isMovable)
            return;
        
        BumperBehaviour tBumperBehaviour = item.gameObject.GetComponent<BumperBehaviour>();

        // The bumper only forces a slide when its hit zone is within half a unit, which keeps it
        // to the same aisle.
        if (DistanceTo(tBumperBehaviour.hitzone) <= 0.5f)
        {
            StartSliding(tBumperBehaviour.transform.forward.normalized * GLOBALS.STANDARDITEMSLIDESPEED);
        }
    }

    //being pushed by curtainedWindow
    public override void GetPushedByCurtainedWindow (ItemBehaviour item, RaycastHit hit)
    {  
		// The window pushes the chest when either axis lines up within half a unit.
		if (Mathf.Abs(transform.position.z-item.transform.position.z)<=0.5f || Mathf.Abs(transform.position.x-item.transform.position.x)<=0.5f)
        {
            StartSliding(item.transform.forward.normalized * GLOBALS.STANDARDITEMSLIDESPEED);
        }
    }

    public void DoPunchedAnimation()
    {
        PlayAnimation("break");
    }

    // called by Sybil using autoforce
    public void StartSliding(Vector3 velocityVector)
    {
        state = ChestState.moving;
        // The rigidbody becomes dynamic so that the velocity set next moves it. StopSliding zeroes
        // the velocity but does not make it kinematic again.
        rigidbody.isKinematic = false;
        rigidbody.velocity = velocityVector;
        b_isMoving = true;
        // lockGestures added to prevent the player from interacting with
        // anchors while a chest is in motion. This can cause a problem
        // if you were attempting to place a chest.
        GameManager.instance.level.lockGestures(gameObject);

        // A Goon idling within 1.1 units of the chest's anchor gets scared by the slide.
        if (GameManager.instance.level.levelcharacters.ContainsKey("Goon"))
        {
            CharacterBehaviour targetCharacterBehaviour = GameManager.instance.level.levelcharacters["Goon"];
            Debug.Log(targetCharacterBehaviour.distanceTo(m_anchor.position));
            if (targetCharacterBehaviour.distanceTo(m_anchor.position) <= 1.1f && targetCharacterBehaviour.inIdleLoop)
            {
                targetCharacterBehaviour.DisplayFloatingText("FT_CHEST_SLIDE");
                targetCharacterBehaviour._machine.changeState<ScaredState>("Alert", true, 3f);
                GameEventManager.TriggerCharScaredByChestSliding(targetCharacterBehaviour);
            }
        }
    }

	//get picked up by character
	public void GetPickedUp(CharacterBehaviour characterPickingup)
    {
		transform.parent = characterPickingup.transform;
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
		b_walkable = true;
		PlayAnimation("pickedup");
		QueueAnimation ("running");
	}

    public void StopSliding()
    {
		state = ChestState.idle;
        rigidbody.velocity = Vector3.zero;
		// The path graph is rescanned before snapping to the grid and setting the anchor.
		BuildGraph.instance.DynamicScan();
        b_isMoving = false;
        this.snapToGrid();
        this.SetAnchorPosition();
		GameEventManager.TriggerSlidingItemHasStopped (this);
        // This matches the lockGestures call in StartSliding. Every path that ends a slide must
        // reach it, or input stays locked.
        GameManager.instance.level.unlockGestures(gameObject);
    }

    public override void OnTriggerEnter(Collider collider)
    {
		switch (collider.tag) {
		// Any tag not listed below stops the slide, including walls and other items.
		default:
			StopSliding();
			break;
        case "carpet":
		case "curtainedwindow":
		case "floor":
		case "flappingobject":
		case "chimney":
			break;
        case "character":
            // stop the chest!!
            if (collider.GetComponent<CharacterBehaviour>().GetState() == "ChargeState")
            {
                PlayAnimation ("idle", 1.5f);
            }
            // Only a moving chest scares and stops for a character. A chest at rest ignores them.
            if (b_isMoving == true)
            {
                StopSliding();
				collider.GetComponent<CharacterBehaviour>()._machine.changeState<ScaredState>("Scared", true, 2.5f);
				GameEventManager.TriggerCharBumpedByChest(collider.GetComponent<CharacterBehaviour>());
            }
			break;
		}
    }

    public void Open()
    {
        GameManager.instance.PlayClip(GLOBALS.CHESTOPENCLIP);
    }

    public void Swallow()
    {
        GameManager.instance.PlayClip(GLOBALS.CHESTSWALLOWCLIP);
    }

    public override void StartFinalScareSwirl(float height)
    {
    }

    public override void ShowClickableEffect(bool isBW)
    {
    }
}
