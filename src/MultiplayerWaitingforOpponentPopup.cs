/*
 * Polls each frame until both players are ready, then hides the popups and starts the game. The
 * local ready flag is set once GameManager.IsReadyToPlay is true. The game starts only outside
 * offline mode, inside a room and with more than one player. Cancel clears the local ready flag
 * before disconnecting.
 */
using UnityEngine;

public class MultiplayerWaitingforOpponentPopup : MonoBehaviour
{
    [SerializeField]
    private MultiplayerPopupManager popupManager;

    void Update()
    {
        if( GameManager.IsReadyToPlay )
            SingletonPhoton<MultiplayerManager>.Instance.meReady = true;

        if( SingletonPhoton<MultiplayerManager>.Instance.meReady && SingletonPhoton<MultiplayerManager>.Instance.opponentReady &&
            !PhotonNetwork.offlineMode && PhotonNetwork.inRoom && PhotonNetwork.playerList.Length > 1 )
        {
            popupManager.HidePopups();
            Singleton<GameManager>.Instance.StartGame( true );
        }
    }

    public void OnCancelClicked()
    {
        SingletonPhoton<MultiplayerManager>.Instance.meReady = false;
        SingletonPhoton<MultiplayerManager>.Instance.connectionManager.Disconnect();
        popupManager.HidePopups();
    }
}
