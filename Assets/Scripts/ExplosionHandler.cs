/*
 * Trigger handler that does nothing unless a subclass overrides OnTriggerEnter.
 */
using UnityEngine;

public class ExplosionHandler : MonoBehaviour
{
	public virtual void OnTriggerEnter(Collider collider)
	{
	}
}
