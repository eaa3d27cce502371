/*
 * Places an effect one unit from the main camera toward center, facing the camera, then grows it
 * each frame until deathTime. Init must be called first, because Update does nothing while the
 * stopwatch is null.
 */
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
		Vector3 cameraPosition = Camera.main.transform.position;
		Vector3 centerPosition = center.transform.position;
		Vector3 dir = Vector3.Normalize(centerPosition - cameraPosition);
		
		transform.position = cameraPosition + (dir * 1.0f);
		transform.LookAt(cameraPosition);
		
		m_stopwatch = new StopWatch();
		m_stopwatch.Start(false);
	}
	
	void Update ()
	{
		if(m_stopwatch != null)
		{
			// Growth is added once per frame, so the final size depends on the frame rate.
			transform.localScale += growSpeed;
			
			m_stopwatch.Update();
			
			if(m_stopwatch.RetrieveTimeElapsed() >= deathTime)
			{
				Destroy(gameObject);
			}
		}
	}
}
