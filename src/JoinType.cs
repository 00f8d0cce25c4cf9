/// <summary>
/// Internal list of four room operations: create, join, join random, and join or create.
/// </summary>
internal enum JoinType
{
    CreateRoom,
    JoinRoom,
    JoinRandomRoom,
    JoinOrCreateRoom
}
