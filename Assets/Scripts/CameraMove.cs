/*
 * Bundles the settings for one camera move into a value type: focus, duration, an excluded object,
 * a camera, an event name and a wait time.
 */
using UnityEngine;

public struct CameraMove
{
	public CameraMove(GameObject focus, float duration, GameObject exclusion, Camera camposition, string camevent, float waitTime)
	{
		this.focus = focus;
		this.duration = duration;
		this.exclusion = exclusion;
		// The camposition argument is stored in the camera field.
		this.camera = camposition;
		this.camevent = camevent;
		this.waitTime = waitTime;
	}
	
	public GameObject focus;

	public float duration;

	public GameObject exclusion;

	public Camera camera;

	public string camevent;

	public float waitTime;
}
