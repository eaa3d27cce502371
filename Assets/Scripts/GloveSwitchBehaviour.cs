/*
 * A lever that lets a twin character fire the boxing glove. A character with TwinBehaviour
 * touching an unbroken, idle switch is force-moved to the anchor, turned toward the switch and
 * queued into TwinPullingSwitchState. StartPulling and StopPulling toggle the glove's punching and
 * record or clear the pulling twin. Break marks the switch broken and takes the twin out of its
 * pulling state.
 */
using UnityEngine;

public class GloveSwitchBehaviour : ItemBehaviour
{
	public GloveBehaviour gloveBehaviour;
	
	public bool isBroken;
	public bool isBeingPulled;

	TwinBehaviour twinPulling;

	public override void Start()
	{
		base.Start();
		// Without an assigned glove, the first object tagged "boxingglove" is used.
		if (gloveBehaviour == null)
		{
			gloveBehaviour = GameObject.FindGameObjectWithTag("boxingglove").GetComponent<GloveBehaviour>();
		}
	}

	public override void SetAnchorPosition()
	{
		// The anchor child is created half a unit in front only if missing, so repeated calls
		// reuse it.
		if (transform.Find("anchor") == null) {
			GameObject anchor = new GameObject();
			anchor.name = "anchor";
			anchor.transform.parent = transform;
			anchor.transform.localPosition = new Vector3(0, 0, 0.5f);
		}
		
		m_anchor = transform.Find("anchor");
	}

	public override void OnTriggerEnter(Collider collider)
	{
		switch (collider.gameObject.tag)
		{
		case "character":
			if (!isBroken && !isBeingPulled)
			{
				TwinBehaviour twinBehaviour = collider.gameObject.GetComponent<TwinBehaviour>();
				if (twinBehaviour != null)
				{
                    twinBehaviour._machine.changeState<ForceMoveState>(anchorPosition);
					// The turn target is flattened to y = 0.
					twinBehaviour._machine.AddToQueue<TurnState>(new Vector3(transform.position.x, 0, transform.position.z));
					twinBehaviour._machine.AddToQueue<TwinPullingSwitchState>(this);
				}
			}
			break;
		}
	}
	
	public void StartPulling(TwinBehaviour twin)
	{
		isBeingPulled = true;
		PlayAnimation("pulled");
		gloveBehaviour.StartPunching();
		twinPulling = twin;
		GameManager.instance.PlayClip(GLOBALS.SWITCHPULLCLIP, false);
	}
	
	public void StopPulling()
	{
		GameManager.instance.PlayClip(GLOBALS.SWITCHPULLCLIP, false);
		isBeingPulled = false;
		gloveBehaviour.StopPunching();
		twinPulling = null;
		PlayAnimation("reset");
	}
	
	public void Break()
	{
		isBroken = true;
		// The state is popped only while the twin is still pulling, so another state is not
		// discarded.
		if (twinPulling != null && twinPulling.GetState()=="TwinPullingSwitchState") {
            twinPulling._machine.popState ();
		}
		StopPulling();
	}
}
