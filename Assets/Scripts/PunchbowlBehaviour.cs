/*
 * Tracks the punch bowl's poisoned and on-fire flags. Poison and RemovePoison play the spike or
 * clear animation and swap the material on the "liquid" child. Poison also stops a parent tagged
 * as a moving cart. SetOnFire creates a FireFX child the first time it is needed and toggles it
 * after that.
 */
using UnityEngine;
using System.Linq.Expressions;

public class PunchbowlBehaviour : ItemBehaviour
{
	private bool isPoisoned;

    private bool b_isOnFire;
	
	 public override void OnTap()
	{

	}
	
	public void Poison()
	{
		isPoisoned = true;
		PlayAnimation("spike",-1,true,1);
        // Requires a child named by m_itemID that has its own "liquid" child. The material is
        // loaded from Resources on every call.
        transform.Find(m_itemID).Find("liquid").renderer.material = Resources.Load("Models/Items/Materials/punchbowlspiked") as Material;
		
		if (transform.parent != null && transform.parent.tag == "movingcart"){
            transform.parent.GetComponent<MovingCartBehaviour>().StopCart();
		}
	}
	
	public void RemovePoison()
	{
		isPoisoned = false;
		PlayAnimation("clear",-1,true,1);
        transform.Find(m_itemID).Find("liquid").renderer.material = Resources.Load("Models/Items/Materials/punchbowlclear") as Material;

	}

    public override void SetOnFire(bool isOn)
    {
        // Reusing the existing FireFX child keeps repeated calls from stacking particle objects. A
        // new one is instantiated only when none is found.
        GameObject fireFX = GameManager.instance.GetChild("FireFX", transform); //find the firefx game object

        if (fireFX == null)
        {
            fireFX = Instantiate(Resources.Load("Prefabs/Particles/FireFX"), transform.position, Quaternion.Euler(0, 0, 0)) as GameObject;
            fireFX.name = "FireFX";
            fireFX.transform.parent = transform;
        }

        fireFX.SetActive(isOn);
        b_isOnFire = isOn;
    }

    public bool IsOnFire()
    {
        return b_isOnFire;
    }

    public bool IsPoisoned()
    {
        return isPoisoned;
    }
}
