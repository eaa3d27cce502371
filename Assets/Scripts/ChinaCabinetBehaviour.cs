using UnityEngine;

/// <summary>
/// A china cabinet that shatters when hit hard.
/// </summary>

public class ChinaCabinetBehaviour : ItemBehaviour
{
    public enum ChinaCabinetState { idle, destroyed };
    public ChinaCabinetState state = ChinaCabinetState.idle;

    public override void OnEnable()
    {
        base.OnEnable();
        GameEventManager.CharChargeCrashEvent += HandleCharChargeCrashEvent;
    }

    public override void OnDisable()
    {
        base.OnDisable();
        GameEventManager.CharChargeCrashEvent -= HandleCharChargeCrashEvent;
    }

    void HandleCharChargeCrashEvent(CharacterBehaviour character)
    {
        // merely playing sound instead of creating a jiggle component for each
        // piece of furniture that needs to jiggle when a charge crash occurs
        GameManager.instance.PlayClip(GLOBALS.CHINACABINETJIGGLECLIP);
    }

    public override void OnDestroy()
    {
        // No shatter effect or graph rescan happens during shutdown, reset or a scene load, when
        // destroy callbacks fire for every object.
        if (b_isShuttingDown || GameManager.instance.isResetting || GameManager.instance.b_isLoadingAScene)
            return;

        Instantiate(Resources.Load(GLOBALS.CHINASHATTERPARTICLE), transform.position, Quaternion.identity);

        if (GameManager.instance.level != null)
            GameManager.instance.level.unlockGestures(gameObject);
        BuildGraph.instance.DynamicScan();
    }


    public override void HandleExplosion(ItemBehaviour item)
    {
        // Only explosions on a neighbouring graph node break the cabinet.
        if (BuildGraph.instance.AreNeighbors(item.gameObject, this.gameObject))
        {
            Explode(GLOBALS.CHINASHATTERPARTICLE);
            DestroyChinaCabinet();
        }
    }

    public void DestroyChinaCabinet()
    {
        // The cabinet is destroyed only once, so the sound and event never repeat.
        if (state == ChinaCabinetState.destroyed)
            return;
        GameManager.instance.PlayClip(GLOBALS.CHINACABINETCRUMBLECLIP);
        // The spot becomes walkable and the path graph is rescanned before the destroyed event
        // fires.
        b_walkable = true;
        BuildGraph.instance.DynamicScan();
        state = ChinaCabinetState.destroyed;
        GameEventManager.TriggerItemDestroyed(this);
        PlayAnimation("crumble");
        // when China Cabinet is finished with this animation, it should not have schedule any animations
        state = ChinaCabinetState.destroyed;
    }
}
