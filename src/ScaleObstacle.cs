/*
 * Pulses the local scale along three per-axis curves on a ping-pong phase from the shared obstacle
 * clock, setting it every frame rather than every physics step.
 */
using UnityEngine;

public class ScaleObstacle : MonoBehaviour
{
    public float speed = 0.5f;
    public Vector3 maxScale = Vector3.zero;
    public AnimationCurve XscaleCurve;
    public AnimationCurve YscaleCurve;
    public AnimationCurve ZscaleCurve;
    public float startPhase;
    float phase;
    Vector3 startLocalScale;

    void Awake()
    {
        phase = startPhase;
        // The base scale is the placed scale minus the curve offset at startPhase; if maxScale is
        // left at zero, the scale never changes.
        startLocalScale = transform.localScale - ScaleOffset(startPhase);
    }

    void OnEnable()
    {
        phase = startPhase;
        transform.localScale = startLocalScale;
    }

    void Update()
    {     
        // As in the movers, startPhase is added. Time 3 at speed 0.5 gives 1.5, which folds to
        // 0.5.
        phase = (startPhase + ObstaclesTime.time * speed) % 2;
        if (phase > 1.0f)
        {
            phase = 2 - phase;
        }
        transform.localScale = startLocalScale + ScaleOffset(phase);
    }

    Vector3 ScaleOffset(float phase)
    {
        return new Vector3(XscaleCurve.Evaluate(phase) * maxScale.x, YscaleCurve.Evaluate(phase) * maxScale.y, ZscaleCurve.Evaluate(phase) * maxScale.z);
    }
}
