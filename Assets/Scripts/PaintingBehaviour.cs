/*
 * Tapping the painting plays a scare and checks each twin within two graph steps. A detached twin
 * is hit and the painting crumbles; a twin still joined to the other only gets a fake scare.
 */
using UnityEngine;

public class PaintingBehaviour : ItemBehaviour {
	private TwinBehaviour pinkTwin;
	private TwinBehaviour blueTwin; 

	public override void Start() {
		pinkTwin = GameObject.Find("Pinktwin").GetComponent<TwinBehaviour>();
		blueTwin = GameObject.Find("Bluetwin").GetComponent<TwinBehaviour>();

		base.Start();
	}

	public override void OnTap() {
		if (GameManager.instance.level.ghostLevel < Level || !b_clickable)
			return;

		DoTapGhostParticles();
		PlayAnimation("tapped", -1, true);
		GameManager.instance.PlayClip(GLOBALS.PAINTINGSCARECLIP, false);
		CheckTwinHit(pinkTwin);
		CheckTwinHit(blueTwin);	
	}

	private void CheckTwinHit(TwinBehaviour twin) {
		if (!BuildGraph.instance.AreNeighbors(gameObject, twin.gameObject, 2))
			return;
		
		if (!twin.attachedToTwin) {
			twin.DisplayFloatingText("FT_PAINTING");
			twin.GetHitByWallHangingObject(this);
			// Once cleared, later taps return early in OnTap.
			b_clickable = false;
			Destroy(GetComponent<BoxCollider>());
			GameManager.instance.PlayClip(GLOBALS.PAINTINGCRUMBLECLIP, false);
			// Queued so the crumble follows the tapped animation started in OnTap.
			QueueAnimation("crumble", -1, true);
		}
		else {
			twin.FakeScare();
		}
	}
}
