/*
 * Moves a UI element toward a horizontal or vertical pointer based on screen orientation.
 * SetOrientation treats a screen taller than wide as portrait and anything else as landscape.
 * SetPosition adds the chosen pointer's anchoredPosition to the element's own and sets its scale
 * equal to the pointer's.
 */
using UnityEngine;

public class MenuObjectOrientationAdjuster : MonoBehaviour
{
    [SerializeField]
    private Transform horizontalPointer;

    [SerializeField]
    private Transform verticalPointer;

    private ScreenOrientation orientation;
    private bool isInitialized;

    public void Initialize()
    {

    }

    private void SetPosition()
    {
        Transform currentPointer = null;
        if (orientation == ScreenOrientation.Portrait)
        {
            currentPointer = verticalPointer;
        }
        else
        {
            currentPointer = horizontalPointer;
        }

        RectTransform pointerRectTransform = currentPointer.GetComponent<RectTransform>();
        RectTransform rectTransform = GetComponent<RectTransform>();

        // Additive, so each call offsets the element again rather than placing it at the pointer.
        rectTransform.anchoredPosition += pointerRectTransform.anchoredPosition;

        // Adding the difference leaves localScale equal to the pointer's scale.
        rectTransform.localScale += pointerRectTransform.localScale - rectTransform.localScale;
    }

    private void SetOrientation()
    {
        if (Screen.height > Screen.width)
        {
            orientation = ScreenOrientation.Portrait;
        }
        else
        {
            orientation = ScreenOrientation.LandscapeLeft;
        }
    }
}
