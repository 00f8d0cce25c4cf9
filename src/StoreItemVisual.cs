/*
 * Shows or hides groups of UI objects for one store item based on two flags, bought and selected,
 * and hides the single-player-only group in multiplayer GUI mode. Each setter re-applies the lists
 * only when its flag actually changes. The lists are also applied on Start and on each later
 * enable.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoreItemVisual : MonoBehaviour
{
    public AvatarDefinitions.AvatarEnum avatarEnum;
    public List<RectTransform> boughtList;
    public List<RectTransform> notBoughtList;
    public List<RectTransform> selectedList;
    public List<RectTransform> onlyInSingleModeList;

    public bool IsAvailable { get; set; }

    private bool isBought;
    private bool isSelected;
    /// <summary>
    /// Keeps OnEnable from applying the lists before Start has run.
    /// </summary>
    private bool initialized;

    void Start()
    {
        SetLists();
        initialized = true;
    } 

    void OnEnable() {
        if (initialized) SetLists();
    }

    public void SetIsSelected(bool value) {
        if (this.isSelected == value) return;

        this.isSelected = value;
        SetLists();
    }

    public void SetIsBought(bool value) {
        if (this.isBought == value) return;

        this.isBought = value;
        SetLists();
    }

    /// <summary>
    /// The three state lists are hidden first and selectedList is applied last. An object in both
    /// boughtList and selectedList therefore stays visible when the item is selected but not
    /// bought.
    /// </summary>
    private void SetLists() {
        SetAllInactive();
        SetActiveList(boughtList, isBought);
        SetActiveList(notBoughtList, !isBought);
        SetActiveList(selectedList, isSelected);
        // The single-player-only list is touched only in multiplayer GUI mode, where it is hidden;
        // outside that mode it keeps whatever state it had.
        if (MultiplayerManager.GUIMultiplayerMode) 
            SetActiveList(onlyInSingleModeList,!MultiplayerManager.GUIMultiplayerMode);
    }

    private void SetActiveList(List<RectTransform> list, bool value) {
        for (int i = 0; i < list.Count; ++i) {
            if (list[i] != null) {
                list[i].gameObject.SetActive(value);
            }
        }
    }

    private void SetAllInactive() {
        SetActiveList(boughtList, false);
        SetActiveList(selectedList, false); 
        SetActiveList(notBoughtList, false);
    }
}
