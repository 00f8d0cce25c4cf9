/*
 * Moves an object along an ellipse around a pivot. After a delay, its angle eases from startAngle
 * toward endAngle by a Lerp of speed × deltaTime each frame, while curves keyed on the travelled
 * fraction set Z rotation and X/Y scale. Setup waits for the TV check event. On a non-TV device it
 * fixes radius, end angle and speed and subscribes to session end to replay. On a TV it restores
 * the original scale and blocks all motion.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasAnimationRadial : FinishableAnimation
{
	private void Awake()
	{
        // A ratio factor of 0 gives the 9:16 preset, 1 gives the 3:4 preset, and 0.5 gives their
        // midpoint.
        radiusPortrait = Vector2.Lerp(radiusPortrait_9_16, radiusPortrait_3_4, CommonMethods.GetRatioFactor());

        MenuObjectOrientationAdjuster orientationAdjuster = GetComponent<MenuObjectOrientationAdjuster>();
        if (orientationAdjuster != null)
            orientationAdjuster.Initialize();

        originalScale = transform.localScale;

        TVDetector.OnTVCheck += BlockIfIsTV;
    }

    private void BlockIfIsTV(bool isTV)
    {
        // Unsubscribes at once, so the handler runs only for the first check.
        TVDetector.OnTVCheck -= BlockIfIsTV;

        if (!isTV)
        {
            startRotation = transform.localRotation.eulerAngles.z;
            radius = radiusPortrait;
            // Example: a radius of 200 on an 1800-pixel-tall screen becomes 400.
            radius *= Screen.height / 900.0f;
            endAngle = endAnglePortrait;
            // startSpeed is captured here, and both Restart and the end-of-travel speed ramp go
            // back to it.
            startSpeed = speed;

            GameManager.OnSessionEnded += OnSessionEndedAction;
        }
        else
        {
            transform.localScale = originalScale;
            // block stops Update for good; nothing here clears it.
            block = true;
        }
    }

    private void OnSessionEndedAction()
    {
        Restart();
    }

    float startRotation;
    public float speed = 1;
    public Transform pivot;
    public float delay;
    public float startAngle;
    [Range(0, 360)]
    public float angle;

    public AnimationCurve rotationCurve, scaleXCurve, scaleYCurve;

    private float startSpeed;
    private float delayTimer;
    private Vector2 radius;
    private float endAngle;
    private Vector3 originalScale;
    public bool removeLerpEndEffect;
    private bool block;


    public Vector2 radiusPortrait_9_16 = new Vector2(200, 200);
    public Vector2 radiusPortrait_3_4 = new Vector2(200, 200);
    Vector2 radiusPortrait;
    public float endAnglePortrait = 225;
    public float endAngleLandscape = 225;

    void Restart()
    {
        angle = startAngle;
        delayTimer = 0;
        speed = startSpeed;
        Calculate(0);
    }

    // Update is called once per frame
    void Update()
    {
        // Motion stops once the angle is within 1 degree of endAngle, or when blocked.
        if (!IsEnabled() || block)
        {
            return;
        }

        // The delay is counted in this component's own timer, which Restart sets back to zero.
        if (delayTimer <= delay)
        {
            delayTimer += Time.deltaTime;
            return;
        }

        // This is an exponential ease: each frame covers the fraction speed × deltaTime of the
        // remaining gap. With speed 2 at 60 fps, the gap shrinks by about 3.3% per frame and never
        // exactly closes, which is why IsEnabled uses a 1-degree threshold.
        angle = Mathf.Lerp(angle, endAngle, speed * Time.deltaTime);
        Calculate(angle);
    }

    float GetPhase()
    {
        // This equals the travelled fraction when startAngle is 0; with endAngle 225, an angle of
        // 112.5 gives 0.5.
        return (angle - startAngle) / endAngle;
    }

    void Calculate(float angle)
    {
        float xPos = radius.x * Mathf.Cos(Mathf.Deg2Rad * angle);
        float yPos = radius.y * Mathf.Sin(Mathf.Deg2Rad * angle);

        // Position is in world space around the pivot: angle 0 places the object radius.x to the
        // right, and 90 places it radius.y above.
        transform.position = pivot.position + new Vector3(xPos, yPos);

        transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 1) * (rotationCurve.Evaluate(GetPhase()) + startRotation));
        Vector3 scale = new Vector2(1, 0) * scaleXCurve.Evaluate(GetPhase()) + new Vector2(0, 1) * scaleYCurve.Evaluate(GetPhase());
        scale.z = 1;
        transform.localScale = scale;

        float phaseToLerpStart = 0.95f;
        if (removeLerpEndEffect && GetPhase() > phaseToLerpStart)
        {
            // Past phase 0.95, speed ramps linearly from startSpeed to double at phase 1, so the
            // tail of the ease-out finishes faster; at phase 0.975 speed is 1.5 × startSpeed.
            speed = Mathf.Lerp(startSpeed, 2 * startSpeed, (GetPhase() - phaseToLerpStart) / (1.0f - phaseToLerpStart));
        }
    }

    public bool IsEnabled()
    {
        return Mathf.Abs(angle - endAngle) > 1;
    }

    public override bool IsFinished()
    {
        return !IsEnabled();
    }
}
