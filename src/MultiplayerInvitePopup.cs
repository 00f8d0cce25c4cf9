/*
 * Shows a room code for a friend to join and waits for them. Enabling it creates the room and
 * displays the code that call returns. Each frame it switches to the waiting popup once the room
 * holds more than one player. Cancel disconnects and hides every popup.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MultiplayerInvitePopup : MonoBehaviour
{
    [SerializeField]
    private Text codeText;
    [SerializeField]
    private MultiplayerPopupManager popupManager;

    private void OnEnable()
    {
        codeText.text = SingletonPhoton<MultiplayerManager>.Instance.connectionManager.ConnectAndCreateRoomForFriend();
        // Keeps the room when focus is lost to send the code, as the join popup does.
        SingletonPhoton<MultiplayerManager>.Instance.blockDisconnectOnUnfocus = true;
    }

    private void OnDisable()
    {
        SingletonPhoton<MultiplayerManager>.Instance.blockDisconnectOnUnfocus = false;
    }

    private void Update()
    {
        if( PhotonNetwork.playerList.Length > 1 )
            popupManager.ShowPopup( MultiplayerPopup.WaitingForOpponent );
    }

    public void OnCancelClicked()
    {
        SingletonPhoton<MultiplayerManager>.Instance.connectionManager.Disconnect();
        popupManager.HidePopups();
    }
}
