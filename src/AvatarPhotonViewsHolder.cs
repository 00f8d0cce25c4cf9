using UnityEngine;

// Sits on an avatar's root and hands out the avatar's PhotonViews, in the order both players number them
public class AvatarPhotonViewsHolder : MonoBehaviour {

	private const int photonViewsCount = 2; // Every avatar has the same two: its body's and its piece explosion's (see PhotonViewIDTable)

	public static int GetPhotonViewsCount(){
		return photonViewsCount;
	}

	public PhotonView[] GetPhotonViews(){
		return GetComponentsInChildren<PhotonView> (true);
	}
}
