/// <summary>
/// All adds scale to PositionAndRotation, while OnlyScale sends scale without position or rotation.
/// </summary>
public enum OnSerializeTransform {
	///<summary>Will serialize the position of the Transform.</summary>
	OnlyPosition = 0,
	///<summary>Will serialize the rotation of the Transform.</summary>
	OnlyRotation = 1,
	///<summary>Will serialize the scale of the Transform.</summary>
	OnlyScale = 2,
	///<summary>Will serialize both position and rotation of the Transform.</summary>
	PositionAndRotation = 3,
	///<summary>Will serialize position, rotation and scale of the Transform.</summary>
	All = 4
};
