/*
 * Spins a kinematic body at angleSpeed degrees per second of the shared obstacle clock. It either
 * sets the angle directly or, without the own-pivot option, steps the body around its mesh bounds
 * centre by the change since the last physics step.
 */
using UnityEngine;

public class RotateObstacleContinuous : MonoBehaviour
{
    Transform fakePivot;
    Rigidbody2D rigidBody;
    float lastRotation; float lastObstacleTime;
    public float angleSpeed = 45f;
    public bool rotateAroundPivot = true;
    bool wasAwake;
    Vector3 startpos;

    void Awake()
    {
        rigidBody = GetComponent<Rigidbody2D>();
        if (rigidBody == null)
        {
            rigidBody = gameObject.AddComponent<Rigidbody2D>();
            rigidBody.isKinematic = true;
        }
        startpos = transform.localPosition;

        if (!rotateAroundPivot)
        {
            fakePivot = new GameObject().transform;
            fakePivot.parent = transform;
            fakePivot.position = GetComponent<MeshRenderer>().bounds.center;
        }
        wasAwake = true;
    }

    /// <summary>
    /// Rebuilds the pose for the current clock: the rotation is cleared, the start position
    /// restored, and one turn made around the pivot by the clock angle, which becomes the baseline
    /// for the next delta.
    /// </summary>
    void Restart()
    {
        transform.rotation = Quaternion.identity; // for the centered (not local) pivot   
        transform.localPosition = startpos;
        float angle = (ObstaclesTime.time * angleSpeed) % 360;
        this.transform.RotateAround(fakePivot.position, Vector3.forward, angle);
        lastRotation = angle;
    }

    void OnEnable()
    {
        // Restart reads fakePivot, which exists only without the own-pivot option.
        if (wasAwake && !rotateAroundPivot)
        {
            Restart();
        }
    }

    void FixedUpdate()
    {
        float actualRotation = (ObstaclesTime.time * angleSpeed) % 360;
        // At the 360 wrap the delta jumps: 355 to 2 gives -353, which as a quaternion turn equals
        // +7.
        float angleDelta = (actualRotation - lastRotation);

        if (fakePivot != null)
        {
            RotateRigidBodyAroundPointBy(rigidBody, fakePivot.position, Vector3.forward, angleDelta);
        }
        else
        {
            rigidBody.MoveRotation(actualRotation); 
        }
        lastRotation = actualRotation;
        lastObstacleTime = ObstaclesTime.time;
    }

    public void RotateRigidBodyAroundPointBy(Rigidbody2D rb, Vector3 origin, Vector3 axis, float angle)
    {
        var q = Quaternion.AngleAxis(angle, axis); // Rotate object    
        rb.MovePosition(q * (rb.transform.position - origin) + origin); // Move back to position
        rb.MoveRotation((rb.transform.rotation * q).eulerAngles.z);
    }
}
