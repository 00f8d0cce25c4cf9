/// <summary>
/// Explicit values 0 to 2; keep them unchanged if stored as numbers.
/// </summary>
public enum OnSerializeRigidBody {
	/// <summary>Will serialize the velocity of the rigidbody. Will apply the velocity before doing the position correction.</summary>
	OnlyVelocity = 0,
	///<summary>Will serialize the angularVelocity of the rigidbody.</summary>
	OnlyAngularVelocity = 1,
	/// <summary>Will serialize the velocity and angularVelocity of the rigidbody.</summary>
	All = 2
};
