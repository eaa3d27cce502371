// Stand-in for the FingerGestures input asset (its Unity touch/mouse back end cannot run here): one finger,
// the mouse's button 0, reported through the asset's static OnFingerDown / OnFingerUp events.
using UnityEngine;

/// <summary>
/// Put on a kept object; each Update turns mouse button 0 into finger 0 going down and up.
/// </summary>
public class FingerGestures : MonoBehaviour
{
	public delegate void FingerDownEventHandler(int fingerIndex, Vector2 fingerPos);
	public delegate void FingerUpEventHandler(int fingerIndex, Vector2 fingerPos, float timeHeldDown);

	public static event FingerDownEventHandler OnFingerDown;
	/// <summary>timeHeldDown is in seconds since the finger went down.</summary>
	public static event FingerUpEventHandler OnFingerUp;

	bool b_fingerDown;
	float m_downTime;

	void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			b_fingerDown = true;
			m_downTime = Time.time;
			if (OnFingerDown != null)
			{
				OnFingerDown(0, Input.mousePosition);
			}
		}
		if (Input.GetMouseButtonUp(0) && b_fingerDown)
		{
			b_fingerDown = false;
			if (OnFingerUp != null)
			{
				OnFingerUp(0, Input.mousePosition, Time.time - m_downTime);
			}
		}
	}
}
