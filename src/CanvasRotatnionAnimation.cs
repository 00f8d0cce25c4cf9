/*
 * Rotates a transform about Z by RotationOffsetCurve(phase) × ratio degrees on top of the rotation
 * recorded in Init, using CanvasAnimationBase timing; Restart just draws phase 0.
 */
using UnityEngine;

public class CanvasRotatnionAnimation : CanvasAnimationBase
{
    [SerializeField] private AnimationCurve RotationOffsetCurve;
    /// <summary>
    /// Multiplier on the curve values; a curve peaking at 1 with ratio 90 turns the object 90
    /// degrees.
    /// </summary>
    [SerializeField] private float ratio = 1;

    private Vector3 startRotation;

    protected override void Init()
    {
        base.Init();

        startRotation = transform.localRotation.eulerAngles;
	}

    protected override void Restart()
    {
        Anim(0);
    }

    protected override void Anim(float phase)
    {
        // The start X and Y angles stay; only Z turns.
        transform.localRotation = Quaternion.Euler(new Vector3(startRotation.x, startRotation.y, RotationOffsetCurve.Evaluate(phase) * ratio + startRotation.z));
    }
}
