/*
 * Tapping the barrel sends Dad to it and plays a swirl sound and the tapped animation. MakeWine
 * and MakeWater flip isWine and swap the material on the barrel, its liquid, the ladle and the
 * ladle's liquid. Start looks up an object named "Dad", which must carry a DadBehaviour.
 */
using UnityEngine;

public class WaterBarrelBehaviour : ItemBehaviour
{
    private DadBehaviour dad;
    public bool isWine { get; private set; }

    public override void Start() {
        base.Start();
        dad = GameObject.Find("Dad").GetComponent<DadBehaviour>();
    }

    public override void OnTap()
    {
        base.OnTap();
        dad.GoToWaterBarrel();
        GameManager.instance.PlayClip(GLOBALS.WATERBARRELSWIRLCLIP);
        PlayAnimation("tapped",-1,true);
    }

    public void MakeWine()
    {
        GameManager.instance.PlayClip(GLOBALS.WATERBARRELSPIKECLIP);
        PlayAnimation("spike", -1, true);
        isWine = true;
        ChangeWaterMaterial(Resources.Load("Models/Items/Materials/barrelwine") as Material);
    }

    public void MakeWater()
    {
        PlayAnimation("clear",-1,true);
        isWine=false;
        ChangeWaterMaterial(Resources.Load("Models/Items/Materials/barrelwater") as Material);
    }
    
    private void ChangeWaterMaterial(Material newmaterial) {
        // The renderers sit under a child named after m_itemID, so that ID must match the model's
        // child name for these lookups to succeed.
        transform.Find(m_itemID).Find("barrel").renderer.material = newmaterial;
        transform.Find(m_itemID).Find("barrel").Find("liquid2").renderer.material = newmaterial;
        transform.Find(m_itemID).Find("barrel").Find("ladle_anim").Find("ladle").renderer.material = newmaterial;
        transform.Find(m_itemID).Find("barrel").Find("ladle_anim").Find("ladle").Find("liquid3").renderer.material = newmaterial;
    }
}
