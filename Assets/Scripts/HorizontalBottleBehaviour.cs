/*
 * A tappable bottle that, once tapped, flies straight along its facing and reacts by tag to
 * whatever it hits: some targets use it up, while others make it crash and later return to where
 * it started. Start records the starting pose, either local to a parent tagged movingcart or in
 * world space, and RespawnHorizontalBottle restores it. The state goes from idle to flying on a
 * tap, from flying to breaking on a crash, and from breaking back to idle once the stopwatch in
 * FixedUpdate passes the respawn timer. Gestures are locked for the bottle while it flies and
 * unlocked when it respawns or is destroyed.
 */
using UnityEngine;

public class HorizontalBottleBehaviour : ItemBehaviour {

	public HorizontalBottleState state;

	/// <summary>
	/// Times the breaking state. CrashAndRespawn starts it and FixedUpdate polls it until the
	/// respawn delay has passed.
	/// </summary>
	private StopWatch m_watch = new StopWatch();

	/// <summary>
	/// Set only by a hit on an apple barrel, so that OnDestroy spawns the red broken prefab instead
	/// of the usual one.
	/// </summary>
	private bool b_CaramelBottle;

	/// <summary>
	/// Holds a local or a world pose, depending on the parent tag test in Start.
	/// RespawnHorizontalBottle reads the pose back with the same test, so the two tag checks must
	/// stay in step.
	/// </summary>
	private Vector3 m_startingPosition;
	private Vector3 m_startingRotation;

	public override void Start() {
		base.Start();

		// Turns the child named by the item ID toward the camera, and the next line keeps only its
		// yaw so the model stays upright.
		transform.Find(m_itemID).LookAt(Camera.main.transform.position);
		transform.Find(m_itemID).transform.eulerAngles = new Vector3(0, transform.Find(m_itemID).transform.eulerAngles.y, 0);

		// On a cart the pose is kept local, so a respawn puts the bottle back on the cart wherever
		// the cart has rolled.
		if (transform.parent != null) {
			if (transform.parent.tag == "movingcart") {
				m_startingPosition = transform.localPosition;
				m_startingRotation = transform.localEulerAngles; 
			}
			else {
				m_startingPosition = transform.position;
				m_startingRotation = transform.eulerAngles;
			}	
		}
		else {
			m_startingPosition = transform.position;
			m_startingRotation = transform.eulerAngles;
		}
	}

	public override void OnTap() {
		// Taps are ignored until the level's ghost level reaches this item's level, and a tap on a
		// flying or breaking bottle does nothing.
		if (GameManager.instance.level.ghostLevel < Level)
			return;

		if (state == HorizontalBottleState.idle) {
			b_isMoving = false;
			DoTapGhostParticles();
			GameManager.instance.level.lockGestures(gameObject, true);
			state = HorizontalBottleState.flying;
		}
	}

