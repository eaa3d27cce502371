/*
 * Manages a dress that turns messy from several sources and can be cleaned again. Doll vomit, wall
 * bleeding, candy-barrel vomit and fire all lead to MessDress, and so does a bottle hitting it.
 * MessDress records the cause, swaps the model's materials, attaches an insects particle child and
 * raises the dress-messed event. CleanDress undoes the materials, insects, fire and cause. Each
 * source event except fire also uses up its source, so one doll, wall or barrel can mess the dress
 * only once. Tapping flaps the dress and queues Mom to turn, walk over and try it on.
 */
using UnityEngine;
using System;

public class DressBehaviour : ItemBehaviour
{
    public enum DressState
    {
        clean,
        messy
    }

    public enum DressMessCause
    {
        none,
        dollvomit,
        candyvomit,
        fire
    }

    public DressState state = DressState.clean;
    public DressMessCause messcause = DressMessCause.none;

    public override void OnEnable()
    {
        base.OnEnable();

        // Every subscription here has a matching removal in OnDisable, so a disabled dress stops
        // reacting to vomit and bleeding.
        GameEventManager.DollVomitingEvent += HandleDollVomiting;
        GameEventManager.WallBleedingEvent += HandleWallBleeding;
        GameEventManager.CandyBarrelVomitEvent += HandleCandyBarrelVomitEvent;
    }

    public override void OnDisable()
    {
        base.OnDisable();

        GameEventManager.DollVomitingEvent -= HandleDollVomiting;
        GameEventManager.WallBleedingEvent -= HandleWallBleeding;
        GameEventManager.CandyBarrelVomitEvent -= HandleCandyBarrelVomitEvent;
    }

    private void HandleDollVomiting(ItemBehaviour item)
    {
        // A doll within one graph step messes the dress, and the doll's vomit is then used up
        // through RunOutOfVomit.
        if(BuildGraph.instance.AreNeighbors(gameObject, item.gameObject, 1))
        {
            messcause = DressMessCause.dollvomit;
            MessDress();
            item.GetComponent<DollBehaviour>().RunOutOfVomit();
        }
    }

    private void HandleWallBleeding(ItemBehaviour item)
    {
        BleedingWallBehaviour bw = item.GetComponent<BleedingWallBehaviour>();

        // Distance is measured to the bleeding wall's hitzone, not to the wall itself; within 1.0
        // the dress is messed and the wall's ooze is spent.
        if(DistanceTo(bw.hitzone) <= 1.0f)
        {
            messcause = DressMessCause.dollvomit;
            MessDress();
            bw.RunOutOfOoze();
        }
    }

    private void HandleCandyBarrelVomitEvent(ItemBehaviour item)
    {
        Transform barrelTransform = item.transform;

        Vector3 barrelForward = barrelTransform.forward;

        // The two test points sit half a unit either side of the barrel along world x, with height
        // flattened to 0. They are then pushed one unit along the barrel's facing. For example, a
        // barrel at (3,1,4) facing +z gives (2.5,0,5) and (3.5,0,5).
        Vector3 barrelRight = new Vector3( barrelTransform.position.x - .5f, 0.0f, barrelTransform.position.z);
        Vector3 barrelLeft = new Vector3( barrelTransform.position.x + .5f, 0.0f, barrelTransform.position.z);

        Vector3 norRight = barrelRight + barrelForward.normalized;
        Vector3 norLeft = barrelLeft + barrelForward.normalized;

        Debug.Log("dress at "+transform.position+" with right and left "+
            barrelLeft+" "+barrelRight+" "+norLeft+" "+norRight);

        Debug.Log("dress responding to vomit with "+BuildGraph.instance.AreNeighbors(norRight,transform.position, 1));
        Debug.Log("dress responding to vomit with "+BuildGraph.instance.AreNeighbors(norLeft,transform.position, 1));

        // The dress is hit if either point neighbours it. The barrel is then destroyed, so it can
        // only ever mess one dress.
        if (BuildGraph.instance.AreNeighbors(norRight,transform.position, 1) 
            || BuildGraph.instance.AreNeighbors(norLeft,transform.position, 1)) 
        {
            messcause = DressMessCause.candyvomit;
            MessDress();
            GameManager.instance.level.DestroyItem(item);
        }
    }

