/*
 * Scales a transform per axis by two curves on top of the scale recorded in Init, driven by
 * CanvasAnimationBase timing; Restart draws phase 0 and zeroes the timer.
 */
using UnityEngine;

public class CanvasScaleAnimation : CanvasAnimationBase
{
    [SerializeField] private AnimationCurve scaleXCurve, scaleYCurve;

    Vector3 startScale;
    protected override void Init()
    {
        base.Init();

        startScale = transform.localScale;
    }

    protected override void Restart()
    {
        Anim(0);
        // Zeroing the timer makes IsFinished false again after a reset.
        timer = 0;
    }

    protected override void Anim(float phase)
    {
        Vector3 scale = new Vector3(scaleXCurve.Evaluate(phase), scaleYCurve.Evaluate(phase), 1);

        transform.localScale = CommonMethods.Vector3Multiply(scale, startScale);
    }
}