	public override void OnTriggerEnter(Collider collision) {

		// Base trigger handling runs only while the item is sliding, and the bottle logic below
		// runs only in the flying state, so an idle bottle ignores touches.
		if (b_isMoving)
			base.OnTriggerEnter(collision);

		if (state != HorizontalBottleState.flying)
			return;
		
		switch (collision.gameObject.tag) {
			case "character":
				collision.gameObject.GetComponent<CharacterBehaviour>().GetHitByBottle(transform.position);
				GameManager.instance.PlayClip(GLOBALS.BOTTLECRASHCLIP, false);
				// A twin flagged attachedToTwin still takes the hit, but the bottle goes back to
				// its start instead of being destroyed.
				if (collision.gameObject.name.ToLower().Contains("twin") && collision.gameObject.GetComponent<TwinBehaviour>().attachedToTwin) {
					GameManager.instance.level.unlockGestures(gameObject);
					RespawnHorizontalBottle();
				}
				else {
					Destroy(gameObject);
				}
				break;
			case "candybarrel":
				CandyBarrelBehaviour candyBarrel = collision.gameObject.GetComponent<CandyBarrelBehaviour>();
				// An already poisoned barrel acts like a wall: the bottle crashes and respawns
				// after the timer.
				if (candyBarrel.isPoisoned) {
					CrashAndRespawn();
				}
				else {
					candyBarrel.Poison();
					GameManager.instance.PlayClip(GLOBALS.BOTTLECRASHCLIP, false);
					Destroy(gameObject);
				}
				break;
			case "punchbowl":
				// An already poisoned punchbowl sends the bottle back at once, with no breaking
				// delay.
				if (!collision.gameObject.GetComponent<PunchbowlBehaviour>().IsPoisoned()) {
					collision.gameObject.GetComponent<PunchbowlBehaviour>().Poison();
					GameManager.instance.PlayClip(GLOBALS.BOTTLECRASHCLIP, false);
					Destroy(gameObject);
				}
				else {
					GameManager.instance.level.unlockGestures(gameObject);
					RespawnHorizontalBottle();
				}
				break;
			case "drinktable":
				GameEventManager.TriggerBottlePoisonedDrinkTable(this);
				collision.gameObject.GetComponent<DrinkTableBehaviour>().Poison();
				GameManager.instance.PlayClip(GLOBALS.BOTTLECRASHCLIP, false);
				Destroy(gameObject);
				break;
			case "dress":
				collision.gameObject.GetComponent<DressBehaviour>().MessDress();
				GameManager.instance.PlayClip(GLOBALS.BOTTLECRASHCLIP, false);
				Destroy(gameObject);
				break;
			case "cat":
				collision.GetComponent<CatBehaviour>().GetHitByBottle();
				CrashAndRespawn();
				break;
			case "wall":
			case "bumper":
			case "floor":
			case "glass":
			case "flimsywall":
			case "furniture":
			case "characterexit":
			case "screen":
			// Each of these tags crashes the bottle, which stays where it is in the breaking state
			// until the timer respawns it.
			case "movingcart":
				CrashAndRespawn();
				break;
			case "gramophone":
				collision.gameObject.GetComponent<GramophoneBehaviour>().GetHitByBottle();
				GameManager.instance.PlayClip(GLOBALS.BOTTLECRASHCLIP, false);
				GameEventManager.TriggerBottleBreak(this);
				Destroy(gameObject);
				break;
			case "rat":
				// The rat event fires for every rat hit, but outside that level the bottle keeps
				// flying.
				GameEventManager.TriggerRatKilled(collision.GetComponent<RatBehaviour>());

				//Ghost level 5-2 requires that bottles kill rats that are knocked over
				if(GameManager.instance.currentLevel[0] == 5 && GameManager.instance.currentLevel[1] == 2) {
					GameEventManager.TriggerBottleKilledRatEvent(this);
					GameManager.instance.PlayClip(GLOBALS.BOTTLECRASHCLIP, false);
					Destroy(gameObject);
				}
				break;
			case "applebarrel":
				b_CaramelBottle = true;
				collision.GetComponent<AppleBarrelBehaviour>().Caramelize();
				GameManager.instance.PlayClip(GLOBALS.BOTTLECRASHCLIP, false);
				Destroy(gameObject);
				break;
			case "waterbarrel":
				collision.GetComponent<WaterBarrelBehaviour>().MakeWine();
				GameManager.instance.PlayClip(GLOBALS.BOTTLECRASHCLIP, false);
				Destroy(gameObject);
				break;
			case "tentacle":
				// A moving tentacle takes the hit itself, and a punching tentacle passes it to the
				// Butler character when the level has one. In both cases the bottle is destroyed.
				if(collision.GetComponent<TentacleMovingBehaviour>() != null) {
					collision.GetComponent<TentacleMovingBehaviour>().GetHitByBottle();
				}
				else if(collision.GetComponent<TentaclePunchingBehaviour>() != null) {
					if(GameManager.instance.level.levelcharacters.ContainsKey("Butler")) {
						GameManager.instance.level.levelcharacters["Butler"].GetHitByBottle(transform.position);
					}
				}
				GameManager.instance.PlayClip(GLOBALS.BOTTLECRASHCLIP, false);
				Destroy(gameObject);
				break;
			// Mouse traps and any unlisted tag leave the bottle flying.
			case "mousetrap":
			default:
				break;
		}
	}

