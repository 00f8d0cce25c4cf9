using System;

/// <summary>
/// Defines target group of players for event and property syncs. Used to address "Game" or "Actor" (or both) channels.
/// </summary>
[Flags]
public enum PropertyTypeFlag : byte {
	None = 0,
	Game = 1,
	Actor = 1 << 1,
	/// <summary>
	/// Equals 3; check single channels with a bitwise AND, not equality.
	/// </summary>
	GameAndActor = Game | Actor,
}
