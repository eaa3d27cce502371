/*
 * Runs a candy barrel that the player taps to spill its contents. If the ghost level is high
 * enough, a tap either pours vomit or tips candy, and tipping candy walks the two twins to the
 * barrel's two child anchors. Poison and AddVomit are called from outside to tint the barrel.
 * AddVomit also spawns an insect effect and a puddle, which the next tap releases through
 * spillVomit. Start caches the twins and the anchor midpoint, so it must run before any tap.
 */
using UnityEngine;

/// <summary>
/// A barrel spilling candies.
/// </summary>

public class CandyBarrelBehaviour : ItemBehaviour
{
	private TwinBehaviour lb_blueTwin, lb_pinkTwin;
    public GameObject anchorBlue, anchorPink;
    public bool b_isBeingUsed = false;
	/// <summary>
	/// Midpoint of the two child anchors, computed once in Start; it keeps those positions even if
	/// the barrel moves later.
	/// </summary>
	private Vector3 v3_centerAnchor;
	private PuddleBehaviour puddle;
   	public bool isPoisoned = false;
	[HideInInspector]
	private bool isVomit = false;

	/// <summary>
	/// Start this instance.
	/// </summary>
	public override void Start ()
	{
		base.Start ();
		// The twins are found by the scene object names "Bluetwin" and "Pinktwin", so both objects
		// must exist when Start runs.
		lb_blueTwin = GameObject.Find ("Bluetwin").GetComponent<TwinBehaviour> ();
		lb_pinkTwin = GameObject.Find ("Pinktwin").GetComponent<TwinBehaviour> ();
		anchorBlue = transform.FindChild ("AnchorBlue").gameObject;
		anchorPink = transform.FindChild ("AnchorPink").gameObject;
		// Example: anchors at (0,0,0) and (2,0,0) give a center of (1,0,0).
		v3_centerAnchor = (anchorBlue.transform.position + anchorPink.transform.position) / 2;
	}

    /// <summary>
    /// On tap gesture.
    /// </summary>
    public override void OnTap()
    {
        if (GameManager.instance.level.ghostLevel < Level)
        {
            return;
        }
        DoTapGhostParticles();
		// spillVomit clears isVomit, so the tap after a vomit pour spills candy again.
		if (isVomit) {
			spillVomit();		
		} else {
			spillCandy();
		}
    }

	//called when twins spilling
	void spillCandy ()
	{
        PlayAnimation("tipping");
        GameManager.instance.PlayClip(GLOBALS.CANDYBARRELDROPCANDYCLIP);
		if (lb_blueTwin.attachedToTwin) {
			//spill in the anchor of twin who is nearest to center anchor
			if ((lb_blueTwin.transform.position - v3_centerAnchor).sqrMagnitude < ((lb_pinkTwin.transform.position - v3_centerAnchor).sqrMagnitude)) {
				lb_blueTwin.LeadToAnchor (anchorBlue);
				lb_pinkTwin.FollowTwin (anchorPink);
			} else {
				lb_pinkTwin.LeadToAnchor (anchorPink);
				lb_blueTwin.FollowTwin (anchorBlue);
			}
		} else {
			lb_blueTwin.LeadToAnchor (anchorBlue);
			lb_pinkTwin.LeadToAnchor (anchorPink);
		}
	}

	//change candy color
	void changeCandyColor(Color newcolor)
	{
		// Each part is reached by name under the m_itemID child. The barrel is tinted through its
		// second material slot and the candy canes through their main material, on both _Color and
		// _Emission.
		transform.Find (m_itemID).Find ("candy_bucket").Find ("barrel_grp").Find ("barrel").renderer.materials[1].SetColor ("_Color", newcolor);
		transform.Find (m_itemID).Find ("candy_bucket").Find ("barrel_grp").Find ("candyCane3").renderer.material.SetColor ("_Color", newcolor);
		transform.Find (m_itemID).Find ("candy_bucket").Find ("barrel_grp").Find ("candyCane4").renderer.material.SetColor ("_Color", newcolor);
		transform.Find (m_itemID).Find ("candy_bucket").Find ("barrel_grp").Find ("barrel").renderer.materials[1].SetColor ("_Emission", newcolor);
		transform.Find (m_itemID).Find ("candy_bucket").Find ("barrel_grp").Find ("candyCane3").renderer.material.SetColor ("_Emission", newcolor);
		transform.Find (m_itemID).Find ("candy_bucket").Find ("barrel_grp").Find ("candyCane4").renderer.material.SetColor ("_Emission", newcolor);
	}

	//add insects
	void addInsects()
	{
		if (transform.Find ("insects") != null) {
			GameObject insects = Instantiate (Resources.Load (GLOBALS.INSECTPARTICLE)) as GameObject;
			insects.transform.parent = transform;
			insects.transform.localPosition = new Vector3 (0, 0.5f, 0);
			insects.name = "insects";
		}
	}

	//called when rat is going to trigger
	public void Poison()
	{
		isPoisoned = true;
		GameManager.instance.PlayClip(GLOBALS.CANDYBARRELCONTAMINATECLIP);
		changeCandyColor (Color.green);
	}

	//called when vomitstate
	public void AddVomit()
	{
		// This flag routes the next OnTap to spillVomit instead of spillCandy.
		isVomit = true;
		PlayAnimation ("filling");
		GameObject insects = Instantiate (Resources.Load (GLOBALS.INSECTPARTICLE)) as GameObject;
		insects.transform.parent = transform;
		insects.transform.localPosition = new Vector3 (0, 0.5f, 0);
		// The effect is named "insects" so that spillVomit can find and destroy it by name.
		insects.name = "insects";	
		GameObject puddleObject = Instantiate (Resources.Load ("Prefabs/Items/Puddle"), transform.position, transform.rotation) as GameObject;
		// The puddle is kept so that spillVomit can release it later.
		puddle = puddleObject.GetComponent<PuddleBehaviour>();
		// Opaque orange: red 1, green 0.6, blue 0.
		Color vomitColor = new Color(1,0.6f,0,1);
		changeCandyColor (vomitColor);
	}

	//called when load from vomit state
	void spillVomit()
	{
        PlayAnimation("pouring");
		isVomit = false;
		changeCandyColor (Color.green);
		GameManager.instance.PlayClip(GLOBALS.CANDYBARRELDROPVOMITCLIP);
		if (puddle != null)
        {
			puddle.SpillOutofBarrel ();
			// The event carries the puddle's ItemBehaviour, not the barrel.
			GameEventManager.TriggerCandyBarrelVomit(puddle.GetComponent<ItemBehaviour>());
		}
		// Relies on the "insects" child created by AddVomit being present.
		Destroy (transform.Find ("insects").gameObject);
	}

	public override void DoIdleShake()
    {
		if (!b_isBeingUsed)
            base.DoIdleShake();
    }
}
