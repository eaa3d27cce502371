using UnityEngine;

public class ShockwaveBehaviour : MonoBehaviour
{
	public Vector3 growSpeed = new Vector3(0.005f, 0.005f, 0.0f);
	public float deathTime = 1.0f;
	public GameObject center;
	private StopWatch m_stopwatch;
	
	void Start ()
	{
	}
	
	public void Init()
	{
		Vector3 pos = Camera.main.transform.position;
		Vector3 camPos = center.transform.position;
		Vector3 dir = Vector3.Normalize(camPos - pos);
		
		transform.position = pos + (dir * 1.0f);
		transform.LookAt(pos);
		
		m_stopwatch = new StopWatch();
		m_stopwatch.Start(false);
	}
	
	void Update ()
	{
		// Nothing grows or expires until Init has run.
		if(m_stopwatch != null)
		{
			// Growth is added per frame, so the final size depends on the frame rate.
			transform.localScale += growSpeed;
			
			m_stopwatch.Update();
			
			if(m_stopwatch.RetrieveTimeElapsed() >= deathTime)
			{
				Destroy(gameObject);
			}
		}
	}
}
