/*
 * A boxing glove fired by a lever switch. StartPunching plays the punch animation and sound,
 * enables the collider, hits any item within one unit ahead and starts a stopwatch. While the
 * glove is punching, FixedUpdate replays the animation every punchAnimTime seconds, and
 * StopPunching undoes all of this. A character touched mid-punch is knocked and breaks the glove
 * and its switch. Other items are placed one unit ahead and handed the glove.
 */
using UnityEngine;

public class GloveBehaviour : ItemBehaviour {
	
	[HideInInspector]
	public GloveSwitchBehaviour gloveSwitchBehaviour;
	public bool isBroken;
	public bool isPunching;

	private StopWatch stopWatch;
	private readonly float punchAnimTime = 1.167f; // Configurable if need be
	
	public override void Start()
	{
		base.Start();

		if(GameManager.instance.currentLevel[0] != 5)
			gloveSwitchBehaviour = GameObject.FindGameObjectWithTag("lever").GetComponent<GloveSwitchBehaviour>();

		stopWatch = new StopWatch();
	}

	public override void FixedUpdate()
	{
		base.FixedUpdate();

		stopWatch.Update();
		// Replaying and restarting the watch each period keeps the punch animation looping back to
		// back.
		if (stopWatch.RetrieveTimeElapsed() >= punchAnimTime)
		{
			PlayAnimation("punching", -1f, true, 1f);

			stopWatch.Reset();
			stopWatch.Start(false);
		}
	}

	public void StartPunching()
	{
		isPunching = true;
		PlayAnimation("punching", -1f, true, 1f);
		GameManager.instance.PlayClip(GLOBALS.BOXINGGLOVEPUNCHCLIP, true);
		collider.enabled = true;
		RaycastHit hit;
		// The raycast catches an item already resting just in front, which a newly entered trigger
		// would not report.
		if (Physics.Raycast(transform.position, transform.forward, out hit, 1.0f))
		{
			ItemBehaviour item = hit.collider.GetComponent<ItemBehaviour>();
			if (item != null)
			{
				item.HandleGlove(this);
			}
		}
		
		GameEventManager.TriggerGloveStartedPunching(this);

		stopWatch.Reset();
		stopWatch.Start(false);
	}
	
	public void StopPunching()
	{
		RewindAnimation("punching");
		stopAnimation("punching");
		GameManager.instance.CullSoundChannel(GLOBALS.BOXINGGLOVEPUNCHCLIP);
		isPunching = false;
		collider.enabled = false;
	
		stopWatch.Stop();
	}
	
	public override void OnCollisionEnter(Collision collision)
	{
		// Solid collisions reuse the trigger logic.
		OnTriggerEnter(collision.collider);
	}

	public override void OnTriggerEnter(Collider collision)
	{
		if (isPunching)
		{
			switch (collision.gameObject.tag)
			{
			case "character":
				collision.gameObject.GetComponent<CharacterBehaviour>().GetHitByGlove();
				Break ();
				break;
			default:
				ItemBehaviour item = collision.GetComponent<ItemBehaviour>();
				if (item != null)
				{
					// Items parented to a "movingcart" object are left alone.
					if (item.transform.parent == null ||
					    item.transform.parent.tag != "movingcart") {
						item.transform.position = this.transform.position + this.transform.forward;
						item.HandleGlove(this);
                    }
				}
				
				
				break;
			}
		}
	}

	public void Break()
	{
		GameManager.instance.PlayClip(GLOBALS.BOXINGGLOVECRUMBLECLIP, false);
		// StopPunching runs first; the switch's Break then calls StopPulling, which stops punching
		// again through the switch's own glove reference.
		StopPunching();
		isBroken = true;
		gloveSwitchBehaviour.Break();
		PlayAnimation("crumble");
	}
}
