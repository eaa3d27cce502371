using UnityEngine;

/// <summary>
/// TRANSFORM ROTATOR BEHAVIOUR
/// 
/// Keeps the transforming world object rotating.
/// You decide which axis it will rotate around.
/// You decide the speed at which it rotates and
/// if you want it to rotate clockwise or couter clockwise.
/// Level - all
/// </summary>
public class TransformRotatorBehaviour : MonoBehaviour {

    /// <summary>
    /// Rotation rotation speed, designer can change this from the inspector
    /// </summary>
    public float RotationSPeed = 10;

    public bool RotateY = false;
    public bool RotateX = false;
    public bool RotateZ = false;

    public bool InvertAxis = false;

    /// <summary>
    /// Update world object rotation every frame only if... rotates based on what is in Y, X, Z
    /// (which axis you want this object to rotate around) and in what direction because
    /// the Invert Axis boolean has to be set to true.
    /// Rotation speed is base on number of frames that go by fast the object will spin.
    /// </summary>
    void Update()
    {
        float x = RotateX == true ? Time.deltaTime * RotationSPeed : 0;
        float y = RotateY == true ? Time.deltaTime * RotationSPeed : 0;
        // Speed is in degrees per second, e.g. 10 with a 0.02 s frame turns 0.2 degrees.
        float z = RotateZ == true ? Time.deltaTime * RotationSPeed : 0;

        // This reverses every enabled axis together. A single axis cannot be flipped alone.
        if (InvertAxis == true)
        {
            x = -x;
            y = -y;
            z = -z;
        }

        transform.Rotate(new Vector3(x, y, z));
    }

}
