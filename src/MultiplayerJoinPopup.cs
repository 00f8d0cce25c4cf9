/*
 * Lets the player type a friend's room code and join that room. The input field doubles as the
 * status display, showing the default, connecting or error text. The join result arrives through
 * MultiplayerManager's static events. A failure shows the error text and disconnects. A success
 * moves to the waiting popup only when connected, not in offline mode and with a second player
 * present. While the popup is enabled, disconnecting on focus loss is blocked.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MultiplayerJoinPopup : MonoBehaviour
{
    [SerializeField]
    private MultiplayerPopupManager popupManager;
    [SerializeField]
    private InputField inputField;
    [SerializeField]
    private string defaultText = "CODE...";
    [SerializeField]
    private string errorText = "ERROR";
    [SerializeField]
    private string connectingText = "WAIT...";

    /// <summary>
    /// Subscribed in Start and removed in OnDestroy, so the handlers keep firing while the popup is
    /// hidden.
    /// </summary>
    private void Start()
    {
        MultiplayerManager.OnPlayerJoinRoomFailed += OnFailedJoin;
        MultiplayerManager.OnPlayerJoinedRoom += OnJoinedRoom;
    }

    private void OnDestroy()
    {
        MultiplayerManager.OnPlayerJoinRoomFailed -= OnFailedJoin;
        MultiplayerManager.OnPlayerJoinedRoom -= OnJoinedRoom;
    }

    private void OnEnable()
    {
        inputField.text = defaultText;
        SingletonPhoton<MultiplayerManager>.Instance.blockDisconnectOnUnfocus = true;
    }

    private void OnDisable()
    {
        SingletonPhoton<MultiplayerManager>.Instance.blockDisconnectOnUnfocus = false;
    }

    private void Update()
    {
        // Because this rewrites the field every frame, the three status strings must be uppercase
        // for OnSubmitClicked to still recognise them; the defaults are.
        inputField.text = inputField.text.ToUpper();
    }

    public void OnSubmitClicked()
    {
        // Empty input, or the popup's own placeholder, error or wait text, shows the error text
        // instead of connecting.
        if( inputField.text.Length > 0 && inputField.text != defaultText && inputField.text != errorText && inputField.text != connectingText )
        {
            SingletonPhoton<MultiplayerManager>.Instance.connectionManager.ConnectToFriend( inputField.text.ToUpper() );
            // Replacing the code with the wait text means a second click before any result shows
            // the error instead of connecting again.
            inputField.text = connectingText;
        }

        else
        {
            ShowError();
        }
    }

    public void OnCancelClicked()
    {
        SingletonPhoton<MultiplayerManager>.Instance.connectionManager.Disconnect();
        popupManager.HidePopups();
    }

    private void OnFailedJoin()
    {
        ShowError();
        if( gameObject.activeInHierarchy ) // if wasn't cancelled
        {
            SingletonPhoton<MultiplayerManager>.Instance.connectionManager.Disconnect();
        }
    }

    private void OnJoinedRoom()
    {
        // if has connection
        if( PhotonNetwork.connected && !PhotonNetwork.offlineMode && PhotonNetwork.playerList.Length > 1 )
            popupManager.ShowPopup( MultiplayerPopup.WaitingForOpponent );
    }

    private void ShowError()
    {
        inputField.text = errorText;
    }
}
