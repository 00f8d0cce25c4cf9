using System;
using System.Collections;

using UnityEngine;
// This class is managing PhotonNetwork
public class MultiplayerManager : SingletonPhoton<MultiplayerManager> {
	[SerializeField] private GameObject debugInfo;
	[SerializeField] private InputManager inputManager;
	[SerializeField] private PhotonViewIDDefensiveMechanism idDefensiveMechanism;
	[SerializeField] private TileSelectorManager tileSelectorManager;
	[SerializeField] private MultiplayerArbitrator multiplayerArbitrator;
	[SerializeField] public ConnectionManager connectionManager;
	[SerializeField] private InfoMessage infoMessage;
	[SerializeField] private CountingDown countingDown;
	[SerializeField] private float secondsToTimeout = 10.0f;
	public MultiplayerPopupManager popupManager;
	// The multiplayer mode is different than PhotonNetwork.inRoom. MultiplayerMode is showing only if this mode is available for player to choose in GUI
	public static bool GUIMultiplayerMode {
		get {
			return GUImultiplayerMode;
		}
		set {
			bool wasMultiplayerMode = GUImultiplayerMode;
			GUImultiplayerMode = value;
			if(wasMultiplayerMode != GUImultiplayerMode){
				OnMultiGUImodeChanged ();
			}
		}
	}
	private static bool GUImultiplayerMode = false;
	[HideInInspector] public bool arePlaying;
	[HideInInspector] public bool meReady;
	[HideInInspector] public bool opponentReady;
	[HideInInspector] public bool blockDisconnectOnUnfocus;
	private Coroutine onSessionStartedActionCoroutine;
	private DateTime lastOpponentCheckIn;
	private bool counting;
	private bool meLoaded;
	private bool opponentLoaded;
	[HideInInspector] public AvatarDefinitions.AvatarEnum opponentAvatar = AvatarDefinitions.AvatarEnum.Bacteria;

	public static Action OnPlayerJoinedRoom = delegate {};
	public static Action OnPlayerListLengthChanged = delegate {};
	public static Action OnMultiplayerModeChanged = delegate {};
	public static Action OnPlayerJoinRoomFailed = delegate {};
	public static Action OnPlayerCreatedRoom = delegate {};
	public static Action OnMultiGUImodeChanged = delegate {};

	void Awake(){
		// Runs the singleton base setup before the handlers are subscribed.
		base.Awake ();
		GameManager.OnSessionStarted += OnSessionStartedAction;
		GameManager.OnSessionEnded += ExitCounting;
		OnMultiplayerModeChanged += OnMultiplayerModeChangedAction;
		inputManager.OnInputJump += OnPlayerJump;
		StartCoroutine (TimeoutWatchDog ());
		if (idDefensiveMechanism == null) {
			Debug.LogError ("There is not PhotonViewIDDefensiveMechanism! Add it to your scene, othwerwise multiplayer won't work.");
		}
	}

	void Update () {
		if (PhotonNetwork.inRoom) {
			// Sent every frame while in a room, so the opponent's copies of these flags follow
			// ours without any acknowledgement.
			photonView.RPC ("SetOpponentReady", PhotonTargets.Others, meReady);
			photonView.RPC ("SetOpponentLoaded", PhotonTargets.Others, meLoaded);
		}
	}

	IEnumerator TimeoutWatchDog (){ // This is for detecion of opponent timeout (multiplayerArbitrator.OnOpponentDiedByCrashConfirmed(true))
		while (true) {
			// Only runs with an online opponent present. Each side pings every 0.5 s, so with
			// secondsToTimeout 10 about twenty missed pings end the match.
			if (PhotonNetwork.connected && !PhotonNetwork.offlineMode && PhotonNetwork.playerList.Length > 1) {
				photonView.RPC ("CheckIn", PhotonTargets.Others);
				// lastOpponentCheckIn has to be refreshed on join and connect, which OnJoinedRoom
				// and OnPhotonPlayerConnected do through CheckIn; otherwise this fires at once.
				if ((DateTime.Now - lastOpponentCheckIn).TotalSeconds > secondsToTimeout) {
					OnPhotonPlayerDisconnected ();
					Debug.Log ("Multiplayer opponent timeout WatchDog");
				}
			}
			yield return new WaitForSeconds (0.5f);
		}
	}

	[PunRPC] private void CheckIn(){
		lastOpponentCheckIn = DateTime.Now;
	}

	void OnApplicationFocus(bool focused){
		if (!focused && GUIMultiplayerMode && !AdsGameAdapter.isShowingAd && !blockDisconnectOnUnfocus) { // Ad cannot close the game! Also if showing UI through blockDisconnectOnUnfocus
			connectionManager.Disconnect ();
			popupManager.HidePopups (true);
			Singleton<GameManager>.Instance.RunEndSessionWithDelay (0); // Ends the session and brings the menu back (raising OnSessionEnded alone left a race's HUD on screen)
		}
	}

	[PunRPC] void SetSeed(int seed, bool refresh){
		tileSelectorManager.SetMultiplayerSeed (seed, refresh);
	}

	[PunRPC] void SetOpponentAvatar(int avatarEnumAsInt){
		// An unknown or unavailable avatar index falls back to Bacteria.
		if (CommonMethods.IsAvatarAvailable(avatarEnumAsInt)) {
			opponentAvatar = (AvatarDefinitions.AvatarEnum) avatarEnumAsInt;
		} else {
			opponentAvatar = AvatarDefinitions.AvatarEnum.Bacteria;
		}
	}

