/// <summary>
/// NotAssigned comes first, so a default ViewIDType value means NotAssigned.
/// </summary>
public enum ViewIDType {
	NotAssigned,
	MultiplayerManager,
	StartingAvatarBody,
	StartingAvatarExplosion
};
