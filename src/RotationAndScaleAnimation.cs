/*
 * Spins this object around z at rotationSpeed degrees per second and scales it from its
 * enable-time scale by scaleCurve, restoring that scale on disable.
 */
using UnityEngine;

public class RotationAndScaleAnimation : MonoBehaviour
{
    public float animSpeed = 1f;
    public float animDelay = 0f;
    public float rotationSpeed = 30f;
    public AnimationCurve scaleCurve;



    private float phase;
    private Vector3 startScale;

    private void OnEnable()
    {
        // The curve is sampled from animDelay onward rather than after a wait.
        phase = animDelay;
        startScale = transform.localScale;
    }

    private void OnDisable()
    {
        transform.localScale = startScale;
    }

    void Update()
    {
        phase += Time.deltaTime * animSpeed;
        transform.Rotate(new Vector3(0, 0, Time.deltaTime * rotationSpeed));
        transform.localScale = CommonMethods.Vector3Multiply(startScale, CommonMethods.Vector3FromFloat(scaleCurve.Evaluate(phase)));
    }
}
