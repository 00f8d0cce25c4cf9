/*
 * After the opponent leaves, offers either to close the popups or to look for a random room.
 * Looking for a room starts that connection and then shows the random-match popup.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MultiplayerOpponentLeftPopup : MonoBehaviour
{
    [SerializeField]
    private ConnectionManager connectionManager;
    [SerializeField]
    private MultiplayerPopupManager popupManager;

    public void OnCancelClicked()
    {
        popupManager.HidePopups();
    }

    public void OnRunRandomClicked()
    {
        connectionManager.ConnectToRandomRoom();
        popupManager.ShowPopup( MultiplayerPopup.Random );
    }
}
