/*
 * Animal head item that roars when tapped and crumbles permanently when a neighbouring powder keg
 * explodes. A tap is accepted only if the level's ghost level reaches this item's level and the
 * head is neither crumbled nor already roaring. Accepted taps start a stopwatch and lock gestures
 * on this object. FixedUpdate then unlocks them once the roar duration has elapsed. Crumbling
 * makes the head walkable and unclickable, rescans the path graph and raises the item-destroyed
 * event. After that, taps and ghost-level handling are ignored.
 */
using UnityEngine;
using Vectrosity;


public class AnimalHeadBehaviour : ItemBehaviour
{
	public AnimalHeadType type = AnimalHeadType.small;
	public enum AnimalHeadType
	{
		small,
		big
	}

	public bool headactive = false;
	private bool b_crumbled = false;

	private StopWatch m_stopwatch = new StopWatch();

	public override void SetItemID()
	{
		m_itemID = tag + type.ToString();
		if (m_itemID.Length <= 1)
			Debug.LogWarning(name + "doesn't have a tag or type");
	}

	public override void HandleGhostLeveled()
	{
		if (!b_crumbled)
        {
            base.HandleGhostLeveled();
        }
	}

	public override void SetOnFire(bool isOn)
	{
		GameObject fireFX = GameManager.instance.GetChild(@"FireFX", transform);
		if (fireFX == null)
		{
			fireFX = (GameObject)Instantiate(Resources.Load(@"Prefabs/Particles/FireFX"), transform.position + new Vector3(0,0.5f,-0.4f), Quaternion.Euler(0,0,0));
			fireFX.transform.parent = transform;
		}
		fireFX.SetActive(isOn);
	}

	public override void OnTap()
	{
		// Setting headactive below makes repeat taps during a roar return here until FixedUpdate
		// clears it.
		if (GameManager.instance.level.ghostLevel < Level || b_crumbled || headactive)
		{
			return;
		}

		DoTapGhostParticles();
        m_stopwatch.Start(false);
		GameManager.instance.level.lockGestures(gameObject, true);
        Roar();
		headactive = true;
	}

	public void Crumble()
	{
		b_crumbled = true;
		b_walkable = true;
		clickable = false;

		Destroy(collider);

		// Rescans so the path graph picks up the new walkable flag.
		BuildGraph.instance.DynamicScan();

		QueueAnimation("crumble", -1.0f, true);
		GameManager.instance.PlayClip(GLOBALS.ANIMALHEADCRUMBLECLIP);

		GameEventManager.TriggerItemDestroyed(this);
	}

	public override void FixedUpdate()
	{
		if (FROZEN)
		{
			return;
		}
		base.FixedUpdate();
		
		if (headactive)
		{
			// Time only advances while the roar is active, and not while FROZEN, because of the
			// early return above.
			m_stopwatch.Update();
			
			if (m_stopwatch.RetrieveTimeElapsed() >= GLOBALS.ANIMALHEADROARDURATION)
			{
				headactive = false;
				GameManager.instance.level.unlockGestures(gameObject);
			}
		}
	}

    public override void HandleExplosion(ItemBehaviour powderkeg)
    {
        // Only a keg at neighbour distance 1 on the build graph crumbles the head, and only once.
        if (BuildGraph.instance.AreNeighbors(powderkeg.gameObject, gameObject, 1) && !b_crumbled)
        {
            Crumble();
        }
    }

    private void Roar()
    {
        PlayAnimation("growl");
        GameManager.instance.PlayClip(GLOBALS.ANIMALHEADROARCLIP);
        GameEventManager.TriggerAnimalHeadRoar(this);
    }
    
}