	[PunRPC] void SetOpponentReady(bool value){
		opponentReady = value;
	}

	[PunRPC] void SetOpponentLoaded(bool value){
		opponentLoaded = value;
	}

	[PunRPC] void OnSessionStartedRPC(){
		if (!counting) { 
			counting = true; // This is for avoiding double counting that can double the length of countdown
			onSessionStartedActionCoroutine = StartCoroutine (OnSessionStartedActionCoroutine ());
		}
	}

	void OnSessionStartedAction(){
		if (!PhotonNetwork.offlineMode) {
			// All includes this client, so both players start the countdown through the same RPC
			// path and the counting guard.
			photonView.RPC ("OnSessionStartedRPC", PhotonTargets.All);
		}
	}

	IEnumerator OnSessionStartedActionCoroutine(){
		//Silent countdown without UI (only for synchronization)
		arePlaying = true;
		Singleton<GameManager>.Instance.SetPause (true);
		SingletonPhoton<MultiplayerArbitrator>.Instance.ResetHasWinner ();
		Singleton<GameManager>.Instance.StartGame (false);
		photonView.RPC ("SetOpponentAvatar", PhotonTargets.Others, (int) PlayerPrefsAdapter.SelectedAvatar);
		if (PhotonNetwork.isMasterClient) {
			// Only the master picks the seed, from 0 to 99999, so both clients build the same
			// tiles.
			photonView.RPC ("SetSeed", PhotonTargets.All, UnityEngine.Random.Range (0, 100000), false);
		}
		meLoaded = true;
		// opponentLoaded comes from the per-frame SetOpponentLoaded RPC in Update.
		while (!meLoaded || !opponentLoaded) { // Wait to equal-load the level (important for counting :D)
			yield return null;
		}
		Singleton<ObstaclesTime>.Instance.StartTime ();
		//Actual countdown with UI
		countingDown.Run ();  // This one has its own lifetime calculation to be short as much as possible
		yield return new WaitForSeconds (countingDown.GetRunTime ());
		// These flags are cleared only after the countdown, so the next session waits for both
		// players to load again.
		counting = false;
		meReady = false;
		meLoaded = false;
		Singleton<GameManager>.Instance.SetInput (true);
	}

	void OnPlayerJump(Side side){
		// A jump unpauses only after the countdown, because counting is still true until then.
		if (!PhotonNetwork.offlineMode && !counting) {
			if (GameManager.isPaused) {
				Singleton<GameManager>.Instance.SetPause (false);
			}
		}
	}

	void OnMultiplayerModeChangedAction(){ // This action is performed when multiplayer mode is disabled/disconnect (CustomLevel.cs HubReached)
		if (!GUIMultiplayerMode && !PhotonNetwork.offlineMode) {
			connectionManager.Disconnect ();
		}
	}

	/// <summary>
	/// The player with the lower ID is first, e.g. IDs 1 and 2 make the player with ID 1 first. A
	/// player alone in a room also counts as first.
	/// </summary>
	public bool IsFirstPlayer(){
		if (PhotonNetwork.playerList.Length > 1){
			if (PhotonNetwork.playerList [0].isLocal) {
				return (PhotonNetwork.playerList [0].ID < PhotonNetwork.playerList [1].ID);
			} else {
				return (PhotonNetwork.playerList [0].ID > PhotonNetwork.playerList [1].ID);
			}
		} else {
			return true;
		}
	}

	void Reset(){ // This one should be called once new seesion starts or new room is joined. Otherwise there could be some counting issue
		counting = false;
		arePlaying = false;
		multiplayerArbitrator.Reset ();
	}

	void ExitCounting(){
		counting = false;
		// StopCoroutine skips the coroutine's own cleanup, which is why counting and meLoaded are
		// reset here.
		meLoaded = false; // Else a session ended during the countdown keeps telling the next opponent this player has loaded
		if (onSessionStartedActionCoroutine != null) {
			StopCoroutine (onSessionStartedActionCoroutine);
		}
	}

	protected virtual void OnPhotonPlayerConnected(){
		CheckIn ();
		OnPlayerListLengthChanged ();
		SingletonPhoton<MultiplayerArbitrator>.Instance.ResetScore ();
		// A new opponent gets a fresh seed with refresh true, and the round score starts again
		// from zero.
		photonView.RPC ("SetSeed", PhotonTargets.All, UnityEngine.Random.Range (0, 100000), true);
	}

	protected virtual void OnPhotonPlayerDisconnected(){
		OnPlayerListLengthChanged ();
		// Outside a race the session ends and the left popup shows; during a race the arbitrator
		// awards the win instead.
		if (!arePlaying) {
			connectionManager.Disconnect ();
			GameManager.OnSessionEnded ();
			popupManager.ShowPopup (MultiplayerPopup.OpponentLeft, 0);
		} else {
			connectionManager.Disconnect ();
			multiplayerArbitrator.OpponentDisconnected (); // This one is working only if player is already playing (arePlaying condition)
		}
	}

	protected virtual void OnJoinedRoom() {
		OnPlayerListLengthChanged();
		Reset ();
		CheckIn ();
	}

	public virtual void OnPhotonJoinRoomFailed(){
		OnPlayerJoinRoomFailed ();
	}

	public virtual void OnCreatedRoom(){
		OnPlayerCreatedRoom ();
	}
}
