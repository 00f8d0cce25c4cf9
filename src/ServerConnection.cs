public enum ServerConnection {
	/// <summary>This server is where matchmaking gets done and where clients can get lists of rooms in games.</summary>
	MasterServer,
	/// <summary>This server handles a number of rooms to execute and relay messages between players (in the same room).</summary>
	GameServer,
	/// <summary>
	/// Implicitly 2; appending keeps MasterServer at 0 and GameServer at 1.
	/// </summary>
	NameServer
}
