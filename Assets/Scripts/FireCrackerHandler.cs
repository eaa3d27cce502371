/*
 * Plays a firecracker burst by spawning particle effects as children of this object at a repeat
 * interval, then destroys the object once its stopwatch reaches the total time.
 */
using UnityEngine;

public class FireCrackerHandler : MonoBehaviour 
{

	int m_crackersexploded = 0;
	StopWatch m_stopwatch = new StopWatch();

	void Start()
	{
		SpawnFireCrackerExplosion();
	}
	
	void SpawnFireCrackerExplosion()
	{
		GameObject particle = Instantiate (Resources.Load (GLOBALS.FIRECRACKERSINGLEPARTICLE), transform.position, Quaternion.Euler(270,0,0)) as GameObject;
		particle.transform.parent = transform;
		m_crackersexploded++;
		m_stopwatch.Start(false);
	}

	void Update()
	{
		m_stopwatch.Update ();
		// Because the check is <=, one extra burst fires: with a limit of 3, spawns happen at
		// counts 1 to 4.
		if (m_crackersexploded <= GLOBALS.FIRECRACKEREXPLOSIONNUMBER)
		{
			if (m_stopwatch.RetrieveTimeElapsed() >= GLOBALS.FIRECRACKERREPEATTIME)
			{
				SpawnFireCrackerExplosion();
			}
		}
		else
		{
			if (m_stopwatch.RetrieveTimeElapsed() >= GLOBALS.FIRECRACKERTOTALTIME)
			{
				GameObject.Destroy(this.gameObject);
			}
		}
	}
}
