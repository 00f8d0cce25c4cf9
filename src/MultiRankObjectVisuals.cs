/*
 * Shows a rank badge: both shape images get their sprite from multiplayerRank, and the text shows
 * a rank number. By default it follows the player's stored rank and redraws whenever
 * MultiplayerRank.OnRankChanged fires while enabled. Once SetSpecifiedValues is called, it shows
 * the supplied rank instead and stops listening.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiRankObjectVisuals : MonoBehaviour {

	[SerializeField] private Image shapeBGImage;
	[SerializeField] private Image shapeImage;
	[SerializeField] private Text rankText;
	[SerializeField] private MultiplayerRank multiplayerRank;

	private bool useSpecifiedValues;

	/// <summary>
	/// Refresh runs right away on enable, so the badge is current before any rank change event
	/// arrives.
	/// </summary>
	void OnEnable () {
		if (!useSpecifiedValues) {
			Refresh ();
			MultiplayerRank.OnRankChanged += Refresh;
		}
	}

	void OnDisable(){
		if (!useSpecifiedValues) {
			MultiplayerRank.OnRankChanged -= Refresh;
		}
	}

	private void Refresh(){
		if (multiplayerRank != null) {
			shapeBGImage.sprite = multiplayerRank.GetRankShape ();
			shapeImage.sprite = multiplayerRank.GetRankShape ();
			rankText.text = CustomPrefs.Rank.ToString ();
		}
	}

	/// <summary>
	/// The flag is set first so that later OnEnable/OnDisable calls skip subscribing. Unsubscribing
	/// here keeps a change to the local player's rank from overwriting the supplied values.
	/// </summary>
	public void SetSpecifiedValues(MultiplayerRank multiplayerRank, int rank, int rankLevel){
		useSpecifiedValues = true;
		MultiplayerRank.OnRankChanged -= Refresh;
		this.multiplayerRank = multiplayerRank;
		shapeBGImage.sprite = multiplayerRank.GetRankShape (rankLevel);
		shapeImage.sprite = multiplayerRank.GetRankShape (rankLevel);
		rankText.text = rank.ToString ();
	}
}
