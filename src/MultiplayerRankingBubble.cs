/*
 * Shows the stored rank points next to the points required by multiplayerRank. It refreshes on
 * enable and whenever MultiplayerRank.OnRankPointsChanged fires while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerRankingBubble : MonoBehaviour {

	[SerializeField] private Text actualRankPointsText;
	[SerializeField] private Text requiredRankPointsText;
	[SerializeField] private MultiplayerRank multiplayerRank;

	void OnEnable () {
		Refresh ();
		MultiplayerRank.OnRankPointsChanged += Refresh;
	}

	private void OnDisable(){
		MultiplayerRank.OnRankPointsChanged -= Refresh;
	}

	private void Refresh(){
		actualRankPointsText.text = CustomPrefs.RankPoints.ToString ();
		requiredRankPointsText.text = multiplayerRank.GetRequiredRankPoints ().ToString ();
	}
}
