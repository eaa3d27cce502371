/*
 * Sizes the pointer's child particle systems and trail in proportion to the main camera's field of
 * view against m_standardFOV, and switches those effects for item hover and input lock. Each
 * method looks up the children "fireMid", "ClickParticles" and "GhostLoop" by name and recomputes
 * sizes from the current field of view on every call.
 */
using UnityEngine;

public class MousePointerBehaviour : MonoBehaviour {
	
	public float m_FireMidStandardSize = 0.05f;
	public float m_ClickStandardSize = 0.0075f;
	public float m_TrailStandardSize = 0.05f;
	public float m_standardFOV = 65.0f;
	
	// Use this for initialization
	void Start () {
		AdjustSize();
	}
	
	public void AdjustSize()
	{
		float currentFOV = Camera.main.fieldOfView;
		
		Transform ExorcismEffect = transform.Find("fireMid");
		Transform ClickEffect = transform.Find("ClickParticles");
		Transform Ghostloop = transform.Find("GhostLoop");
		
		ParticleSystem ExorcismParticle = ExorcismEffect.GetComponent<ParticleSystem>();
		ParticleSystem ClickParticles = ClickEffect.GetComponent<ParticleSystem>();
		ParticleSystem Ghostloopparticle = Ghostloop.GetComponent<ParticleSystem>();
		
		// Size scales linearly with FOV: at 65 the fire gets 0.05, at 130 it gets 0.1.
		ExorcismParticle.startSize = currentFOV * m_FireMidStandardSize / m_standardFOV;
		ClickParticles.startSize = currentFOV * m_ClickStandardSize / m_standardFOV;
		// The ghost loop is sized at twice the fire size.
		Ghostloopparticle.startSize = currentFOV * m_FireMidStandardSize * 2 / m_standardFOV;
		
		// Scale the trail to the field of view
		GetComponent<TrailRenderer>().startWidth = currentFOV * m_TrailStandardSize / m_standardFOV;
		// Trail tapers to a fifth of its start width; with the defaults at FOV 65 that is 0.05 to
		// 0.01.
		GetComponent<TrailRenderer>().endWidth = GetComponent<TrailRenderer>().startWidth / 5f;
	}
	
	public void DoClickParticles()
	{
		Transform child = transform.Find("ClickParticles");
		ParticleSystem particle = child.GetComponent<ParticleSystem>();
		// Emits a one-off burst of 300 particles.
		particle.Emit(300);
	}
	
	public void ToggleItemMouseOverEffect(bool toggle)
	{
		float currentFOV = Camera.main.fieldOfView;
		// Exorcism effect
		Transform exorcismEffect = transform.Find("fireMid");
		ParticleSystem exorcismParticle = exorcismEffect.GetComponent<ParticleSystem>();
		// Hovering doubles the fire size; turning it off returns it to the standard size for the
		// current FOV.
		float size = toggle ? m_FireMidStandardSize*2f : m_FireMidStandardSize;
		exorcismParticle.startSize = (currentFOV * size) / m_standardFOV;
		
		// Ghost around mouse
		Transform ghostLoop = transform.Find("GhostLoop");
		ParticleSystem ghostLoopParticle = ghostLoop.GetComponent<ParticleSystem>();
		if(toggle)
		{	
			ghostLoopParticle.Play();
		}
		else
		{
			ghostLoopParticle.Stop();
		}
	}
	
	/// <summary>
	/// Locking input hides the trail, deactivates the ghost loop object and shrinks the fire to 30
	/// percent; unlocking restores the standard size, not a hover size.
	/// </summary>
	public void ToggleInputLockedEffects(bool toggle)
	{
		float currentFOV = Camera.main.fieldOfView;
		// Exorcism effect
		Transform exorcismEffect = transform.Find("fireMid");
		ParticleSystem exorcismParticle = exorcismEffect.GetComponent<ParticleSystem>();
		
		// Trail
		GetComponent<TrailRenderer>().enabled = !toggle;
		
		// Ghost around mouse
		transform.Find("GhostLoop").gameObject.SetActive(!toggle);
		
		// Smaller
		float size = toggle ? m_FireMidStandardSize * 0.3f : m_FireMidStandardSize;
		exorcismParticle.startSize = (currentFOV * size) / m_standardFOV;
	}
}
