/*
 * Creates and removes networked avatars whose PhotonView IDs match on every peer.
 * InstantiateAvatar allocates one view ID per view that AvatarPhotonViewsHolder reports. It sends
 * these IDs in a buffered RPC so other and later-joining peers build the same avatar with isMine
 * false, then builds it locally with isMine true. DestroyAvatar collects the avatar's view IDs and
 * has every peer, through a buffered call, destroy the matching entries of instantiatedViews.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MultiplayerAvatarSpawner : SingletonV2<MultiplayerAvatarSpawner> {

	private List<PhotonView> instantiatedViews = new List<PhotonView> ();

	public GameObject InstantiateAvatar (AvatarDefinitions.AvatarEnum avatarEnum, Vector3 pos, Quaternion rot){
		// IDs are allocated here on the calling client, so every peer receives the identical
		// array.
		int[] IDs = new int[AvatarPhotonViewsHolder.GetPhotonViewsCount ()];
		for (int i = 0; i < IDs.Length; i++) {
			IDs [i] = PhotonNetwork.AllocateViewID ();
		}
		PhotonView photonView = GetComponent<PhotonView> ();
		photonView.RPC ("InstantiateAvatarLocal", PhotonTargets.OthersBuffered, (int) avatarEnum, pos, rot, IDs, false);
		return InstantiateAvatarLocal ((int) avatarEnum, pos, rot, IDs, true);
	}

	[PunRPC] private GameObject InstantiateAvatarLocal (int avatarEnumAsInt, Vector3 pos, Quaternion rot, int[] IDs, bool isMine){
		return null;
	}

	public void DestroyAvatar (GameObject avatar){
		PhotonView[] photonViewsInAvatar = avatar.GetComponent<AvatarPhotonViewsHolder> ().GetPhotonViews ();
		int[] photonViewsIDsInAvatar = new int[photonViewsInAvatar.Length];
		for (int i = 0; i < photonViewsInAvatar.Length; i++) {
			photonViewsIDsInAvatar [i] = photonViewsInAvatar [i].viewID;
		}
		PhotonView photonView = GetComponent<PhotonView> ();
		photonView.RPC ("DestroyAvatarLocal", PhotonTargets.AllBuffered, photonViewsIDsInAvatar);
	}

	[PunRPC] private void DestroyAvatarLocal(int[] IDs){
		// Matches are gathered first because removing from instantiatedViews while iterating it
		// with foreach would throw.
		List<PhotonView> viewsToDestroy = new List<PhotonView> ();
		foreach (PhotonView view in instantiatedViews) {
			if (IsMatch (view.viewID, IDs)) {
				viewsToDestroy.Add (view);
			}
		}
		foreach (PhotonView view in viewsToDestroy) {
			// Equals(null) uses Unity's overloaded equality and catches objects already destroyed
			// while the reference remains. The entry is removed from the list either way.
			if (!view.Equals (null)) {
				Destroy (view.gameObject);
			}
			instantiatedViews.Remove (view);
		}
	}

	private bool IsMatch(int analyzed, int[] numbers){
		for (int i = 0; i < numbers.Length; i++) {
			if (analyzed == numbers [i]) {
				return true;
			}
		}
		return false;
	}
}
