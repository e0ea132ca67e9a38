/*
 * Spins the object around its local z axis by nSpeed degrees per second.
 */
using UnityEngine;

public class AngleAnima : MonoBehaviour
{
    public float nSpeed = 5;
    void Start()
    {

    }

    void Update()
    {
        transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, transform.localEulerAngles.z + Time.deltaTime * nSpeed);
    }
}
