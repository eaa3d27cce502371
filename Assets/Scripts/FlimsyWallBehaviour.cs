/*
 * A wall that crumbles when a powder keg explodes on a neighbouring grid cell. Crumbling spawns
 * particles, removes the box collider, makes the cell walkable, rescans the graph and raises
 * destroyed events. The crumble sound is shared through static fields so overlapping crumbles
 * start it once. FixedUpdate clears the shared flag once this wall's stopwatch passes three times
 * the clip length.
 */
using UnityEngine;

public class FlimsyWallBehaviour : ItemBehaviour
{
	private StopWatch m_watch = new StopWatch();
	/// <summary>
	/// This flag is shared by every wall; while it is true, PlayCrumblingSound does nothing.
	/// </summary>
	public static bool playingCrumblingSound = false;
    public static float crumblingSoundDuration = 15f;
    public static void PlayCrumblingSound()
    {
        if(playingCrumblingSound){
            return;
        }
        
        // The clip length returned by PlayClip sets when FixedUpdate clears the flag.
        crumblingSoundDuration = GameManager.instance.PlayClip(GLOBALS.FLIMSYWALLCRUMBLECLIP);
        playingCrumblingSound = true;
    }
    
	public override void OnEnable()
	{
        base.OnEnable();
	}
	
	public override void OnDisable()
	{
        base.OnDisable();
	}
	
	/// <summary>
	/// Left empty so this wall never shows a clickable effect.
	/// </summary>
	public override void ShowClickableEffect(bool isBW)
	{
		// Do nothing
	}
	
	public override void HandleExplosion(ItemBehaviour powderkeg)
	{
		if (BuildGraph.instance.AreNeighbors(powderkeg.gameObject, gameObject, 1))
		{
			Explode (GLOBALS.FLIMSYWALLPARTICLE);
			Crumble();
		}
	}
	
	public void Crumble()
	{
		PlayCrumblingSound();

		m_watch.Start(false);
		GameEventManager.TriggerFlimsyWallDestroyed(this);
		GameEventManager.TriggerItemDestroyed(this);
		Destroy (GetComponent<BoxCollider>());
		PlayAnimation("crumble");
		// Marking the wall walkable and rescanning lets pathfinding route through the rubble.
		b_walkable = true;
		BuildGraph.instance.DynamicScan();
		
		// Don't work properly otherwise.
		if (transform.position.y > 0)
		{
			transform.position = new Vector3(transform.position.x, 0, transform.position.z);
		}
	}
	
	public override void PlayAnimation(string animationname, float duration = -1f, bool gestureslocked = true, float speed = 1f)
	{
		// The clip plays on each child whose Animation has it, and other children are skipped. A
		// positive duration scales speed to fit: a 2-second clip with duration 0.5 plays at speed
		// 4.
		foreach(Transform child in transform)
		{
			Animation animation = child.GetComponent <Animation>();
			
			if(animation == null)
			{
				continue;
			}
			
			if(animation[animationname] == null)
			{	
				continue;
			}

			if (duration > 0) {
				animation[animationname].speed = animation[animationname].length/duration;
			} else {
				animation[animationname].speed = 1.0f;
			}
			
			animation.Play(animationname);
		}
	}
	
	public override void stopAnimation()
	{
		foreach(Transform child in transform)
		{
			Animation animation = child.GetComponent <Animation>();
			
			if(animation == null)
			{
				continue;
			}
			
			animation.Stop ();
		}
	}

	public override void FixedUpdate()
	{
		base.FixedUpdate();

        if(FlimsyWallBehaviour.playingCrumblingSound)
        {
            m_watch.Update();
            if(m_watch.RetrieveTimeElapsed() >= FlimsyWallBehaviour.crumblingSoundDuration * 3f)
            {
                FlimsyWallBehaviour.playingCrumblingSound = false;
                m_watch.Stop();
            }
        }
	}
}
