/*
 * Places and scales a hole in the Image's material by blending two serialized presets chosen by
 * screen orientation. When the screen is taller than wide, the _16_9 and _4_3 fields are used;
 * otherwise the _9_16 and _3_4 fields are. CommonMethods.GetRatioFactor picks the point between
 * the two presets.
 */
using UnityEngine;
using UnityEngine.UI;

public class HoleInTextureScaleAdjuster : MonoBehaviour
{
    private Material material;

    [Header("Portrait")] [SerializeField] private Vector2 pos_16_9;
    [SerializeField] private Vector2 pos_4_3;
    [SerializeField] private Vector2 scale_16_9;
    [SerializeField] private Vector2 scale_4_3;

    [Header("Landscape")] [SerializeField] private Vector2 pos_9_16;
    [SerializeField] private Vector2 pos_3_4;
    [SerializeField] private Vector2 scale_9_16;
    [SerializeField] private Vector2 scale_3_4;

    private void Awake()
    {
        material = GetComponent<Image>().material;

        var pos_HorizontalMax = IsVerticalScreen() ? pos_16_9 : pos_9_16;
        var pos_HorizontalMin = IsVerticalScreen() ? pos_4_3 : pos_3_4;
        var scale_HorizontalMax = IsVerticalScreen() ? scale_16_9 : scale_9_16;
        var scale_HorizontalMin = IsVerticalScreen() ? scale_4_3 : scale_3_4;

        // Vector2.Lerp clamps the factor to 0..1, so 0 gives the first preset, 1 the second, and
        // 0.5 their midpoint.
        var finalScale = Vector2.Lerp(scale_HorizontalMax, scale_HorizontalMin, CommonMethods.GetRatioFactor());
        // These shader properties are set only once, in Awake, so a later change of screen
        // orientation does not update them.
        material.SetFloat("_ScaleX", finalScale.x);
        material.SetFloat("_ScaleY", finalScale.y);

        var finalPos = Vector2.Lerp(pos_HorizontalMax, pos_HorizontalMin, CommonMethods.GetRatioFactor());
        material.SetFloat("_PosX", finalPos.x);
        material.SetFloat("_PosY", finalPos.y);
    }

    private bool IsVerticalScreen()
    {
        return Screen.height > Screen.width;
    }
}
