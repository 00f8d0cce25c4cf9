/*
 * Spins this object about its local z axis by a fixed step each frame.
 */
using UnityEngine;

public class rotate : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
        Vector3 localEulerAngles = this.transform.localEulerAngles;
        // The step is per frame, not per second, so speed depends on frame rate: 60 fps gives 120
        // degrees a second.
        localEulerAngles.z += 2f;
        this.transform.localEulerAngles = localEulerAngles;
    }
}
