/*
 * Owns the player's avatar model and its 2D light. SetAvatar swaps the child avatar for one
 * instantiated through Photon from a prefab named after the avatar enum. It then points the
 * controller, life, animator, particles and environment effects at the new body and raises
 * OnAvatarChanged. SetAvatar runs again whenever the saved selection changes and when a player
 * joins the room. Death plays a two-stage flash on the light material's _Offset value, and session
 * end writes the normal offset back.
 */
using System.Collections;
using UnityEngine;

public class PlayerVisual : MonoBehaviour
{
    public PlayerManager playerManager;
    public PlayerLife playerLife;
    public PlayerController playerController;
    public GameManager gameManager;
	public SoundManager soundManager;

	public AnimationCurve lightFlashCurve;

    public AnimationCurve Light2DAnimationAfterDie;

	public EnvironmentEffectsManager environmentEffectsManager;
	public TileManager tileManager;

	/// <summary>
	/// Offset written back to the light material when a session ends.
	/// </summary>
	private float normalIntensitivity = 0.07f;

	AvatarDefinitions.AvatarEnum selectedAvatarEnum;

	ParticleSystem particle;

	private AvatarBody actualBody;

	private const string offsetName = "_Offset";

	void Awake()
	{
		GameManager.OnPlayerDied += OnPlayerDiedAction;
		GameManager.OnSessionEnded += OnSessionEndedAction;
		SetAvatar( PlayerPrefsAdapter.SelectedAvatar );
	}

	void OnEnable()
	{
		MultiplayerManager.OnPlayerJoinedRoom += SetSelectedAvatar;
	}

	void OnDisable()
	{
		MultiplayerManager.OnPlayerJoinedRoom -= SetSelectedAvatar;
	}

	void OnDestroy()
	{
		GameManager.OnPlayerDied -= OnPlayerDiedAction;
		GameManager.OnSessionEnded -= OnSessionEndedAction;
	}

	private void Update()
	{
		if( selectedAvatarEnum != PlayerPrefsAdapter.SelectedAvatar )
		{
			SetAvatar( PlayerPrefsAdapter.SelectedAvatar );
		}
	}
	
	public void SetParticlesEnabled( bool value )
	{
		particle.enableEmission = value;
	}

	public void Manage2DLight( bool value )
	{
		actualBody.light2D.enabled = value;
	}
		
	public void SetAvatar( AvatarDefinitions.AvatarEnum avatarEnum )
	{
		selectedAvatarEnum = avatarEnum;

		// When this client owns the avatar in a room, it is also destroyed through Photon.
		if( PhotonNetwork.inRoom && GetComponentInChildren<PhotonView>().owner == PhotonNetwork.player )
		{
			PhotonNetwork.Destroy( GetComponentInChildren<AvatarBody>().gameObject );
		}

		// DestroyImmediate removes the old body in this frame, so later GetComponentInChildren
		// calls see only the new avatar.
		DestroyImmediate( GetComponentInChildren<AvatarBody>().gameObject );
		GameObject avatarInstance = PhotonNetwork.Instantiate( "Avatar/" + avatarEnum, Vector3.zero, Quaternion.identity, 0 );


		actualBody = avatarInstance.GetComponent<AvatarBody>();
		Singleton<PrefabReferences>.Instance.AvatarBody = actualBody;


		playerManager.avatarAnimator = actualBody.GetComponent<AvatarAnimator>();

		avatarInstance.transform.parent = this.gameObject.transform;
		Vector3 modelPosition = Vector3.zero;
		// Only the prefab's own z is kept, which keeps its depth while it is centred on the
		// player.
		modelPosition.z = avatarInstance.transform.localPosition.z;
		avatarInstance.transform.localPosition = modelPosition;
		avatarInstance.transform.localRotation = Quaternion.identity;

		avatarInstance.GetComponent<AvatarBody>().SetEnvironment();

		// The first mesh renderer is the one PlayerLife checks for visibility.
		playerLife.avatarMeshRenderer = avatarInstance.GetComponent<AvatarBody>().avatarMeshRendererArray[0];
		playerLife.SetAvatar( actualBody );
		playerController.avatar = avatarInstance.GetComponent<AvatarBody>().meshHolder;
		// The body decides whether jumps mirror the avatar and invert tilt and spin.
		playerController.flip = avatarInstance.GetComponent<AvatarBody>().isFlipping;
		particle = actualBody.particles;

		environmentEffectsManager.SetEnvironmentEffectsList( avatarInstance.GetComponent<AvatarEnvironment>().GetEnvironmentEffets() );
		GameManager.OnAvatarChanged.Invoke();
	}

	GameObject GetBody( AvatarDefinitions.AvatarEnum avatarEnumSearch )
	{
		// Loads the prefab from the same "Avatar/" path without instantiating it.
		return (GameObject)Resources.Load( "Avatar/" + avatarEnumSearch.ToString() );
	}
	
	void OnPlayerDiedAction()
	{
		StartCoroutine(FlashWithLight());
	}

	void OnSessionEndedAction()
	{
		Material material = actualBody.light2D.lightMaterial;
		material.SetFloat(offsetName, normalIntensitivity);
	}

	public void Hide2DeLight()
	{
		Material m = actualBody.light2D.lightMaterial;
		// Writes 1 to the same offset property the flash animates.
		m.SetFloat(offsetName, 1);
	}
	#region Coroutines
	/// <summary>
	/// The first curve runs over 0 to 1 at speed 5, which takes about 0.2 s. After a one-second
	/// hold, the second curve runs at speed 0.6, which takes about 1.7 s. Each stage stops at its
	/// last sample at or below 1.
	/// </summary>
	IEnumerator FlashWithLight()
	{
		Material material = actualBody.light2D.lightMaterial;

		float offset = material.GetFloat(offsetName);
		float speed = 5f;
		float timeCount = 0;

		while (timeCount <= 1f)
		{
			offset = lightFlashCurve.Evaluate(timeCount);
			material.SetFloat(offsetName, offset);

			timeCount += Time.deltaTime * speed;
			yield return new WaitForEndOfFrame();
		}

		yield return new WaitForSeconds(1f);

		speed = 0.6f;
		timeCount = 0;

		while (timeCount <= 1f)
		{
			offset = Light2DAnimationAfterDie.Evaluate(timeCount);

			material.SetFloat(offsetName, offset);
			timeCount += Time.deltaTime * speed;
			yield return new WaitForEndOfFrame();
		}
	}
	#endregion
    
	public AvatarBody GetAvatarBody()
	{
		return actualBody;
	}

	/// <summary>
	/// A parameterless wrapper so it fits the room-join event.
	/// </summary>
	private void SetSelectedAvatar()
	{
		SetAvatar( PlayerPrefsAdapter.SelectedAvatar );
	}
}
