/*
 * Base for canvas animations that subclasses draw through Anim(phase), with phase clamped to 0–1,
 * and reset through Restart. Awake runs orientation setup, then Init, then Restart. Enabling
 * resets; with startOnEnable it also draws phase 0 and calls StartAnim after startOnEnableDelay
 * seconds. The timer advances in FixedUpdate while enable is true, stopping at duration unless
 * repeated. IsFinished reports whether the timer has reached duration.
 */
using UnityEngine;

public abstract class CanvasAnimationBase : FinishableAnimation
{
	private void Awake()
	{
        MenuObjectOrientationAdjuster orientationAdjuster = GetComponent<MenuObjectOrientationAdjuster>();
        if (orientationAdjuster != null)
            orientationAdjuster.Initialize();

        Init();
        Restart();
    }

    [SerializeField] private float duration = 1f;
    [SerializeField] private bool repeated;
    [SerializeField] private bool startOnEnable;
    [SerializeField] private float startOnEnableDelay;    

    protected float timer;
    protected bool enable;

    protected virtual void OnEnable()
    {
        if (startOnEnable)
        {
            Restart();
            Anim(0);
            // Disabling cancels this pending call, so a delayed start cannot fire after the object
            // is turned off.
            Invoke("StartOnEnableDelayed", startOnEnableDelay);
        }
        else
        {
            Restart();
        }
    }

    private void StartOnEnableDelayed()
    {
        StartAnim();
    }

    private void OnDisable()
    {
        enable = false;
        CancelInvoke("StartOnEnableDelayed");
    }

    public virtual void StartAnim()
    {
        // Ignored while the component is inactive or disabled, so outside calls made before
        // enabling do nothing.
        if (!isActiveAndEnabled)
            return;

        Restart();
        enable = true;
        timer = 0;
    }

    private void FixedUpdate()
    {
        if (!enable)
        {
            return;
        }

        // Time.deltaTime read inside FixedUpdate returns the fixed timestep, so the animation
        // advances in fixed steps.
        timer += Time.deltaTime;
        if (timer >= duration)
        {
            if (!repeated)
                enable = false;
        }

        float phase = timer / duration;

        if (repeated)
        {
            // A repeating phase wraps: duration 2 with timer 3 gives phase 1.5, then 0.5. The
            // timer itself is never wrapped, so a repeated animation counts as finished after its
            // first cycle.
            phase = phase % 1;
        }

        phase = Mathf.Clamp01(phase);

        Anim(phase);
    }

    protected abstract void Anim(float phase);

    protected abstract void Restart();



    public override bool IsFinished()
    {
        return timer / duration >= 1;
    }

    protected virtual void Init()
    {
        enable = false;
    }

}
