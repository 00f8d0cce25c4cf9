/// <summary>Defines the type of a lobby. It affects how rooms are listed and how matchmaking is handled.</summary>
public enum LobbyType : byte {
	/// <summary>This lobby type lists rooms like SqlLobby but does not use SQL. Works with PhotonNetwork.JoinRandomRoom() using any matching rooms.</summary>
	Default = 0,

	/// <summary>This lobby is used until Photon Server v4.1.0.8. This lobby also exist in all later versions but should not be used as matchmaking is much slower than on Default lobbies. Room-lists will be sent to the client as ASCII text (instead of byte[]). Filter uses SQL-like WHERE clauses.</summary>
	SqlLobby = 2,

	/// <summary>This lobby is meant to be used temporarily and should not be joined by clients. It allows you to match up players for a room along specific expected properties, without keeping those players in a lobby while they wait. Attention: These rooms are short-lived. Room-lists and room properties will not be sent to clients. This lobby can be joined by clients temporarily. This allows you to find out the names of the room's players and to check properties (but set not of those). You can't join rooms from an AsyncRandomLobby, officially. However, the send features can be used directly with "room-name". <b>You need at least Photon Server v4.1.0.6 to use this lobby.</b></summary>
	AsyncRandomLobby = 3
};
