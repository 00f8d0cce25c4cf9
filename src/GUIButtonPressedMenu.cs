/*
 * Swaps two object lists to give a button a pressed look. Pointer down plays a sound, hides
 * normalState and shows pressedState. Pointer up reverses the swap with its own sound.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class GUIButtonPressedMenu : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public List<GameObject> normalState;
    public List<GameObject> pressedState;

    // Use this for initialization
    void Start()
    {
        // Start forces the released look, whatever active states the objects had in the scene.
        SetActiveObjectList(normalState, true);
        SetActiveObjectList(pressedState, false);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        SoundManager.Instance.PlayOther(OtherSounds.MenuButtonDown);

        SetActiveObjectList(normalState, false);
        SetActiveObjectList(pressedState, true);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        SoundManager.Instance.PlayOther(OtherSounds.MenuButtonUp);

        SetActiveObjectList(normalState, true);
        SetActiveObjectList(pressedState, false);
    }

    void SetActiveObjectList(List<GameObject> list, bool value)
    {
        foreach (var go in list)
        {
            go.SetActive(value);
        }
    }
}
