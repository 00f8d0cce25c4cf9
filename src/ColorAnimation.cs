/*
 * Tints the sibling Image from startColor to endColor as the BaseAnimation phase goes from 0 to 1,
 * holding endColor past 1 because Color.Lerp clamps.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class ColorAnimation : BaseAnimation
{
    public Color startColor;
    public Color endColor;
    Image image;

    protected override void Init()
    {
        base.Init();
        image = GetComponent<Image>();
    }

    protected override void Calculate(float phase)
    {
        image.color = Color.Lerp(startColor, endColor, phase);
    }
}
