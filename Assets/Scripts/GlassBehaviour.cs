/*
 * Tracks a glass item's damage through the intact, cracked and broken stages. Damage comes from
 * character screams, which it listens for while enabled, or from direct DamageGlass calls. A hit
 * at resilience 1 crumbles it: the glass becomes walkable, the build graph is rescanned, its box
 * collider is removed and it is announced as destroyed. A hit at any other resilience cracks it
 * instead. Animation calls go to every child that has an Animation component.
 */
using UnityEngine;

public class GlassBehaviour : ItemBehaviour
{
	
	public enum GlassStage
	{
		intact, cracked, broken
	}
	
	/// <summary>
	/// Once this is broken, HandleCharScream and DamageGlass return early, so later damage does
	/// nothing.
	/// </summary>
	public GlassStage stage;
	public int m_resilience = 1;
	
	public override void Start()
	{
		// Glass that starts with resilience 1 already shows the cracked material, since the next
		// hit breaks it.
		if (m_resilience == 1)
		{
			SwapCrackedMaterial();
		}
	}
	
	public override void OnEnable()
	{
        base.OnEnable();
        // The handler is added here and removed in OnDisable, so disabled glass ignores screams.
        GameEventManager.CharScreamEvent += HandleCharScream;
    }

    public override void OnDisable()
    {
        base.OnDisable();
        GameEventManager.CharScreamEvent -= HandleCharScream;
    }

	private void HandleCharScream (CharacterBehaviour character)
	{
		if(stage == GlassStage.broken) {
			// Already broken so do nothing
			return;
		}
		
		Vector3 closestPoint = collider.ClosestPointOnBounds(character.transform.position);
		// Screams break or crack glass when the character is within 2 units of its bounds.
		if (Vector3.Distance (closestPoint, character.transform.position) <= 2) {
			DamageGlass();
		}	
	}
	
	public void DamageGlass()
	{
		if(stage == GlassStage.broken) {
			// Already broken so do nothing
			return;
		}
		
		// Resilience 1 breaks the glass; any other value cracks it and lowers resilience by one,
		// never below 1.
		switch (m_resilience)
		{
		case 1:
			Crumble();
			break;
		default:
			CrackGlass();
			break;
		}
	}
	
	public void CrackGlass()
	{
		// For example, resilience 3 becomes 2 on the first hit and 1 on the second, and the third
		// hit crumbles it. A value of 0 is raised to 1.
		m_resilience = Mathf.Max(1, m_resilience - 1);
		
		stage = GlassStage.cracked;
		GameManager.instance.PlayClip(GLOBALS.GLASSCRACKCLIP);
		SwapCrackedMaterial();
	}
	
	public void SwapCrackedMaterial()
	{
		// Only the children of each panel get the material. The renderers on the direct children
		// are left as they are.
		Material mat = Resources.Load("Models/Items/Materials/crackedglass") as Material;
		
		foreach(Transform panel in transform)
		{
			foreach(Transform child in panel)
			{
				if (child.renderer != null)
					child.renderer.material = mat;
			}
		}
		
	}
	
	public void Crumble()
	{
		PlayAnimation("crumble");
		GameManager.instance.PlayClip(GLOBALS.GLASSCRUMBLECLIP);
		// The glass is marked walkable before the rescan so the new graph can route paths through
		// it.
		b_walkable = true;
		stage = GlassStage.broken;
		BuildGraph.instance.DynamicScan();
		Destroy (GetComponent<BoxCollider>());
		GameEventManager.TriggerItemDestroyed(this);
	}
	
	public override void ShowClickableEffect(bool isBW)
	{
		// Do nothing
	}
	
	public override void PlayAnimation(string animationname, float duration = -1f, bool gestureslocked = true, float speed = 1f)
	{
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

    /// <summary>
    /// Stops only the named clip on each child. Other clips keep playing.
    /// </summary>
    public override void stopAnimation(string oldanimation)
    {
		foreach(Transform child in transform)
		{
			Animation animation = child.GetComponent <Animation>();
			
			if(animation == null)
			{
				continue;
			}
			
			animation.Stop (oldanimation);
		}
    }
}
