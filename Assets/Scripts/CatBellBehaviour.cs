using UnityEngine;

/// <summary>
/// Calls over a freaky cat.
/// </summary>

public class CatBellBehaviour : ItemBehaviour
{
	public GameObject catWindow;

    public override void OnTap()
    {
        if (GameManager.instance.level.ghostLevel < Level)
        {
            return;
        }
        //play the ring animation
        GameManager.instance.PlayClip(GLOBALS.CATBELLRINGCLIP);
        PlayAnimation("ring");
		// The catWindow object must have a CatWindowBehaviour, or this line throws.
		catWindow.GetComponent<CatWindowBehaviour> ().CallCat (this);
    }

	/// <summary>
	/// Override for collision with invalid collider
	/// </summary>
	public override void OnTriggerEnter(Collider collider)
	{
		// Rats and rat holes that reach the bell are ignored, so the base collision handling never
		// runs for them.
		if (collider.tag == "rat" || collider.tag == "rathole")
			return;
		base.OnTriggerEnter (collider);
	}
}
