/// <summary>
/// Stored as a byte. The values follow declaration order, so the order must not change.
/// </summary>
public enum JoinMode : byte
{
    /// <summary>
    /// Makes sure the player joins the room if is exists. If not, the op will fail/return.
    /// </summary>
    Default,
    /// <summary>Used to join a room or create it, if it does not exist, yet. Similar to calling JoinRoom but creating the room if it does not exist.</summary>
    CreateIfNotExists,
    /// <summary>Rejoins a room (after rejoining the client will get the current room state) or join the room if not previously in that room.</summary>
    JoinOrRejoin,
    /// <summary>Used to rejoin a room - it does NOT check if only that user was in the game. Useful if you want to switch characters, etc.</summary>
    RejoinOnly
}
