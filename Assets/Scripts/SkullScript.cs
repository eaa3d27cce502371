using UnityEngine;

/* Script used for handling the skull corresponding to its animations */
public class SkullScript : MonoBehaviour {
	
	private bool b_singing = false;	// If the skull is singing
	
	private StopWatch watch = new StopWatch();
	private float noteduration = 1.5f;	// How long each note is played
	
	public void SingNote(string note){
	}
	
	/// <summary>
	/// When the note time has run out, ends the singing and signals the HUD once.
	/// </summary>
	void FixedUpdate () {
		if(b_singing)
		{	
			watch.Update();
			if(watch.RetrieveTimeElapsed() >= noteduration)
			{
				// Done singing
				b_singing = false;
				
				// Send signal that we're done singing
				GameEventManager.TriggerHUDSkullHasFinishedSinging();
			}
		}
	}
	
	public void PlayLoopAnimation(string animationname){
		
		 Animation anim = GetComponent<Animation>();
		
		// Loop animation
		anim.wrapMode = WrapMode.Loop;
		
		// Play animation
		anim.Play(animationname);
	} 
	
	public void PlayAnimation(string animationname){

		b_singing = true;
		// Restarts the timer so each note lasts noteduration, 1.5 seconds.
		watch.Start(true);
		GetComponent<Animation>().Play(animationname);
	}
	
	public void SetTexture(HUDBehaviour.HUDSkullType type)
	{
		// The material is looked up by the skull type's name.
		transform.Find("R:jaw").renderer.material = Resources.Load(GLOBALS.SKULLMATERIALPATH+type) as Material;
		transform.Find("R:jaw").Find("R:pSphere6").renderer.material = Resources.Load(GLOBALS.SKULLMATERIALPATH+type) as Material;
		transform.Find("R:skull1").renderer.material = Resources.Load(GLOBALS.SKULLMATERIALPATH+type) as Material;
	}
}
