/*
 * Turns a kinematic body in steps of rotationSpan degrees. Each 1/speed seconds of the shared
 * clock adds one step, and within a step the angle follows rotateCurve, so any hold comes from the
 * shape of the curve.
 */
using UnityEngine;

public class RotateObstacleAroundWithPauses : MonoBehaviour
{
    public bool rotateAroundPivot = true;
    public float speed = 0.5f; 
    public float rotationSpan = 90f;
    public AnimationCurve rotateCurve;
    float startPhase;
    float phase;
    Vector3 startLocalRotation;
    Vector3 startLocalPosition;

    Transform fakePivot;

    Rigidbody2D rigidBody;

    void Awake()
    {
        rigidBody = GetComponent<Rigidbody2D>();
        if (rigidBody == null)
        {
            rigidBody = gameObject.AddComponent<Rigidbody2D>();
            rigidBody.isKinematic = true;
        }
        phase = startPhase;
        // Overwritten in every FixedUpdate by the cycle-based angle.
        startLocalRotation = transform.localRotation.eulerAngles;
        if (!rotateAroundPivot)
        {
            fakePivot = new GameObject().transform;
            fakePivot.parent = transform;
            fakePivot.position = GetComponent<MeshRenderer>().bounds.center;
        }
    }

    void OnEnable()
    {
        phase = startPhase;
    }

    void FixedUpdate()
    {
        // The phase restarts each cycle, while the base angle counts whole cycles. Example: speed
        // 0.5, span 90 and time 3.2 give 1.6 cycles, so phase 0.6 and base 90, for an angle of 90
        // + curve(0.6) * 90.
        phase = (ObstaclesTime.time * speed) % 1;
        // The int cast applies only to the cycle count; the product then wraps at 360.
        startLocalRotation = new Vector3(0,0,(int)(ObstaclesTime.time * speed) * rotationSpan % 360);

        if (fakePivot != null)
        {
            RotateRigidBodyAroundPointBy(rigidBody, fakePivot.position, Vector3.forward, startLocalRotation.z + RotateOffset(phase).z - rigidBody.rotation);
        }
        else
        {
            rigidBody.MoveRotation(startLocalRotation.z + RotateOffset(phase).z);
        }
    }

    Vector3 RotateOffset(float phase)
    {
        return new Vector3(0, 0, 1) * rotateCurve.Evaluate(phase) * rotationSpan;
    }

    public void RotateRigidBodyAroundPointBy(Rigidbody2D rb, Vector3 origin, Vector3 axis, float angle)
    {
        var q = Quaternion.AngleAxis(angle, axis); // Rotate object    
        rb.MovePosition(q * (rb.transform.position - origin) + origin); // Move back to position
        rb.MoveRotation((rb.transform.rotation * q).eulerAngles.z);
    }
}
