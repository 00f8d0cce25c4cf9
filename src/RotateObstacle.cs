/*
 * Swings a kinematic body back and forth about z, following rotateCurve on a ping-pong phase from
 * the shared obstacle clock, either about its own pivot or about its mesh bounds centre.
 */
using UnityEngine;

public class RotateObstacle : MonoBehaviour
{
    public bool rotateAroundPivot = true;
    public float speed = 0.5f;
    public float maxRotation = 90f;
    public AnimationCurve rotateCurve;
    public float startPhase;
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
        // Subtracting the curve offset at startPhase makes the placed angle match the swing at
        // time zero.
        startLocalRotation = transform.localRotation.eulerAngles - RotateOffset(startPhase);
        // Without the own-pivot option, a child object is placed at the mesh bounds centre and
        // used as the turning point; as a child it moves with the body. This path needs a
        // MeshRenderer.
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
        phase = (startPhase + ObstaclesTime.time * speed) % 2; 
        if (phase > 1.0f) 
        {
            phase = 2 - phase;
        }
        if (fakePivot != null)
        {
            // The pivot path turns by the step from the current angle to the same absolute angle.
            RotateRigidBodyAroundPointBy(rigidBody, fakePivot.position, Vector3.forward, startLocalRotation.z + RotateOffset(phase).z - rigidBody.rotation);
        }
        else 
        {
            rigidBody.MoveRotation(startLocalRotation.z + RotateOffset(phase).z);
        }
    }

    Vector3 RotateOffset(float phase)
    {
        return new Vector3(0,0,1) * rotateCurve.Evaluate(phase) * maxRotation;
    }

    /// <summary>
    /// Turning around a point is done as a move plus a turn: the body's offset from origin is
    /// rotated by angle, and the body's rotation gains the same angle.
    /// </summary>
    public void RotateRigidBodyAroundPointBy(Rigidbody2D rb, Vector3 origin, Vector3 axis, float angle) 
    {
        var q = Quaternion.AngleAxis(angle, axis); // Rotate object    
        rb.MovePosition(q * (rb.transform.position - origin) + origin); // Move back to position
        rb.MoveRotation((rb.transform.rotation * q).eulerAngles.z);
    }
}
