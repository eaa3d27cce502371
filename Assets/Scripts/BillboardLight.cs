/*
 * Each frame, turns this object toward the main camera, but only horizontally.
 */
using UnityEngine;

public class BillboardLight : MonoBehaviour {
    public virtual void Update() {
        Vector3 direction = Camera.main.transform.position - this.transform.position;
        // Dropping height keeps it upright instead of tilting toward the camera.
        direction.y = 0;
        this.transform.rotation = Quaternion.LookRotation(direction);
    }
}
