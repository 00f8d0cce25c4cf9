/// <summary>
/// Names two sides, left and right, with implicit values 0 and 1.
/// </summary>
public enum Side {
	left, right,
}
