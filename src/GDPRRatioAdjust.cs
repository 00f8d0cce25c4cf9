/*
 * Places and scales a UI element for the screen shape once, in Awake. In landscape the 16:9 values
 * are used as they are. In portrait the ratio factor blends between the 16:9 and 4:3 values.
 */
using UnityEngine;

public class GDPRRatioAdjust : MonoBehaviour
{
    [SerializeField] private Vector2 localPos16_9;
    [SerializeField] private Vector2 localPos4_3;

    [SerializeField] private float scale16_9;
    [SerializeField] private float scale4_3;

    void Awake()
	{
		Refresh();
    }

    void Refresh()
    {
        // Mathf.Lerp clamps t to 0..1; with scale16_9 1, scale4_3 0.8 and a factor of 0.5 the
        // scale is 0.9.
        float scale = Mathf.Lerp(scale16_9, scale4_3, CommonMethods.IsPortrait() ? CommonMethods.GetRatioFactor() : 0.0f);
        transform.localScale = new Vector3(scale, scale, scale);

        // A RectTransform must be on this object, since anchoredPosition is set on it.
        RectTransform rectTransform = GetComponent<RectTransform>();
        Vector2 pos = Vector2.Lerp(localPos16_9, localPos4_3, CommonMethods.IsPortrait() ? CommonMethods.GetRatioFactor() : 0.0f);

        rectTransform.anchoredPosition = pos;
    }
}
