/*
 * Removes this object at Start on every peer except the one owning the nearest parent PhotonView.
 */
using UnityEngine;

public class MultiplayerDestroyIfNotMine : MonoBehaviour {

	void Start () {
		if (!GetComponentInParent<PhotonView> ().isMine) {
			Destroy (gameObject);
		}
	}
}
