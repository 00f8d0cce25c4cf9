/*
 * Drives a transform from five animation curves over a timer that counts up at speed units per
 * second; Restart rewinds it to -delay. Each frame it writes Z rotation, offset by the rotation
 * found in Awake, and X/Y scale. It can also write an absolute position, with the curves giving
 * fractions of screen width and height. Once the timer passes stop, the object freezes and
 * IsFinished turns true. With restartOnGUImodeChanged, it rewinds on the multiplayer GUI-mode
 * event.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasAnimation : FinishableAnimation
{
	private void Awake()
	{
        MenuObjectOrientationAdjuster orientationAdjuster = GetComponent<MenuObjectOrientationAdjuster>();
        if (orientationAdjuster != null)
            orientationAdjuster.Initialize();

        startRotation = transform.localRotation.eulerAngles.z;
        if (restartOnGUImodeChanged)
        {
            // This is a static event, so the matching removal in OnDestroy keeps the destroyed
            // object out of the handler list.
            MultiplayerManager.OnMultiGUImodeChanged += Restart;
        }
	}

    private void OnDestroy()
    {
        if (restartOnGUImodeChanged)
        {
            MultiplayerManager.OnMultiGUImodeChanged -= Restart;
        }
    }
    public AnimationCurve positionXCurve, positionYCurve, rotationCurve, scaleXCurve, scaleYCurve;
    public float speed = 1;
    public float stop = 1;
    public bool changePosition;
    public float delay = 0;
    [Range(0, 1)]
    public float timer;
    public bool restartOnGUImodeChanged;
    float startRotation;
    private void Restart()
    {
        timer = -delay;
        // Calculate reads the timer field rather than its argument, so this pose is the curves
        // evaluated at time -delay.
        Calculate(0);
    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime * speed;
        if (timer > stop)
        {
            return;
        }
        Calculate(timer);
    }

    void Calculate(float phase)
    {
        if (changePosition)
        {
            transform.position = Vector3.zero;
            // Position is rebuilt from zero each frame in world space; curve values of 0.5 on both
            // axes put the object at half the screen width and half the height.
            transform.position += new Vector3(1, 0) * positionXCurve.Evaluate(timer) * Screen.width;
            transform.position += new Vector3(0, 1) * positionYCurve.Evaluate(timer) * Screen.height;
        }
        transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 1) * (rotationCurve.Evaluate(timer) + startRotation));
        // A Vector2 widened to a Vector3 has z of 0, so z is forced to 1 below to keep the
        // transform from collapsing in depth.
        Vector3 scale = new Vector2(1, 0) * scaleXCurve.Evaluate(timer) + new Vector2(0, 1) * scaleYCurve.Evaluate(timer);
        scale.z = 1;
        transform.localScale = scale;
    }

    public bool IsEnabled()
    {
        // With a delay, the timer starts negative, so the animation counts as enabled through the
        // wait.
        return timer <= stop;
    }

    public override bool IsFinished()
    {
        return !IsEnabled();
    }
}
