using UnityEngine;
using System.Collections.Generic;

public class MultiplayerHelpers : MonoBehaviour {

	[SerializeField] private GameObject playerWonMarkerPrefab;
	private List<System.DateTime> playerWonMarkerAwardedTimes = new List<System.DateTime> (); // This one is for avoiding spam creation of PlayerWonMarker

	public void SpawnPlayerWonMarker(Transform player){
		// Sliding ten-minute window. Entries older than that no longer count toward the limit.
		playerWonMarkerAwardedTimes.RemoveAll(x=>(System.DateTime.Now-x).TotalMinutes>10); // Remove all items from a list that have become 10 minutes old
		// For example, an eleventh win within ten minutes spawns no marker.
		if (Singleton<SessionInfo>.Instance.SessionDistance >= 1 && playerWonMarkerAwardedTimes.Count < 10){ //Session should be longer that one meter, and there can't be more tha 10 player-won-markers awarded in 10 minutes
			playerWonMarkerAwardedTimes.Add (System.DateTime.Now);
			SpawnPlayerWonMarkerLocal (player.position);
		}
	}

	/// <summary>
	/// Called directly here, so the marker appears only on this client.
	/// </summary>
	[PunRPC] public void SpawnPlayerWonMarkerLocal(Vector3 position){
		GameObject.Instantiate (playerWonMarkerPrefab, position, Quaternion.identity);
	}
}
