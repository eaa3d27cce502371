using UnityEngine;

/// <summary>
/// Destroys its GameObject once duration seconds have passed (the fight cloud of
/// CharacterBehaviour.GetBeatenUp).
/// </summary>
public class TimedLifeHandler : MonoBehaviour
{
	public float duration = 1.0f;

	private StopWatch m_stopwatch = new StopWatch();

	void Start()
	{
		// duration is set right after AddComponent, so the count starts here.
		m_stopwatch.Start();
	}

	void Update()
	{
		m_stopwatch.Update();
		if(m_stopwatch.RetrieveTimeElapsed() >= duration)
		{
			Destroy(gameObject);
		}
	}
}
