/*
 * Routes the game manager's static death, continue and session events to the player's components.
 * It subscribes in Awake and unsubscribes in OnDestroy. Pausing turns off controller physics, and
 * with it game input, and marks the game as not running. Death hides the avatar and collider,
 * stops particles and pauses. A continue after an ad either undoes that or keeps it, depending on
 * its flag. It also adds distance to the session total and keeps the best distance as a record
 * outside multiplayer GUI mode.
 */
using UnityEngine;

public class PlayerManager : MonoBehaviour
{
	[Header("Scripts References")]
	public PlayerLife playerLife;
	public PlayerVisual playerVisual;
	public PlayerController playerController;
	public AvatarAnimator avatarAnimator;
	public GameManager gameManager;

	void Awake()
	{
		GameManager.OnPlayerDied += OnPlayerDiedAction;
		GameManager.OnPlayerCrash += OnPlayerCrashAction;
		GameManager.OnContinueAfterAd += OnContinueAfterAdAction;
		GameManager.OnSessionEnded += OnSessionEndedAction;
		GameManager.OnSessionRestarted += OnSessionRestartedAction;
		GameManager.OnSessionStarted += OnSessionStartedAction;
	}

	void OnDestroy()
	{
		GameManager.OnPlayerDied -= OnPlayerDiedAction;
		GameManager.OnPlayerCrash -= OnPlayerCrashAction;
		GameManager.OnContinueAfterAd -= OnContinueAfterAdAction;
		GameManager.OnSessionEnded -= OnSessionEndedAction;
		GameManager.OnSessionRestarted -= OnSessionRestartedAction;
		GameManager.OnSessionStarted -= OnSessionStartedAction;
	}

	public void OnPlayerDiedAction()
	{
		SetPlayerEnabled(false, true);
		playerVisual.SetParticlesEnabled(false);
		SetPause(true);
	}

	public void OnPlayerCrashAction()
	{
		SetPause(true);
		transform.localRotation = Quaternion.identity;
	}

	public void OnContinueAfterAdAction( bool state )
	{
		SetPlayerEnabled(state, true);
		playerVisual.SetParticlesEnabled( state );
		// A true state resumes play, while false leaves the player hidden and paused.
		SetPause(!state);
	}

	void OnSessionEndedAction()
	{
		playerController.Restart();
	}

	void OnSessionRestartedAction()
	{
		playerVisual.SetParticlesEnabled( true );
	}

	void OnSessionStartedAction()
	{
		Achievements.UnlockRecordAchievement();
		playerLife.polyCollider.enabled = true;
		avatarAnimator.RunAnimation( AvatarAnimator.PlayerAnim.Happy );
	}

	public void AddDistance( int value )
	{
		// For example, with a record of 100, a session at 95 and a value of 10, the session
		// reaches 105 and becomes the new record.
		Singleton<SessionInfo>.Instance.SessionDistance += value;

		if( Singleton<SessionInfo>.Instance.SessionDistance > PlayerPrefsAdapter.RecordDistance && ( !MultiplayerManager.GUIMultiplayerMode ) )
		{
			PlayerPrefsAdapter.RecordDistance = Singleton<SessionInfo>.Instance.SessionDistance;
			Achievements.UnlockRecordAchievement();
		}
	}

	public void SetPause( bool value )
	{
		playerController.SetPhysicsEnabled( !value );
		playerLife.gameIsRunning = !value;
	}

	public void Hide2DLight()
	{
		playerVisual.Hide2DeLight();
	}

	private void SetPlayerEnabled( bool value, bool ignoreLight = false )
	{
		playerLife.polyCollider.enabled = value;
		// The avatar is looked up at call time, so a body swapped by PlayerVisual.SetAvatar is
		// found.
		GetComponentInChildren<AvatarBody>().SetVisible( value, ignoreLight );
	}
}
