/*
 * Shows a filth puddle that dissolves when a bottle crashes on filth nearby. On start the puddle
 * gets a random yaw. A crash-on-filth event from a bottle within one graph step triggers Crumble.
 * Crumble removes the collider, rescans navigation and starts shrinking. FixedUpdate then shrinks
 * the puddle each step until an axis reaches zero and destroys the object.
 */
using UnityEngine;
using System;

public class FilthBehaviour : ItemBehaviour 
{
    bool b_crumbling;

	public override void Start()
    {
        base.Start();
		// The yaw is random between 0 and 359 degrees, so puddles do not all look alike.
		transform.Find ("puddle").localEulerAngles = new Vector3 (0.0f, UnityEngine.Random.Range (0.0f, 359.0f), 0.0f);


    }
    
    public override void OnEnable()
    {
        base.OnEnable();
        GameEventManager.BottleCrashedOnFilthEvent += HandleBottleCrashedOnFilthEvent; 
    }

	public override void OnDisable()
    {
        base.OnDisable();
        GameEventManager.BottleCrashedOnFilthEvent -= HandleBottleCrashedOnFilthEvent; 
    }
    
    /// <summary>
    /// Left empty so filth does nothing when the final scare swirl starts.
    /// </summary>
    public override void StartFinalScareSwirl(float height)
    {
    }

    private void HandleBottleCrashedOnFilthEvent(ItemBehaviour item)
    {
        if(BuildGraph.instance.AreNeighbors(transform.position, item.transform.position,
            1))
        {
            Crumble();
        }
    }

    public void Crumble()
    {
        // The collider is removed before DynamicScan, so the rescan treats the puddle's spot as
        // passable while it shrinks.
        Destroy(GetComponent<BoxCollider>());
        BuildGraph.instance.DynamicScan();
        b_crumbling = true;
    }

    public override void FixedUpdate()
    {
        base.FixedUpdate();

        if(b_crumbling)
        {
            // Every axis shrinks by deltaTime per step; starting from scale 1 with deltaTime 0.02,
            // it takes 50 steps.
            transform.Find("puddle").localScale -= Vector3.one * Time.deltaTime * 1.0f;
    		
            // Destroying when any axis reaches zero or below stops the scale from going negative.
            if(transform.Find("puddle").localScale.x <= 0 || transform.Find("puddle").localScale.y <= 0 || transform.Find("puddle").localScale.z <= 0)
                Destroy(this.gameObject);
        }
    }
}
