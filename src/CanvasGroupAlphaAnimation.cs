/*
 * Fades the sibling CanvasGroup's alpha from startAlpha to endAlpha as the BaseAnimation phase
 * goes from 0 to 1. Init applies the start alpha up front, and Mathf.Lerp holds endAlpha once
 * phase passes 1.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
public class CanvasGroupAlphaAnimation : BaseAnimation
{
    public float startAlpha;
    public float endAlpha = 1;
    CanvasGroup canvasGroup;

    protected override void Init()
    {
        base.Init();
        canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.alpha = startAlpha;
    }

    protected override void Calculate(float phase)
    {
        canvasGroup.alpha = Mathf.Lerp(startAlpha, endAlpha, phase);
    }
}
