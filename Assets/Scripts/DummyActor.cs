/*
 * Animation-event hooks: an overridable end-of-animation callback, and one that spawns the fire
 * explosion at FireParticlePosition.
 */
using UnityEngine;

public class DummyActor : MonoBehaviour
{
	public virtual void AE_AnimationEnded(string animationName)
	{
		
	}

	public void AE_ActivateFireParticleEffect()
	{
		Vector3 pos = GameObject.Find("FireParticlePosition").transform.position;
		
		Instantiate(Resources.Load("Prefabs/Particles/fireExplosionBase"), pos, Quaternion.identity);
	}


}
