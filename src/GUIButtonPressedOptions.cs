/*
 * Drives an on/off option button whose state is saved in PlayerPrefs under buttonName, optionally
 * paired with a slider whose value is saved under buttonName + "Slider Value". Awake restores the
 * state, and forces it on during the first app run. GUIManager calls Awake again after it bumps
 * the run counter, so this check sees the new count. Pointer down swaps the normal visuals for
 * pressed ones; pointer up flips the saved state and zeroes or restores the slider. While On,
 * FixedUpdate keeps the visuals and the saved flag in step with the slider, using the same 0.05
 * cutoff GUISliderControler snaps below.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GUIButtonPressedOptions : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public string buttonName;
    public bool haveSlider;
    /// <summary>
    /// Slider value kept when the button turns off and restored when it turns back on; it is
    /// replaced by 1 when it is 0.
    /// </summary>
    private float prevValue;
    public GameObject slider;
    /// <summary>
    /// Gates slider syncing in FixedUpdate; it is cleared when the button is switched off and set
    /// again once the slider rises above 0.05.
    /// </summary>
    private bool On;

    public List<GameObject> normalStateOn;
    public List<GameObject> pressedStateOn;
    public List<GameObject> normalStateOff;
    public List<GameObject> pressedStateOff;

    public void Awake()
    {
        // A run count of exactly 1 treats the button as on regardless of the saved flag, and the
        // flag is then written so later runs read 1.
        if (PlayerPrefs.GetInt(buttonName) == 1 || PlayerPrefsAdapter.TotalRunAppTimes == 1)
        {
            SetActiveObjectList(normalStateOn, true);
            SetActiveObjectList(normalStateOff, false);

            PlayerPrefs.SetInt(buttonName, 1);
            On = true;
        }
        else
        {
            SetActiveObjectList(normalStateOn, false);
            SetActiveObjectList(normalStateOff, true);

            On = false;
        }

        // Pressed visuals start hidden; only OnPointerDown shows them.
        SetActiveObjectList(pressedStateOn, false);
        SetActiveObjectList(pressedStateOff, false);

        if (PlayerPrefsAdapter.TotalRunAppTimes == 1)
        {
            PlayerPrefs.SetFloat(buttonName + "Slider Value", 1);
        }
    }

    private void FixedUpdate()
    {
        if (On)
        {
            WhenSliderChageValue();
        }

        // Dragging the slider of a switched-off button above 0.05 turns syncing back on, so the
        // next FixedUpdate shows the on visuals.
        if (haveSlider && slider.GetComponentInChildren<Slider>().value > 0.05)
        {
            On = true;
        }
    }

    private void WhenSliderChageValue()
    {
        if (haveSlider)
        {
            if (slider.GetComponentInChildren<Slider>().value > 0.05)
            {
                SetActiveObjectList(normalStateOn, true);
                SetActiveObjectList(normalStateOff, false);
                PlayerPrefs.SetInt(buttonName, 1);
            }
            else
            {
                SetActiveObjectList(normalStateOn, false);
                SetActiveObjectList(normalStateOff, true);
                PlayerPrefs.SetInt(buttonName, 0);
                // Once the slider is at 0.05 or below, a later button press restores it to 1
                // rather than to the near-zero value.
                prevValue = 1f;
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // The saved flag, not On, decides which normal set is swapped for its pressed counterpart.
        if (PlayerPrefs.GetInt(buttonName) == 1)
        {
            SetActiveObjectList(normalStateOn, false);
            SetActiveObjectList(pressedStateOn, true);
        }
        else
        {
            SetActiveObjectList(normalStateOff, false);
            SetActiveObjectList(pressedStateOff, true);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (PlayerPrefs.GetInt(buttonName) == 1)
        {
            On = false;

            // normalStateOn was already hidden by OnPointerDown, so only the off visuals need
            // showing here.
            SetActiveObjectList(normalStateOff, true);
            PlayerPrefs.SetInt(buttonName, 0);
            if (haveSlider)
            {
                // The current value is kept so that turning back on can restore it, while the
                // saved slider value becomes 0.
                prevValue = slider.GetComponentInChildren<Slider>().value;
                slider.GetComponentInChildren<Slider>().value = 0f;
                PlayerPrefs.SetFloat(buttonName + "Slider Value", 0f);
            }
        }
        else
        {
            On = true;

            SetActiveObjectList(normalStateOn, true);
            PlayerPrefs.SetInt(buttonName, 1);
            if (haveSlider)
            {
                // Example: a slider that was at 0 when switched off would come back at 0, so it is
                // raised to 1 instead.
                if (prevValue == 0f)
                {
                    prevValue = 1f;
                    On = true;
                }

                slider.GetComponentInChildren<Slider>().value = prevValue;
                PlayerPrefs.SetFloat(buttonName + "Slider Value", prevValue);
            }
        }

        // Both pressed sets are hidden whichever branch ran, which ends the press feedback.
        SetActiveObjectList(pressedStateOn, false);
        SetActiveObjectList(pressedStateOff, false);
    }

    /// <summary>
    /// An empty list leaves everything unchanged.
    /// </summary>
    private void SetActiveObjectList(List<GameObject> list, bool value)
    {
        foreach (var obj in list)
        {
            obj.SetActive(value);
        }
    }
}
