/*
 * Scales the transform uniformly by a curve sampled at the animation phase, relative to the x
 * scale captured at Init.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class ScaleAnimation : BaseAnimation
{
    public AnimationCurve scaleCurve;
    float startScale;

    protected override void Init()
    {
        base.Init();
        startScale = transform.localScale.x;
    }

    protected override void Calculate(float phase)
    {
        transform.localScale = CommonMethods.Vector3FromFloat(scaleCurve.Evaluate(phase)) * startScale;
    }
}
