using UnityEngine;

// Connects the multiplayer menus to Photon: the offline room that single player plays in, random matches, and rooms that a friend joins by code
public class ConnectionManager : MonoBehaviour {

	private enum ConnectAction { None, JoinRandomRoom, CreateRoomForFriend, JoinRoomOfFriend }

	private const string gameVersion = "1";
	private const byte maxPlayersInRoom = 2;
	private const int codeLength = 5;
	private const string codeCharacters = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789"; // Upper case, without the look-alikes I, O, 0 and 1
	private ConnectAction connectAction = ConnectAction.None;
	private string roomCode;

	void Awake(){ // Before the level and the player wake, so single player is offline from the start
		GoOffline ();
	}

	public void ConnectToRandomRoom(){
		Connect (ConnectAction.JoinRandomRoom, null);
	}

	public string ConnectAndCreateRoomForFriend(){ // The code is shown at once, so it is made here and becomes the room's name
		string code = string.Empty;
		for (int i = 0; i < codeLength; i++) {
			code += codeCharacters [Random.Range (0, codeCharacters.Length)];
		}
		Connect (ConnectAction.CreateRoomForFriend, code);
		return code;
	}

	public void ConnectToFriend(string code){ // A failure reaches MultiplayerManager.OnPhotonJoinRoomFailed
		Connect (ConnectAction.JoinRoomOfFriend, code);
	}

	public void Disconnect(){
		connectAction = ConnectAction.None;
		if (!PhotonNetwork.offlineMode || !PhotonNetwork.inRoom) { // Already back in the offline room when called twice
			GoOffline ();
		}
	}

	private void GoOffline(){ // Single player runs in the offline room: its RPCs and PhotonNetwork.Instantiate need a room
		PhotonNetwork.Disconnect ();
		PhotonNetwork.offlineMode = true;
		PhotonNetwork.CreateRoom (null);
	}

	private void Connect(ConnectAction action, string code){
		connectAction = action;
		roomCode = code;
		if (PhotonNetwork.offlineMode || PhotonNetwork.inRoom) {
			PhotonNetwork.Disconnect (); // Leaves the offline room, or the room of an earlier match
		}
		switch (PhotonNetwork.connectionStateDetailed) {
		case ClientState.ConnectedToMaster:
			OnConnectedToMaster ();
			break;
		case ClientState.PeerCreated:
		case ClientState.Disconnected:
			PhotonNetwork.ConnectUsingSettings (gameVersion);
			break;
		// Otherwise connecting or joining is under way, and its callback acts on the latest request (a popup may ask twice)
		}
	}

	void OnConnectedToMaster(){
		switch (connectAction) {
		case ConnectAction.JoinRandomRoom:
			PhotonNetwork.JoinRandomRoom ();
			break;
		case ConnectAction.CreateRoomForFriend:
			PhotonNetwork.CreateRoom (roomCode, new RoomOptions () { MaxPlayers = maxPlayersInRoom, IsVisible = false }, TypedLobby.Default);
			break;
		case ConnectAction.JoinRoomOfFriend:
			PhotonNetwork.JoinRoom (roomCode);
			break;
		}
	}

	void OnPhotonRandomJoinFailed(){ // No visible room has a free place, so this player opens one
		PhotonNetwork.CreateRoom (null, new RoomOptions () { MaxPlayers = maxPlayersInRoom, IsVisible = true }, TypedLobby.Default);
	}

	void OnJoinedRoom(){ // Online and offline alike: the avatar, the track and the join popup follow the room
		connectAction = ConnectAction.None;
		MultiplayerManager.OnPlayerJoinedRoom ();
	}

	void OnPhotonCreateRoomFailed(){
		ShowNoConnection ();
	}

	void OnFailedToConnectToPhoton(){
		ShowNoConnection ();
	}

	void OnConnectionFail(){
		ShowNoConnection ();
	}

	private void ShowNoConnection(){
		Disconnect ();
		SingletonPhoton<MultiplayerManager>.Instance.popupManager.ShowPopup (MultiplayerPopup.NoConnection);
	}
}
