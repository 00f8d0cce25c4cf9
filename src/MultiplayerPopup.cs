/// <summary>
/// Lists seven multiplayer popups with explicit int values 0 to 6, so reordering the members leaves
/// each number unchanged.
/// </summary>
public enum MultiplayerPopup : int {
	Random = 0,
	Result = 1,
	WaitingForOpponent = 2,
	OpponentLeft = 3,
	Invite = 4,
	Join = 5,
	NoConnection = 6
}
