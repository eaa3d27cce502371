/*
 * Fires the level camera animator's "Cam3" trigger the first time a character enters this
 * collider.
 */
using UnityEngine;

public class CameraTriggerBehaviour : MonoBehaviour
{
    private bool triggeredCamera = false;

	public void OnTriggerEnter(Collider collider)
	{
		if (!triggeredCamera && collider.GetComponent<CharacterBehaviour>() != null) {
            GameManager.instance.level.cameramgr.GetComponent<Animator>().SetTrigger("Cam3");
            this.triggeredCamera = true;
        }
	}
}