	/// <summary>
	/// Halts the bottle and starts the breaking timer. FixedUpdate then fires the break event and
	/// respawns the bottle once GLOBALS.ITEMRESPAWNTIMER has passed.
	/// </summary>
	private void CrashAndRespawn() {
		state = HorizontalBottleState.breaking;
		GameManager.instance.PlayClip(GLOBALS.BOTTLECRASHCLIP, false);
		if(GameManager.instance.currentLevel[0] != 5 || GameManager.instance.currentLevel[1] != 7)
			Instantiate(Resources.Load (GLOBALS.HORIZONTALBOTTLEBROKEN), transform.position, Quaternion.Euler(270,0,0));
		// Velocity is zeroed, but the body stays non-kinematic until the respawn.
		rigidbody.velocity = Vector3.zero;
		m_watch.Start(false);
		// In that level a crash consumes the bottle rather than sending it back, and OnDestroy
		// leaves the broken bottle.
		if(GameManager.instance.currentLevel[0] == 5 && GameManager.instance.currentLevel[1] == 7) {
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Restores the pose saved in Start and makes the body kinematic so physics stops moving it. It
	/// then unlocks gestures and returns to idle, ready for another tap.
	/// </summary>
	public void RespawnHorizontalBottle() {
		if (transform.parent != null && transform.parent.tag == "movingcart") {
			transform.localPosition = m_startingPosition;
			transform.localEulerAngles = m_startingRotation;
			// On a cart the bottle takes the cart's velocity so that it keeps pace with a rolling
			// cart.
			rigidbody.velocity = transform.parent.rigidbody.velocity;
		}
		else {
			transform.position = m_startingPosition;
			transform.eulerAngles = m_startingRotation;
			rigidbody.velocity = Vector3.zero;
		}

		rigidbody.isKinematic = true;
		GameManager.instance.level.unlockGestures(gameObject);
		state = HorizontalBottleState.idle;
	}

	public override void FixedUpdate() {
		base.FixedUpdate();
		// While FROZEN, neither flight nor the breaking timer advances, so a pending respawn waits
		// until the item is unfrozen.
		if (FROZEN)
			return;
		switch (state) {
			case HorizontalBottleState.flying:
				rigidbody.isKinematic = false;
				// Velocity is set again on every physics step, so the bottle flies at a constant 5
				// units per second along its facing until a trigger changes the state.
				rigidbody.velocity = transform.forward*5;
				break;
			case HorizontalBottleState.breaking:
				m_watch.Update();
				if (m_watch.RetrieveTimeElapsed() >= GLOBALS.ITEMRESPAWNTIMER) {
					GameEventManager.TriggerBottleBreak(this);
					RespawnHorizontalBottle();
				}
				break;
		}
	}

	public override void OnDestroy() {
		// Skipped during shutdown, level reset and scene load, so at those times no events fire
		// and no broken prefab is spawned.
		if (b_isShuttingDown || GameManager.instance.isResetting || GameManager.instance.b_isLoadingAScene)
			return;

		GameEventManager.TriggerItemDestroyed(this);
		GameManager.instance.level.unlockGestures(gameObject);

		if (b_CaramelBottle) {
			Instantiate(Resources.Load ("Prefabs/Items/HorizontalBottleBrokenRed"), transform.position, Quaternion.Euler(270,0,0));
		}
		else {
			Instantiate(Resources.Load (GLOBALS.HORIZONTALBOTTLEBROKEN), transform.position, Quaternion.Euler(270,0,0));
		}	
		Destroy(gameObject);

		// The graph is rescanned after the bottle has been removed.
		BuildGraph.instance.DynamicScan();
	}

	public enum HorizontalBottleState {
		idle,
		flying,
		breaking
	}
}
