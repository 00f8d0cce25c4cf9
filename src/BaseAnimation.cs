/*
 * Base for simple time-driven animations: subclasses supply Calculate, which maps a phase to a
 * visual state, and may override Init for setup that runs once in Awake before the first
 * Calculate(0). Enabling with startOnEnable runs StartAnim, which waits delay seconds before
 * animating. Update then advances phase by deltaTime/duration, wrapping to 0 past 1 when repeat is
 * on. Disabling stops the coroutine and resets to phase 0.
 */
using System.Collections;
using UnityEngine;

public abstract class BaseAnimation : MonoBehaviour
{
    public float duration = 1;
    public bool startOnEnable = true;
    public float delay;
    public bool repeat;
    private bool animating;
    private float phase;

    private void Awake()
    {
        Init();
        Calculate(0);
    }

    private void OnEnable()
    {
        if (startOnEnable)
        {
            StartCoroutine(StartAnim());
        }
    }

    private void OnDisable()
    {
        StopAllCoroutines();
        animating = false;
        Restart();
    }

    /// <summary>
    /// Public so callers can start it with StartCoroutine when startOnEnable is off; it resets to
    /// phase 0 before animating.
    /// </summary>
    public IEnumerator StartAnim()
    {
        yield return new WaitForSeconds(delay);
        Restart();
        animating = true;
    }

    protected virtual void Restart()
    {
        phase = 0;
        Calculate(phase);
    }

    protected virtual void Init()
    {
    }

    private void Update()
    {
        if (!animating)
        {
            return;
        }
        
        // Calculate runs before phase advances, so each frame shows the previous frame's phase.
        // Without repeat, phase keeps growing past 1, so Calculate receives values above 1.
        // Example: duration 2 at 60 fps adds about 0.0083 per frame and reaches 1 after about 120
        // frames.
        Calculate(phase);
        phase += Time.deltaTime / duration;
        if (repeat && phase > 1)
        {
            phase = 0;
        }
    }

    protected abstract void Calculate(float phase);
}
