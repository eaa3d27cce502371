/*
 * Animates a background figure that, on Start, randomly either cowers facing backwards or patrols
 * between two waypoints, overwriting the inspector choice. While patrolling, FixedUpdate steps it
 * toward the current waypoint and turns it to the other one once it is within 0.2. It can also
 * show floating text and spawn a floating skull attached to itself.
 */
using UnityEngine;

public class FakeCharacterBehaviour : MonoBehaviour {
	public enum FakeActorType{
		cowering  = 0,
		patrolling = 1		
	}
	
	public GameObject waypoint1;
	GameObject currentGoal;
	public GameObject waypoint2;
	
	public FakeActorType type = FakeActorType.patrolling;
	
	public float moveSpeed = 3.0f;
	string currentanimation = "Dash";
	
	void Start(){
		// The integer Random.Range(1,3) returns 1 or 2, so each case is equally likely: 1 gives
		// cowering (0) and 2 gives patrolling.
		type = (FakeActorType)(Random.Range(1,3) ==1 ? 0:1);
		if(type == FakeActorType.patrolling){
			currentGoal = waypoint1;
			transform.LookAt(currentGoal.transform.position);
			setAnimation("Dash");
		}else{
			transform.localEulerAngles = new Vector3(0,180,0);
			setAnimation("Cower");
		}
	}
	
	public virtual void setAnimation(string animationname){
		GetComponent<Animator>().SetBool(animationname,true);
		currentanimation = animationname;
	}
	/// <summary>
	/// This clears the bool of the last animation set and then records "Walk", so a later call
	/// would clear "Walk".
	/// </summary>
	public virtual void stopAnimation(){
		GetComponent<Animator>().SetBool(currentanimation,false);
		currentanimation = "Walk";
	}
	
	void SwapWaypoints(){
		if(currentGoal == waypoint1){
			currentGoal = waypoint2;
		}else{
			currentGoal = waypoint1;
		}
		transform.LookAt(currentGoal.transform.position);
	}
	
	public virtual void FixedUpdate () {
		switch(type){
		case FakeActorType.cowering:
		break;
		case FakeActorType.patrolling:
		// Inside FixedUpdate, Time.deltaTime is the fixed step, so a speed of 3 at a 0.02 step
		// moves 0.06 per tick.
		float step = moveSpeed * Time.deltaTime;
		transform.position = Vector3.MoveTowards(transform.position,currentGoal.transform.position,step);
		if(Vector3.Distance(transform.position,currentGoal.transform.position)<=0.2f){
			SwapWaypoints();
		}
		break;
		}
	
	}
	
	public void DisplayFloatingText(string Message){
        GameManager.instance.GetComponent<FloatingTextManager>().CreateFloatingTextBox(this.gameObject, Message, GLOBALS.CHARACTERFLOATINGTEXTTIMEPERCHAR, Color.white);
	}
     
	public virtual void SpawnFloatingSkull()
	{
		// The skull is parented at local origin with zero rotation, so it follows the figure.
		GameObject skullTemp = Instantiate(Resources.Load("Prefabs/Doodads/FloatingSkull")) as GameObject;
		skullTemp.name = "FloatingSkull";
		skullTemp.transform.parent = transform;
		skullTemp.transform.localEulerAngles = Vector3.zero;
		skullTemp.transform.localPosition = Vector3.zero;
		skullTemp.GetComponent<FloatingSkullBehaviour>().Init(HUDBehaviour.HUDSkullType.normal,this.gameObject,true);
	}

	public virtual void AE_AnimationEnded(string animationName){
	}
}
