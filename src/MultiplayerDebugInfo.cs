/*
 * Rebuilds a text panel every frame with connection and match state. It shows Photon connection,
 * offline mode, room and player count, obstacle start time, both ready flags from
 * MultiplayerManager and the winner flags from MultiplayerArbitrator.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerDebugInfo : MonoBehaviour {

	[SerializeField] private Text textField;

	void Update () {
		// PhotonNetwork.room is null outside a room, so "none" is shown instead of dereferencing
		// it.
		string roomName = PhotonNetwork.room == null ? "none" : PhotonNetwork.room.name;
		// Cleared each frame so the lines are not appended to the previous frame's text.
		textField.text = string.Empty;
		textField.text += "\n MultiplayerMode: " + MultiplayerManager.GUIMultiplayerMode;
		textField.text += "\n connected: " + PhotonNetwork.connected;
		textField.text += "\n offlineMode: " + PhotonNetwork.offlineMode;
		textField.text += "\n inRoom: " + PhotonNetwork.inRoom;
		textField.text += "\n room.name: " + roomName;
		textField.text += "\n playerList.Length: " + PhotonNetwork.playerList.Length;
		textField.text += "\n obstaclesStartTime: " + ObstaclesTime.time;
		textField.text += "\n meReady: " + SingletonPhoton<MultiplayerManager>.Instance.meReady;
		textField.text += "\n opponentReady: " + SingletonPhoton<MultiplayerManager>.Instance.opponentReady;
		textField.text += "\n isWinner: " + SingletonPhoton<MultiplayerArbitrator>.Instance.HasWinner;
		textField.text += "\n meWon: " + SingletonPhoton<MultiplayerArbitrator>.Instance.MeWon;
	}
}
