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
		GameObject particle = Instantiate (Resources.Load ("Prefabs/Particles/DoodadParticles/SingleFireCrackerExplosion"), transform.position, Quaternion.Euler(270,0,0)) as GameObject;
		// Parented so every blast is destroyed along with this object.
		particle.transform.parent = transform;
		m_crackersexploded++;
		m_stopwatch.Start(false);
	}

	void Update()
	{
		m_stopwatch.Update ();
		// Start fires one blast, so this allows ten more: eleven in all, about 0.1 s apart.
		if (m_crackersexploded <= 10)
		{
			if (m_stopwatch.RetrieveTimeElapsed() >= 0.1f)
			{
				SpawnFireCrackerExplosion();
			}
		}
		else
		{
			if (m_stopwatch.RetrieveTimeElapsed() >= 5)
			{
				GameObject.Destroy(this.gameObject);
			}
		}
	}
}
