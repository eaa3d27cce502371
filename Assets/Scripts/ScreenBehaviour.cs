/*
 * A folding screen that toggles between folded and unfolded when tapped at a high enough ghost
 * level. Each change resizes the box collider, plays the matching animation and clip, and fires
 * the screen-toggled event. Start applies the state set in the inspector: an unfolded screen goes
 * through Unfold silently, and a folded one only gets its collider sized.
 */
using UnityEngine;
using System.Linq.Expressions;

public class ScreenBehaviour : ItemBehaviour
{
	public enum ChinaScreenType
	{
		normal,
		boss
	}
	
	public enum ChinaScreenState
	{
		unfolded,
		folded
	}
	
	public ChinaScreenState state;
	public ChinaScreenType type;
	
	private Transform mesh;
	
	
	public override void Start()
	{
		base.Start();
		
		mesh = transform.FindChild("screen");
		
		if (state == ChinaScreenState.unfolded)
		{
			// The state is flipped to folded first because Unfold returns early when the screen is
			// already unfolded. The false argument keeps the setup silent, though the toggle event
			// still fires.
			state = ChinaScreenState.folded;
			Unfold(false);
		}
		else
		{
			ChangeCollider(state);
		}
	}
	
	
	public override void OnTap()
	{
		if (Level > GameManager.instance.level.ghostLevel)
			return;
		
		base.OnTap();
		
		DoTapGhostParticles();
		switch(state)
		{
		case ChinaScreenState.unfolded:
			Fold ();
			break;
		case ChinaScreenState.folded:
			Unfold();
			break;
		}
	}
	
	public void Unfold(bool doSoundClip = true)
	{
        if (state == ChinaScreenState.unfolded)
            return;

		ChangeCollider(ChinaScreenState.unfolded);
		PlayAnimation("close", -1, true, 1);
		state = ChinaScreenState.unfolded;

        if (doSoundClip)
            GameManager.instance.PlayClip(GLOBALS.CHINASCREENUNFOLDCLIP);

        GameEventManager.TriggerScreenToggled(this);
	}	
	
	public void Fold(bool doSoundClip = true)
	{
		if (state == ChinaScreenState.folded)
			return;

        //open
		ChangeCollider(ChinaScreenState.folded);
		PlayAnimation("open", -1, true, 1);
		state = ChinaScreenState.folded;

        if (doSoundClip)
            GameManager.instance.PlayClip(GLOBALS.CHINASCREENFOLDCLIP);

        GameEventManager.TriggerScreenToggled(this);
	}
	
	private void ChangeCollider(ChinaScreenState newscreenstate)
	{
		float newsize = 1;
		float newcenter = 0.5f;
		// Folded gives a collider 1 wide centred at x 0.5. Unfolded gives one 2 wide centred at x
		// 0.
		if (newscreenstate == ChinaScreenState.unfolded)
		{
			newsize = 2;
			newcenter = 0;
		}
		((BoxCollider)collider).size = new Vector3(newsize,1,1);
		((BoxCollider)collider).center = new Vector3(newcenter,.5f,0);
	}

    public override void DoIdleShake() { }
	
	/// <summary>
	/// Folded halves the X scale of the "screen" child and moves it to local x -0.5. Unfolded
	/// restores scale 1 at x 0.
	/// </summary>
	private void ChangeMesh(ChinaScreenState newscreenstate)
	{
		float newsize = 0.5f;
		float newpos = -.5f;
		if (newscreenstate == ChinaScreenState.unfolded)
		{
			newsize = 1;
			newpos = 0;
		}
		mesh.localScale = new Vector3(newsize,1,1);
		mesh.localPosition = new Vector3(newpos,-.5f,0);
	}
}
