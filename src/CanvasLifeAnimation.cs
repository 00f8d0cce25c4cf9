/*
 * Adds an idle wobble to a UI element once a linked FinishableAnimation reports finished, or at
 * once when overrideEnabled is set or none is linked. Two offset curves move its position, a scale
 * curve pulses its size, and a rotation curve swings it about Z. All of this is relative to the
 * position and scale captured when motion begins. On disable, the pose is recomputed at time 0
 * from those values. Each enable picks a random speed factor between 0.75 and 1.25, so copies move
 * at different rates.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasLifeAnimation : MonoBehaviour
{
	private void Awake()
	{
        MenuObjectOrientationAdjuster orientationAdjuster = GetComponent<MenuObjectOrientationAdjuster>();
        if (orientationAdjuster != null)
            orientationAdjuster.Initialize();

        if (isFinishedAnimation == null)
        {
            // Falls back to a FinishableAnimation on the same object, so the motion waits for that
            // animation to end.
            isFinishedAnimation = GetComponent<FinishableAnimation>();
        }
    }

    private void OnEnable()
    {
        offsetTimer = 0;
        scaleTimer = 0;
        switchTimer = 0;

        speedFactor = Random.Range(0.75f, 1.25f);
    }

    private void OnDisable()
    {
        if (wasEnabledThisRun)
        {
            // Only resets if a start pose was captured this run; otherwise startScale could still
            // be zero and writing it would collapse the object.
            Calculate(0, 0, 0);
        }
        wasEnabledThisRun = false;
        prevIsEnabled = false;
    }

    private void BecameEnabled()
    {
        // The start pose is taken on the frame motion begins, after the other animation has
        // finished placing the element, not in Awake.
        startPosition = transform.localPosition;
        startScale = transform.localScale;

        wasEnabledThisRun = true;
    }

    public bool overrideEnabled;
    public bool useUnscaledTime;
    public float scaleSpeed = 1;
    public AnimationCurve scaleCurve;
    public float offsetSpeed = 1;
    public float maxOffset;
    public AnimationCurve xOffsetCurve, yOffsetCurve;
    public AnimationCurve rotationCurve;
    public float maxRotation = 10;

    public FinishableAnimation isFinishedAnimation;

    float offsetTimer, scaleTimer, switchTimer;
    Vector3 startPosition;
    Vector3 startScale;
    float speedFactor = 1;

    bool prevIsEnabled;
    bool wasEnabledThisRun;

    void Update()
    {
        // Edge detection: BecameEnabled runs only on the false-to-true transition, and OnDisable
        // clears prevIsEnabled so the next enable captures a fresh pose.
        if (!prevIsEnabled && IsEnabled())
        {
            BecameEnabled();
        }
        prevIsEnabled = IsEnabled();

        if (!IsEnabled())
        {
            return;
        }

        float deltaTime = useUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;

        offsetTimer += deltaTime * offsetSpeed * speedFactor;
        scaleTimer += deltaTime * scaleSpeed * speedFactor;
        switchTimer += deltaTime;
        // The offset and scale timers wrap to stay within 0–1 so the curves loop; switchTimer
        // grows without bound.
        if (offsetTimer > 1)
        {
            offsetTimer--;
        }
        if (scaleTimer > 1)
        {
            scaleTimer--;
        }
        Calculate(offsetTimer, scaleTimer, switchTimer);
    }

    void Calculate(float offsetTimer, float scaleTimer, float switchTimer)
    {
        Vector3 position = startPosition;
        position.x += xOffsetCurve.Evaluate(offsetTimer) * maxOffset;
        position.y += yOffsetCurve.Evaluate(offsetTimer) * maxOffset;
        transform.localPosition = position;

        // Scale is the start scale multiplied on all three axes by the same curve value.
        transform.localScale = CommonMethods.Vector3Multiply(startScale, CommonMethods.Vector3FromFloat(scaleCurve.Evaluate(scaleTimer)));

        // switchTimer is the Lerp weight, so rotation fades in over the first second and is full
        // after that; at 0.5 s the angle is half of curve value × maxRotation.
        transform.localRotation = Quaternion.Euler(Vector3.Lerp(Vector3.zero, new Vector3(0, 0, rotationCurve.Evaluate(offsetTimer) * maxRotation), switchTimer));
    }

    bool IsEnabled()
    {
        if (overrideEnabled)
        {
            return true;
        }
        if (isFinishedAnimation != null)
        {
            if (!isFinishedAnimation.IsFinished())
            {
                return false;
            }
        }
        return true;
    }
}
