/*
 * Holds a direction vector for each piece, set in the Inspector and defaulting to (1, 1); the
 * Vector3 literal converts to Vector2 by dropping z.
 */
using UnityEngine;

public class StoreAvatarPiece : MonoBehaviour {
	public Vector2 direction = new Vector3 (1, 1);
}
