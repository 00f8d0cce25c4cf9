/*
 * Moves a kinematic body back and forth along two curves driven by ObstaclesTime.time, so it stays
 * in step with the other obstacles on that clock.
 */
using UnityEngine;

public class MoveObstacle : MonoBehaviour
{
    public float speed = 0.3f;
    public Vector2 maxOffset;
    public AnimationCurve offsetXCurve;
    public AnimationCurve offsetYCurve;
    public float startPhase;
    float phase;
    Vector3 startLocalPosition;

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
        // Subtracting the offset at startPhase makes the placed position match the path at time
        // zero.
        startLocalPosition = transform.localPosition - MoveOffset(startPhase);
    }

    void OnEnabe()
    {
        phase = startPhase;
    }

    void FixedUpdate()
    {
        // The phase ping-pongs from 0 to 1 and back every 2/speed seconds: startPhase 0, speed 0.3
        // and time 5 give 1.5, which folds to 0.5.
        phase = (startPhase + ObstaclesTime.time * speed) % 2;
        if (phase > 1.0f)
        {
            phase = 2 - phase;
        }
        rigidBody.MovePosition(transform.parent.position +  startLocalPosition + MoveOffset(phase));
    }

    Vector3 MoveOffset(float phase)
    {
        return new Vector3(1, 0, 0) * offsetXCurve.Evaluate(phase) * maxOffset.x + new Vector3(0, 1, 0) * offsetYCurve.Evaluate(phase) * maxOffset.y;
    }
}
