/*
 * Fades the Image required on this object: each Calculate call samples alphaCurve at the given
 * phase and writes the result as the Image's alpha.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class AlphaAnimation : BaseAnimation
{
    public AnimationCurve alphaCurve;

    private Image image;

    protected override void Init()
    {
        base.Init();
        image = GetComponent<Image>();
    }

    protected override void Calculate(float phase)
    {       
        float alpha = alphaCurve.Evaluate(phase);
        CommonMethods.SetAlphaToImage(image, alpha);
    }
}
