/*
 * A tapped lollipop falls off its table: it becomes walkable, the graph is rescanned and the
 * tapped animation plays. Once the fall ends, FixedUpdate marks it fallen, moves its collider and
 * makes it unclickable.
 */
using UnityEngine;

public class LollipopBehaviour : ItemBehaviour {
	public float fallTime;
	public bool isPink;
	public bool hasFallen;

	private bool isFalling;
	private StopWatch m_watch = new StopWatch();

	public override void Start() {
		base.Start();
		fallTime = getAnimationTime("tapped");
	}

	public override void OnTap() {
		if (GameManager.instance.level.ghostLevel < Level)
			return;

		if (!hasFallen) {
			DoTapGhostParticles();
			FallOffTable();
		}
	}

	private void FallOffTable() {
		GameManager.instance.PlayClip(GLOBALS.LOLLIPOPFALLCLIP, false);
		isFalling = true;
		b_walkable = true;
		BuildGraph.instance.DynamicScan();
		PlayAnimation("tapped", -1, true);
		m_watch.Start(false);
	}

	public override void FixedUpdate() {
		base.FixedUpdate();
		if(isFalling == true) {
			m_watch.Update();
			// Elapsed time is divided by the animation length. For example, 0.6 s into a 1.2 s
			// fall gives 0.5, so the lollipop is still falling.
			float timePercent = m_watch.RetrieveTimeElapsed() / fallTime;
			if(timePercent >= 1f) {
				isFalling = false;
				hasFallen = true;
				m_watch.Stop();
				GetComponent<CapsuleCollider>().center = new Vector3(0f, 1f, 1f);
				clickable = false;
			}
		}
	}
}
