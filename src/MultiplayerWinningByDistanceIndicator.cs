/*
 * The slider follows the arbitrator's distance factor each frame until SetWinner freezes it at 1
 * or 0 and starts blinking. Reset runs on enable and on each session start or end; it stops the
 * blinking and resumes tracking.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerWinningByDistanceIndicator : MonoBehaviour {

	[SerializeField] private Slider slider;
	[SerializeField] private BlinkingActive blinking;
	private bool working = true;

	/// <summary>
	/// Subscribed in Awake and removed in OnDestroy, so resets also arrive while the object is
	/// disabled.
	/// </summary>
	void Awake () {
		GameManager.OnSessionStarted += Reset;
		GameManager.OnSessionEnded += Reset;
	}

	void OnDestroy () {
		GameManager.OnSessionStarted -= Reset;
		GameManager.OnSessionEnded -= Reset;
	}
	
	void Update () {
		if (working)
			slider.value = SingletonPhoton<MultiplayerArbitrator>.Instance.WinningByDistanceFactor;
	}

	public void SetWinner(){
		slider.value = SingletonPhoton<MultiplayerArbitrator>.Instance.MeWon ? 1 : 0;
		blinking.enabled = true;
		working = false;
	}

	void OnEnable(){
		Reset ();
	}

	void Reset(){
		blinking.enabled = false;
		working = true;
	}
}
