/*
 * Starts a random-room connection as soon as it is enabled. Each frame it switches to the waiting
 * popup once a second player is in the room. Cancel disconnects and hides the popups.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MultiplayerRandomPopup : MonoBehaviour
{
    [SerializeField]
    private MultiplayerPopupManager popupManager;

    private void OnEnable()
    {
        SingletonPhoton<MultiplayerManager>.Instance.connectionManager.ConnectToRandomRoom();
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
