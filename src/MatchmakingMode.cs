/// <summary>Internally used to define the different types of Matchmaking in PhotonNetwork.JoinRandomRoom</summary>
public enum MatchmakingMode : byte {
	/// <summary>
	/// Explicit byte values stay fixed when members are added or reordered.
	/// </summary>
	FillRoom = 0,
	SerialMatching = 1,
	RandomMatching = 2
};
