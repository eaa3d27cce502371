/*
 * A light whose lit state is shown by turning on or off its children, except those named light and
 * anchor. With triggerEvent set, ToggleLight plays sounds and raises light events only when the
 * state actually changes, while the silent path just sets the state. An explosion at a
 * neighbouring graph node puts the light out, and destroys it too when b_DestroyOnExplosion is
 * set.
 */
using UnityEngine;

public class LightBehaviour : ItemBehaviour {
	private bool b_isLit = true;
	public bool b_stage1 = true;
	public bool b_stage2;
	public bool b_stage3;
	public bool b_DestroyOnExplosion;
	public bool b_snuffedbyExplosion;
	
	public override void Start() {
		base.Start();

		// Applies b_stage1 silently, so the light starts in the right look with no sound or event.
		ToggleLight(b_stage1, false);
	}

	public override void OnEnable() {
		base.OnEnable();
		GameEventManager.ExplosionEvent += HandleExplosionEvent;
	}
	
	public override void OnDisable() {
		base.OnDisable();
		GameEventManager.ExplosionEvent -= HandleExplosionEvent; 
	}

	private void HandleExplosionEvent(ItemBehaviour item) {
		// Reacts only when the exploding item is a neighbour at distance 1. b_snuffedbyExplosion
		// records that this explosion is what put the light out, and relighting clears it.
		if (BuildGraph.instance.AreNeighbors(item.gameObject, gameObject, 1)) {
			if(isLit()) {
				b_snuffedbyExplosion = true;
			}
			ToggleLight(false, true, b_DestroyOnExplosion);	
		}
	}

	public override void GetPushedByCurtainedWindow(ItemBehaviour item, RaycastHit hit) {
		base.GetPushedByCurtainedWindow(item, hit);
		// Only a window hit within 1 unit puts the light out.
		if (hit.distance <= 1f)
			ToggleLight(false);
	}

	public override void ShowClickableEffect(bool isBW) {}

	public void ToggleLight(bool turnOn, bool triggerEvent = true, bool destructionqueued = false) {
		if (triggerEvent) {
			if (turnOn && !b_isLit) {
				b_snuffedbyExplosion = false;
				b_isLit = turnOn;
				ToggleLightChildren(turnOn);
				GameManager.instance.PlayClip(GLOBALS.LIGHTONCLIP, false);
				GameEventManager.TriggerLightOn(this);
			}
			else if (!turnOn && b_isLit) {
				b_isLit = turnOn;
				ToggleLightChildren(turnOn);
				GameManager.instance.PlayClip(GLOBALS.LIGHTOFFCLIP, false);
				GameEventManager.TriggerLightOff(this);
				// Destruction is queued only on the path from lit to off, so an explosion does not
				// destroy a light that is already dark.
				if(destructionqueued) {
					GameManager.instance.level.DestroyItem(this);
				}
			}
		}
		else {
			ToggleLightChildren(turnOn);
			b_isLit = turnOn;
		}
	}

	private void ToggleLightChildren(bool turnOn) {
		foreach (Transform child in transform) {
			if (child.name != "light" && child.name != "anchor")
				child.gameObject.SetActive(turnOn);
		}
	}

	public override void OnTriggerEnter(Collider collision) {
		switch(collision.gameObject.tag){
			case "character":
			case "floor":
			case "carpet":
				break;
			default:
				if (b_isMoving) {
					b_isMoving = false;
				 	snapToGrid();
				}
				break;
		}
	}

	public bool isLit() {
		return b_isLit;
	}
}
