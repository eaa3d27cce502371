/*
 * Runs a drink table that spills once when tapped, unless it is poisoned or Dad is already drunk.
 * SpillDrink plays the tapped animation and starts a stopwatch. FixedUpdate raises the drink-spill
 * event once the stopwatch passes that animation's length. Poison blocks all later taps.
 */
using UnityEngine;

public class DrinkTableBehaviour : ItemBehaviour 
{
    [HideInInspector]
    public bool drinkSpilled = false;

    [HideInInspector]
    public bool b_isPoisoned = false;

    StopWatch stopWatch;
	
    public override void Start ()
    {
        base.Start ();
        // The stopwatch is only created in Start, so FixedUpdate depends on Start having run
        // first.
        stopWatch = new StopWatch();
    }

    public override void FixedUpdate()
    {
        base.FixedUpdate();

        stopWatch.Update();
        // The spill event waits for the tapped animation to finish, judged by its length.
        if(stopWatch.RetrieveTimeElapsed() > getAnimationTime("tapped"))
        {
            stopWatch.Stop();
            GameEventManager.TriggerDrinkSpill(this);
        }
    }
    
    public override void OnTap()
    {
        base.OnTap();

        if (GameManager.instance.level.ghostLevel < Level)
            return;

        if (b_isPoisoned)
            return;

       // A drunk Dad makes the tap do nothing; if the Dad object has no DadBehaviour he counts as
       // sober.
       if (IsDadDrunk())
            return;

		SpillDrink();
	}

    public void ToggleCupVisibility(bool toggle)
    {
        Transform cup = transform.Find(m_itemID).Find("table").Find("cup");
        cup.gameObject.SetActive(toggle);
    }

    private bool IsDadDrunk()
    {
        GameObject dad = GameManager.instance.level.levelcharacters["Dad"].gameObject;
        DadBehaviour dadBehaviour = dad.GetComponent<DadBehaviour> ();
        
        if (dadBehaviour == null)
            return false;
        
        return dadBehaviour.isDrunk;
    }

    public void SpillDrink()
    {
        // drinkSpilled makes the spill one-time, so later calls play no sound or animation.
        if (!drinkSpilled) 
        {
			GameManager.instance.PlayClip (GLOBALS.DRINKTABLESPILLCLIP);

            drinkSpilled = true;
            PlayAnimation ("tapped");
            stopWatch.Start();
        }
    }
	
	public void Poison()
	{
		b_isPoisoned = true;
		clickable = false;
	}
    public Vector3 tableEntrancePoint
    {
        get
        {
            // The position of the child named DrinkTableEntrance is returned.
            return transform.Find("DrinkTableEntrance").transform.position;
        }
    }
}
