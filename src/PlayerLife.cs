/*
 * Decides when the player crashes. A collision, or leaving the camera view while playing offline,
 * reports a crash: offline to the continue manager, and otherwise to the multiplayer arbitrator. A
 * continue after an ad gives a timed immortal window that blinks the glow objects. godMode and
 * immortality only filter collision crashes.
 */
using UnityEngine;
using System.Collections;

public class PlayerLife : MonoBehaviour
{
    [SerializeField]
    private ContinueManager continueManager;

	[SerializeField]
	private PlayerController playerController;

	public bool godMode;

	public bool gameIsRunning;

	[Header("Object References")]
	public PlayerManager playerManager;

	public SkinnedMeshRenderer avatarMeshRenderer;

	public GameManager gameManager;

	public PolygonCollider2D polyCollider;

	private bool isImmortal = false;
	private GameObject[] objectsToBlinking;

	[SerializeField]
	private float immortalTime = 3;
	[SerializeField]
	private float timeBeetwenBlink = 0.5f;

	void Start()
    {
        GameManager.OnContinueAfterAd += makeImmortal;
		// Resurrection sets immortality without starting the timer, so it stays on until
		// makeImmortal(false) or a running ImmortalTime clears it.
		GameManager.OnPlayerRessurection += () => isImmortal = true;
	}

	private void makeImmortal(bool state)
	{
		isImmortal = state;
		if (isImmortal)
			StartCoroutine(ImmortalTime());
	}

	IEnumerator ImmortalTime()
	{
		float timeLeft = immortalTime;
		bool state = true;
		while (timeLeft > 0f)
		{
			// A toggle happens whenever timeLeft crosses a multiple of timeBeetwenBlink. With 3 s
			// and 0.5 s, the glows hide at once and toggle six times in all, and blink(true) at
			// the end leaves them visible.
			int previousStep = (int)(timeLeft / timeBeetwenBlink);
			timeLeft -= Time.deltaTime;
			int actualStep = (int)(timeLeft / timeBeetwenBlink);
			if (previousStep != actualStep)
			{
				state = !state;
				blink(state);
			}
			yield return null;
		}
		blink(true);
		isImmortal = false;
	}

	void blink(bool state)
	{
		// Uses the list built by SetAvatar.
		foreach (GameObject go in this.objectsToBlinking)
			go.SetActive(state);
	}

    void FixedUpdate()
    {
        // Only an offline game that is playing checks whether the avatar mesh is off screen. This
        // crash is not a collision, so godMode and immortality don't stop it.
        if (!avatarMeshRenderer.isVisible && avatarMeshRenderer.enabled && avatarMeshRenderer.gameObject.activeInHierarchy && GameManager.CurrentState == GameManager.GameState.IsPlaying && PhotonNetwork.offlineMode )
        {
            Crash( false );
        }
    }

	void Crash( bool isCollision )
	{
		if( isCollision )
		{
			if( godMode )
				return;

			if( isImmortal )
				return;
		}

		if( PhotonNetwork.offlineMode )
		{
			continueManager.OnPlayerCrash( isCollision );
		}
		else
		{
			SingletonPhoton<MultiplayerArbitrator>.Instance.OnMeDiedByCrash();
		}
	}

    void OnCollisionEnter2D( Collision2D col )
    {
        Crash( true );

		// While immortal, a contact below the player's local origin and within 2.3 units sideways
		// stops the player's motion.
		if( isImmortal )
		{
			Vector3[] collisionRelativePositions = new Vector3[col.contacts.Length];
			for( int i = 0; i < col.contacts.Length; i++ )
			{
				collisionRelativePositions[i] = transform.InverseTransformPoint( col.contacts[i].point );
				if( collisionRelativePositions[i].y < 0 && Mathf.Abs( collisionRelativePositions[i].x ) <= 2.3f )
				{
					playerController.restartVelocity();
					break;
				}
			}
		}
        
    }

	public void SetAvatar( AvatarBody avatarBody )
	{
		// One blink target for each of the avatar's glow objects.
		objectsToBlinking = new GameObject[avatarBody.glows.Length];

		for( int i = 0; i < avatarBody.glows.Length; i++ )
		{
			objectsToBlinking[i] = avatarBody.glows[i].gameObject;
		}
	}
}