    public void BurnDress()
    {
        // The cause is set before MessDress so listeners of the dress-messed event already see
        // fire as the cause.
        messcause = DressMessCause.fire;
        SetOnFire(true);
        MessDress();
    }

    public void MessDress()
    {
        state = DressState.messy;

        // A messy dress keeps its one insects child, which CleanDress removes by name.
        Transform insects = transform.Find("insects");
        // An existing insects child is reused, so messing an already messy dress does not pile up
        // particle objects.
        GameObject flys = insects != null ? insects.gameObject : Instantiate(Resources.Load(GLOBALS.INSECTPARTICLE)) as GameObject;
        flys.transform.parent = transform;
        flys.transform.localPosition = new Vector3(0,.5f,0);
        flys.name = "insects";

        GameManager.instance.PlayClip(GLOBALS.DRESSMESSEDCLIP);
        Material moldy = Resources.Load("Models/Items/Materials/dressmessy") as Material;
        // Only three levels below the model child named m_itemID are recoloured. A child whose
        // name contains "curtain" is skipped together with its whole subtree, because continue
        // bypasses the nested loops.
        foreach (Transform child in transform.Find(m_itemID))
        {
            if (child.name.Contains("curtain"))
                continue;

            if(child.renderer != null)
            {
                child.renderer.material = moldy;
            }
            foreach (Transform firstchild in child)
            {
                if(firstchild.renderer != null)
                {
                    firstchild.renderer.material = moldy;
                }
                foreach (Transform secondchild in firstchild)
                {
                    if(secondchild.renderer != null)
                    {
                        secondchild.renderer.material = moldy;
                    }
                }
            }
        }

        // The event fires after the materials change, so listeners see the dress already looking
        // messy.
        GameEventManager.TriggerDressGotMessed(this);
    }
    
    public void CleanDress()
    {
        SetOnFire(false);

        state = DressState.clean;
        // Clicking was turned off by CallMomToDress while Mom was on her way, and cleaning turns
        // it back on.
        clickable = true;

        if(transform.Find("insects")!=null)
            Destroy(transform.Find("insects").gameObject);

        Material originalMaterial = Resources.Load("Models/Items/Materials/dress") as Material;
        foreach (Transform child in transform.Find(m_itemID))
        {
            if (child.name.Contains("curtain"))
                continue;

            if(child.renderer != null)
            {
                child.renderer.material = originalMaterial;
            }
            foreach (Transform firstchild in child)
            {
                if(firstchild.renderer != null)
                {
                    firstchild.renderer.material = originalMaterial;
                }
                foreach (Transform secondchild in firstchild)
                {
                    if(secondchild.renderer != null)
                    {
                        secondchild.renderer.material = originalMaterial;
                    }
                }
            }
        }

        // The cause is cleared last, after the fire, insects and materials have been reset.
        messcause = DressMessCause.none;

    }

    public override void OnTap()
    {
        if (GameManager.instance.level.ghostLevel < Level)
            return;

        DoTapGhostParticles();
        
        GameManager.instance.PlayClip(GLOBALS.DRESSFLAPCLIP);
        PlayAnimation("flap");

        GameEventManager.TriggerDressFlap(this);
        CallMomToDress();
    }

    private void CallMomToDress()
    {
        // Mom is looked up by the "Mom" key in the level's character table.
        CharacterBehaviour mom = GameManager.instance.level.levelcharacters ["Mom"];

        if (mom == null)
            return;
       
        // The dress stays unclickable until CleanDress, so a second tap cannot queue Mom twice.
        clickable = false;
        mom.inIdleLoop = false;

        // Mom first turns toward the dress, then walks to its anchor position, then enters the
        // try-on state with this dress; the queue keeps that order.
        mom._machine.changeState<TurnState>(new object[] {transform.position});
        mom._machine.AddToQueue<MovingToState>(new object[]{anchorPosition}); 
        mom._machine.AddToQueue<MomTryOnDress>(new object[]{this}); 
    }
}
