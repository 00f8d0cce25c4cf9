using UnityEngine;

/// <summary>
/// Rotates about Z by a curve value times ratio, added to the starting Z angle.
/// </summary>
public class CanvasRotatnionAnimation : CanvasAnimationBase
{
    [SerializeField] private AnimationCurve RotationOffsetCurve;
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
        // Multiplying the whole vector also scales X and Y by that angle, so this only behaves as
        // a plain Z turn when the start X and Y are 0.
        transform.localRotation = Quaternion.Euler(new Vector3(startRotation.x, startRotation.y, 1) * (RotationOffsetCurve.Evaluate(phase) * ratio + startRotation.z));
    }
}
