/*
 * Opening this popup switches the GUI back to single-player mode, and cancel hides all popups.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MultiplayerNoConnectionPopup : MonoBehaviour
{
    private void OnEnable()
    {
        MultiplayerManager.GUIMultiplayerMode = false;
    }

    public void OnCancelClicked()
    {
        SingletonPhoton<MultiplayerManager>.Instance.popupManager.HidePopups();
    }
}
