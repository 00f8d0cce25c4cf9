/// <summary>Defines if a PhotonView's ownership can be taken away from the owner. Affects RequestOwnership and TransferOwnership.</summary>
/// <remarks>If this enum is not "Fixed", the current owner can accept or deny ownership requests.</remarks>
public enum OwnershipOption {
	/// <summary>Ownership is fixed. A PhotonView with this setting can't change owner after initialization. Instantiated objects are owned by their creator.</summary>
	Fixed,
	/// <summary>Ownership can "switch" to whoever called TransferOwnership last.</summary>
	Takeover,
	/// <summary>Ownership can be requested with a call to RequestOwnership but must be approved by the current owner.</summary>
	Request
};
