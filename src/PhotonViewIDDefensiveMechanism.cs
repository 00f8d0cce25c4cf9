using System;
using System.Collections.Generic;
using UnityEngine;

public class PhotonViewIDDefensiveMechanism : MonoBehaviour {

	[SerializeField] private PhotonViewIDTable idTable;
	/// <summary>
	/// Static, so the same dictionary is shared by every instance and outlives scene loads.
	/// </summary>
	public static Dictionary<ViewIDType, PhotonViewIDHolder> usedIDs = new Dictionary<ViewIDType, PhotonViewIDHolder>();

	void Awake(){
		if (idTable == null) {
			Debug.LogError ("No PhotonViewIDTable in scene ! Multiplayer won't work.");
		}
		ApplyIDs ();
	}

	private static void ApplyIDs(){ // This is for PhotonViewIDHolders that are added to PhotonViews. If it is correctly added and there is PhotonViewIDTable, everything will be fine. Otherwise nothing works
		// FindObjectsOfType returns only active objects, so scene views on inactive objects are
		// not checked here.
		PhotonView[] photonViews = UnityEngine.Object.FindObjectsOfType<PhotonView> ();
		foreach (PhotonView photonView in photonViews) {
			// Only scene views go through here; avatar views get their IDs from AllocateViewID
			// instead.
			if (photonView.isSceneView) {
				PhotonViewIDHolder photonViewIDHolder = photonView.GetComponent<PhotonViewIDHolder> ();
				if (!(photonViewIDHolder == null)) {
					photonViewIDHolder.CheckAndApply ();
				} else {
					Debug.LogError ("No PhotonViewIDHolder attached to scene PhotonView! Multiplayer won't work. Gameobject: " + photonView.gameObject.name);
				}
			}
		}
	}
}
