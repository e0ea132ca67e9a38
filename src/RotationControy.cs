/*
 * Spins its object at per-axis rates in degrees per second, adding rate times frame time to the
 * local Euler angles each frame. When all three rates are zero it leaves the rotation untouched.
 */
using UnityEngine;

public class RotationControy : MonoBehaviour {

    public float rotationX;
    public float rotationY;
    public float rotationZ;

    // Update is called once per frame
    void Update () {
        if (rotationX == 0 && rotationY == 0 && rotationZ == 0) {
            return;
        }
        Vector3 currentRotation = transform.localEulerAngles;
        float deltatime = Time.deltaTime;
        transform.localEulerAngles = new Vector3(currentRotation.x + (deltatime * rotationX), currentRotation.y + (deltatime * rotationY), currentRotation.z + (deltatime * rotationZ));
    }
}
