using UnityEngine;

/// <summary>
/// A timer driven by its owner: it only advances when the owner calls Update, by Time.deltaTime,
/// so an owner that stops calling Update (for example while FROZEN) pauses it.
/// </summary>
public class StopWatch
{
	#region variables

	private float m_elapsed;
	private bool b_running;

	#endregion

	#region Control

	/// <summary>
	/// Restarts from 0 and runs. No caller shows a meaning for the flag, so it changes nothing.
	/// </summary>
	public void Start(bool flag = false)
	{
		m_elapsed = 0.0f;
		b_running = true;
	}

	/// <summary>
	/// Stops and clears, so a stopped watch reads 0 until it is started again (CobwebBehaviour and
	/// DrinkTableBehaviour fire once, then stop the watch).
	/// </summary>
	public void Stop()
	{
		m_elapsed = 0.0f;
		b_running = false;
	}

	/// <summary>
	/// Back to 0; a running watch keeps running, a stopped one stays stopped.
	/// </summary>
	public void Reset()
	{
		m_elapsed = 0.0f;
	}

	/// <summary>
	/// Adds this frame's Time.deltaTime while running.
	/// </summary>
	public void Update()
	{
		if(b_running)
		{
			m_elapsed += Time.deltaTime;
		}
	}

	#endregion

	#region Queries

	/// <summary>
	/// Seconds counted since the last Start or Reset.
	/// </summary>
	public float RetrieveTimeElapsed()
	{
		return m_elapsed;
	}

	/// <summary>
	/// True when never started or stopped.
	/// </summary>
	public bool IsPaused()
	{
		return !b_running;
	}

	#endregion
}
