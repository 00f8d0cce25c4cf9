/// <summary>Defines target group of players for PUN's RPC and event calls.</summary>
public enum ReceiverGroup : byte {
	/// <summary>All players in the same room (aka game) except the sender.</summary>
	Others,
	/// <summary>All players in the same room (aka game), including the sender.</summary>
	All,
	///<summary>The server which is the ,master of this room. Useful when only the server changes the room's properties.</summary>
	MasterClient
};
