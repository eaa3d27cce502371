/*
 * A cart that rolls when a bumper, boxing glove or curtained window pushes it, and reacts to what
 * it runs into according to its type. PushCart makes the rigidbody dynamic and sets its velocity.
 * StopCart zeroes the velocity, snaps the cart to the grid, rescans the graph and raises the
 * stopped event. BreakCart stops the cart if needed, makes it walkable and leaves it crumbled,
 * after which all triggers are ignored. Collisions are routed to OnTriggerEnter, so solid hits and
 * triggers are handled alike.
 */
using UnityEngine;

public class MovingCartBehaviour : ItemBehaviour {
	public MovingCartType type;
	public bool b_customSpeed;
	public MovingCartState state;

	public override void OnEnable() {
		base.OnEnable();
	}

	public override void OnDisable() {
		base.OnDisable();
	}

	public override void SetItemID() {
		// The ID joins tag and type. For example, tag movingcart with type china gives
		// movingcartchina.
		m_itemID = tag + type.ToString();
		if(tag == "Untagged"){
			Debug.LogWarning(name + "doesn't have a tag");
		}
	}

	public override void HandleBumper(ItemBehaviour item) {
		// The cart is pushed only if it stands within 0.5 units of the point one unit in front of
		// the bumper.
		Vector3 bumperPosition = item.transform.position + item.transform.forward.normalized;
		
		if(Vector3.Distance(transform.position, bumperPosition) <= 0.5f) {
			// b_customSpeed picks the item's own m_movingSpeed over the shared cart speed.
			float pushspeed = b_customSpeed ? m_movingSpeed: GLOBALS.MOVINGCARTSPEED;
			PushCart(item.transform.forward*pushspeed);
		}
	}

	public override void GetPushedByCurtainedWindow(ItemBehaviour item, RaycastHit hit) {
		// Pushes when the cart lines up with the window on either axis, to within 0.5 units.
		if (Mathf.Abs(transform.position.z - item.transform.position.z) <= 0.5f ||
			Mathf.Abs(transform.position.x - item.transform.position.x) <= 0.5f) {
			float pushspeed = b_customSpeed ? m_movingSpeed: GLOBALS.MOVINGCARTSPEED;
			PushCart(item.transform.forward*pushspeed);
		}
	}

	public override void ShowClickableEffect(bool isBW) {
		Transform[] allChildren = GetComponentsInChildren<Transform>();
		foreach (Transform child in allChildren) {
			// Skips tagged transforms: the cart itself and the items it carries.
			if(child.tag != "Untagged") {
				continue;
			}
			if(child.renderer != null){
				foreach (Material mat in child.renderer.materials) {
					float value = isBW? 1: 0;
					mat.SetFloat("_EffectAmount", value);
				}
			}
		}
	}

	public override void OnCollisionEnter(Collision collision) {
		OnTriggerEnter(collision.collider);
	}

	public override void OnTriggerEnter(Collider collision) {
		if (state != MovingCartState.crumbled) {
			switch(collision.gameObject.tag){
				case "character":
					if (type == MovingCartType.plain) {
						StopCart();
					}
					else if (type == MovingCartType.poison) {
						// A poison cart breaks on a character while rolling, or while standing if
						// the character is not in MovingToState. A china cart breaks while rolling
						// or when the character is charging. A plain cart only stops.
						if(state == MovingCartState.moving ||
							collision.gameObject.GetComponent<CharacterBehaviour>().GetState() != "MovingToState") {
						collision.gameObject.GetComponent<CharacterBehaviour>().GetHitByCart();
						BreakCart();}
					}
					else if (type == MovingCartType.china) {
						if(state == MovingCartState.moving ||
							collision.gameObject.GetComponent<CharacterBehaviour>().GetState() == "ChargeState") {
						collision.gameObject.GetComponent<CharacterBehaviour>().GetHitByCart();
						BreakCart();}
					}
					break;
				case "floor":
				case "carpet":
				// Items lying on the floor do not stop the cart.
				case "fallingbottle":
				case "horizontalbottle":
				case "rattail":
				case "rat":
				case "mousetrap":
				case "brokenbottle":
					break;
				case "vasedispenser":
					if (type == MovingCartType.plain)
						collision.GetComponent<VaseDispenserBehaviour>().GetHitByCart(this);
					StopCart();
					break;
				case "bunny":
					// A plain cart ignores colliders parented to it, so what it carries does not
					// stop it.
					if (type == MovingCartType.plain && collision.transform.parent == transform)
						break;
					if (state == MovingCartState.moving){
						collision.GetComponent<BunnyBehaviour>().PinnedByCart();
						StopCart();
					}
					break;
				default:
					if (type == MovingCartType.plain && collision.transform.parent == transform)
						break;

					if (state == MovingCartState.moving)
						StopCart();
					break;
			}
		}
	}

	public override void HandleGlove(ItemBehaviour item) {
		float pushspeed = b_customSpeed ? m_movingSpeed: GLOBALS.MOVINGCARTSPEED;
		PushCart(item.transform.forward*pushspeed);
	}
	
	public void PushCart(Vector3 velocityVector) {
		GameManager.instance.PlayClip(GLOBALS.MOVINGCARTROLLCLIP, false);
		state = MovingCartState.moving;
		// Turning kinematic off lets the physics velocity move the cart.
		rigidbody.isKinematic = false;
		rigidbody.velocity = velocityVector;
		b_isMoving = true;
		PlayAnimation("rolling", -1, true);
	}

	public void StopCart() {
		// A cart that is not rolling is left alone, so repeated hits stop it only once.
		if (state != MovingCartState.moving)
			return;
		
		GameManager.instance.PlayClip(GLOBALS.MOVINGCARTSTOPCLIP, false);
		state = MovingCartState.idle;
		rigidbody.velocity = Vector3.zero;
		
		BuildGraph.instance.DynamicScan();
		b_isMoving = false;
		snapToGrid();
		GameEventManager.TriggerSlidingItemHasStopped(this);
		stopAnimation();
	}

	public void BreakCart() {
		if (state == MovingCartState.moving)
			StopCart();

		GameManager.instance.PlayClip(GLOBALS.MOVINGCARTCRASHCLIP, false);
		GameManager.instance.level.unlockGestures(gameObject);
		b_walkable = true;
		BuildGraph.instance.DynamicScan();

		if (type == MovingCartType.china)
			Instantiate(Resources.Load (GLOBALS.CHINASHATTERPARTICLE), transform.position, Quaternion.Euler(270,0,0));

		stopAnimation();
		PlayAnimation("crumble", -1, true);
		state = MovingCartState.crumbled;
		GameEventManager.TriggerItemDestroyed(this);
	}

	public enum MovingCartState {
		idle,
		jiggling,
		moving,
		crumbled
	}

	public enum MovingCartType {
		china,
		poison,
		plain
	}
}
