/*
 * Binds a slider to PlayerPrefs under buttonName + "Slider Value", the same key
 * GUIButtonPressedOptions writes. Start restores the value according to the toggle flag. Drags and
 * releases snap values below 0.05 to 0 and save the result. Every frame, the Fill image is made
 * invisible while the value is below 0.05.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GUISliderControler : MonoBehaviour, IDragHandler, IPointerUpHandler
{
    public string buttonName;
    private Slider slider;
    /// <summary>
    /// Threshold below which the slider counts as off; it matches the 0.05 used by
    /// GUIButtonPressedOptions.
    /// </summary>
    private float minValue = 0.05f;

    private void Awake()
    {
        slider = gameObject.GetComponentInChildren<Slider>();
    }

    public void Start()
    {
        ChangeSliderValueOnStart();
        SliderColorAlpha();
    }

    private void Update()
    {
        SliderColorAlpha();
    }

    private void SliderColorAlpha()
    {
        if (slider.value < minValue)
        {
            BelowValue_ChangeColorAlphaSlider(true);
        }
        else
        {
            BelowValue_ChangeColorAlphaSlider(false);
        }
    }

    private void ChangeSliderValueOnStart()
    {
        // The first run starts the slider at 1. Otherwise the saved value is loaded only when the
        // toggle flag is 1, a flag of 0 forces 0, and any other flag leaves the slider untouched.
        if (PlayerPrefsAdapter.TotalRunAppTimes == 1)
        {
            slider.value = 1;
            PlayerPrefs.SetFloat(buttonName + "Slider Value", 1);
        }
        else if (PlayerPrefs.GetInt(buttonName) == 1)
        {
            slider.value = PlayerPrefs.GetFloat(buttonName + "Slider Value");
        }
        else if (PlayerPrefs.GetInt(buttonName) == 0)
        {
            slider.value = 0;
        }
    }

    private void BelowValue_ChangeColorAlphaSlider(bool isBelow)
    {
        // Looks for a child Image named Fill; if there is none, no color changes.
        var fillImage = slider.GetComponentsInChildren<Image>().FirstOrDefault(t => t.name == "Fill");

        if (fillImage != null)
        {
            if (isBelow)
            {
                var fillImageColor = fillImage.color;
                fillImageColor.a = 0;
                fillImage.color = fillImageColor;
            }
            else
            {
                var fillImageColor = fillImage.color;
                fillImageColor.a = 1;
                fillImage.color = fillImageColor;
            }
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        SetValue();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        SetValue();
    }

    private void SetValue()
    {
        // Example: releasing at 0.03 stores 0, while 0.07 is stored as it is.
        if (slider.value < minValue)
        {
            slider.value = 0;
        }

        PlayerPrefs.SetFloat(buttonName + "Slider Value", slider.value);
    }
}
