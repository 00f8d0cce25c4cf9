/*
 * Decides the winner of a two-player round, with the master client as the only judge. A crash or
 * distance lead reported on either peer is routed to the master. If no winner is set yet, the
 * master confirms its own outcome locally and sends the mirrored confirmation to the other peer.
 * OnMeWon or OnMeLost then updates the scores, and OnDeterminingWinner ends the round, shows the
 * result popup and awards rank points. hasWinner stays set until ResetHasWinner or Reset is
 * called.
 */
using UnityEngine;

public class MultiplayerArbitrator : SingletonPhoton<MultiplayerArbitrator> {

	[SerializeField] private InfoMessage infoMessage;
	[SerializeField] private MultiplayerHelpers helpers;
	[SerializeField] private MultiplayerPopupManager popupManager;
	[SerializeField] private MultiplayerWinningByDistanceIndicator distanceIndicator;
	[SerializeField] private MultiplayerRank multiplayerRank;
	[SerializeField] private int distanceToWin = 100;
	public int winnerRankingReward = 2;
	public int loserRankingReward = -1;
	[HideInInspector] public Transform me;
	[HideInInspector] public Transform opponent;
	private int myScore = 0;
	private int opponentScore = 0;
	private bool hasWinner;
	private bool meWon;
	private bool settledByDistance;
	private float winningByDistanceFactor;
	public int MyScore { get { return myScore; } }
	public int OpponentScore { get { return opponentScore; } }
	public float WinningByDistanceFactor { get { return winningByDistanceFactor; } }
	public bool HasWinner { get { return hasWinner; } }
	public bool MeWon { get { return meWon; } }

	void Update () {
		if (me != null && opponent != null) {
			// InverseLerp maps the height difference onto 0..1. With distanceToWin 100, being 50
			// above the opponent gives 0.75, a lead of 100 or more gives 1, and -100 or less gives
			// 0.
			winningByDistanceFactor = Mathf.InverseLerp (-distanceToWin, distanceToWin, (me.position.y - opponent.position.y)); // Using height difference as distance to win by distance
			// This check runs every frame while the lead holds; on the master, hasWinner blocks
			// repeated confirmations.
			if (winningByDistanceFactor >= 1) {
				OnMeWonByDistance ();
			}
		}
	}

	/// <summary>
	/// The local crash and death events fire at once on either peer; only the round outcome goes
	/// through the master.
	/// </summary>
	public void OnMeDiedByCrash(){
		GameManager.OnPlayerCrash.Invoke ();
		GameManager.OnPlayerDied.Invoke ();
		if (PhotonNetwork.isMasterClient) {
			if (!hasWinner) {
				OnMeDiedByCrashConfirmed ();
				// The opponent's copy runs OnOpponentDiedByCrashConfirmed, so that peer records a
				// win.
				photonView.RPC ("OnOpponentDiedByCrashConfirmed", PhotonTargets.Others, false); // This <false> is for disconnection
			}
		} else {
			// A non-master cannot decide, so it asks the master, whose OnOpponentDiedByCrash
			// performs the confirmation for both sides.
			photonView.RPC ("OnOpponentDiedByCrash", PhotonTargets.Others);
		}
	} 

	[PunRPC] private void OnMeDiedByCrashConfirmed(){
		settledByDistance = false;
		OnMeLost ();
	}

	[PunRPC] private void OnOpponentDiedByCrash(){
		if (PhotonNetwork.isMasterClient && !hasWinner) {
			OnOpponentDiedByCrashConfirmed (false); // This <false> is for disconnection
			photonView.RPC ("OnMeDiedByCrashConfirmed", PhotonTargets.Others);
		}
	}

	/// <summary>
	/// byDisconnect true makes the result popup appear with 0 instead of 3 and forces the winner
	/// reward.
	/// </summary>
	[PunRPC] private void OnOpponentDiedByCrashConfirmed(bool byDisconnect = false){ //Optional for disconnection
		settledByDistance = false;
		OnMeWon (byDisconnect);
	}

	private void OnMeWonByDistance (){
		if (PhotonNetwork.isMasterClient) {
			if (!hasWinner) {
				OnMeWonByDistanceConfirmed ();
				photonView.RPC ("OnOpponentWonByDistanceConfirmed", PhotonTargets.Others);
			}
		} else {
			photonView.RPC ("OnOpponentWonByDistance", PhotonTargets.Others);
		}
	}

	[PunRPC] private void OnMeWonByDistanceConfirmed(){
		settledByDistance = true;
		OnMeWon ();
	}

	[PunRPC] private void OnOpponentWonByDistance(){
		if (PhotonNetwork.isMasterClient && !hasWinner) {
			OnOpponentWonByDistanceConfirmed ();
			photonView.RPC ("OnMeWonByDistanceConfirmed", PhotonTargets.Others);
		}
	}

	[PunRPC] private void OnOpponentWonByDistanceConfirmed(){
		settledByDistance = true;
		OnMeLost ();
	}

	private void OnMeWon(bool byDisconnect = false){ // Determines player's victory: Source: OnOpponentDiedByCrashConfirmed, OnMeWonByDistanceConfirmed
		meWon = true;
		myScore++;
		helpers.SpawnPlayerWonMarker (me);
		OnDeterminingWinner (byDisconnect);
	}

	private void OnMeLost(){ // Determines player's loss: Source: OnMeDiedByCrashConfirmed, OnOpponentWonByDistanceConfirmed
		meWon = false;
		opponentScore++;
		OnDeterminingWinner ();
	}

	/// <summary>
	/// Reward is winnerRankingReward (2 by default) when meWon or disconnected, else
	/// loserRankingReward (-1). settledByDistance decides whether the distance indicator is frozen
	/// on the result.
	/// </summary>
	private void OnDeterminingWinner(bool byDisconnect = false){ // This one closes the game and withdraws functions
		hasWinner = true;
		popupManager.ShowPopup (MultiplayerPopup.Result, byDisconnect ? 0 : 3);
		MultiplayerManager.Instance.arePlaying = false;
		if (settledByDistance)
			distanceIndicator.SetWinner ();
		multiplayerRank.AddPoints (byDisconnect || meWon ? winnerRankingReward : loserRankingReward);
	}

	/// <summary>
	/// Handled as if the opponent crashed, with no RPC sent.
	/// </summary>
	public void OpponentDisconnected(){ // This one handles diconnection
		OnOpponentDiedByCrashConfirmed (true); // This <true> is for disconnection
	}

	/// <summary>
	/// Clears both the winner flag and the scores; ResetHasWinner alone keeps the scores across
	/// rounds.
	/// </summary>
	public void Reset(){
		ResetHasWinner ();
		ResetScore ();
	}

	public void ResetHasWinner(){
		hasWinner = false;
	}

	public void ResetScore(){
		myScore = 0;
		opponentScore = 0;
	}
}
