using UnityEngine;

/// <summary>
/// The small, cat-sized window used for entering and exiting a level. 
/// </summary>

public class CatWindowBehaviour : ItemBehaviour
{
	public GameObject anchor;

	public void CallCat(CatBellBehaviour bell)
	{
		// The anchor is looked up here, just before the cat is spawned, and the cat reads it from
		// its first FixedUpdate onward.
		anchor = transform.FindChild ("anchor").gameObject;

	    GameObject tempCat = GameManager.instance.level.SpawnItem("Cat", transform.position, "Cat");
	    tempCat.GetComponent<CatBehaviour>().targetBell = bell;
		tempCat.GetComponent<CatBehaviour>().targetWindow = this;
	}
}
