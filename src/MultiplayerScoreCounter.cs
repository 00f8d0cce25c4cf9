/*
 * Copies both players' round scores from MultiplayerArbitrator into two text fields every frame,
 * so no change events are needed.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerScoreCounter : MonoBehaviour {

	[SerializeField] private Text myScoreText;
	[SerializeField] private Text opponentScoreText;

	void Update () {
		myScoreText.text = SingletonPhoton<MultiplayerArbitrator>.Instance.MyScore.ToString ();
		opponentScoreText.text = SingletonPhoton<MultiplayerArbitrator>.Instance.OpponentScore.ToString ();
	}
}
