/*
 * Drops the key at fallSpeed units per second until it passes below y 0.1 or touches something not
 * tagged chest or character, after which it stays put.
 */
using UnityEngine;

public class KeyBehaviour : ItemBehaviour {
	public float fallSpeed = 1f;

	private bool onFloor;

	public override void FixedUpdate() {
		if (!onFloor) {
			transform.position += new Vector3(0, -fallSpeed*Time.fixedDeltaTime, 0);
			if (transform.position.y < 0.1f)
				onFloor = true;
		}
	}

	public override void OnTriggerEnter(Collider collider) {
		switch (collider.tag) {
			case "chest":
			case "character":
				return;
			default:
				onFloor = true;
				break;
		}
	}
}
