using UnityEngine;

[System.Serializable]
public class BillboardLight : MonoBehaviour {
    public BillboardLight() {
    }
    public virtual void Update() {
        UnityEngine.Vector3 direction = UnityEngine.Camera.main.transform.position - this.transform.position;
        // Zeroing y keeps the rotation around the vertical axis only, so the sprite stays upright.
        direction.y = 0;
        this.transform.rotation = UnityEngine.Quaternion.LookRotation(direction);
    }
    public virtual void Main() {
    }
}
