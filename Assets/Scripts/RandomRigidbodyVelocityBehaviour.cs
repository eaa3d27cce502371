using UnityEngine;

// This script is attached to every singing item in order to give them a randomized
// rigidbody velocity on every collision
public class RandomRigidbodyVelocityBehaviour : MonoBehaviour 
{	
	public float Force = 100.0f;
	public float radius = 10.0f;
	
	//Count of values, so we can control the physics
	private int timescollided = 0;
	
	//Maximum number of collisions that still receive a force
	public float maxnumberofcollisions = 3.0f;
	
	private Vector3 explosionOrigin
	{
		get{
			Vector3 start = transform.position;
			// This gives 1 or 2 with equal odds. The blast origin is one unit ahead of or behind
			// the item.
			Vector3 direction = (Random.Range(1, 3) == 1) ? this.transform.forward : -this.transform.forward;
			float distance = 1.0f;
			return start + (direction.normalized * distance);
		}
	}
	
	//Force is applied on each collision until the maximum number of collisions is reached.
	private void OnCollisionEnter(Collision collision)
	{
		// With the default of 3, only the first three collisions get a push.
		if (timescollided >= maxnumberofcollisions){
			return;
		}
    	// 200 is the upwards modifier.
    	this.rigidbody.AddExplosionForce(Force, explosionOrigin, radius, 200.0f);
		timescollided++;
	}
}
