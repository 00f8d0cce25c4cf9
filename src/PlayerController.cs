/*
 * Moves the player by hand rather than through the physics engine. jump sets a velocity from the
 * tapped side and the tap rhythm, and quick taps raise a speed factor. Three quick taps on the
 * same side start a full somersault. FixedUpdate adds the velocity to the position each step,
 * decays the tilt and applies rotation, while Update eases the squash scale back to normal.
 * Session events pick live or ghost input and restart the replay timers.
 */
using UnityEngine;
using System;

public class PlayerController : MonoBehaviour
{
    public bool flip = false;

    public Vector2 jumpSpeed;

    public Vector2 maxSpeedFactor;
    private float tapFactorX = 1;
    private float tapFactorY = 1;

    public float gravity = 1;

	public float jumpTilt;

	public Transform avatar;

	public bool ghostReplay = false;

	public Transform playerCollider;

	public Vector3 squishScale;

	public Vector2 velocity;

	private Vector3 startPos;

	/// <summary>
	/// Gates both FixedUpdate and Update. It is changed through SetPhysicsEnabled, which also
	/// toggles game input.
	/// </summary>
	private bool physicsEnabled = false;

	private int tapQuantity = 0;
	private DateTime lastTapTime;
	private int lastIntSide;
	private float tiltRotation = 0;
	private int sameSideTapQuantity = 0;
	/// <summary>
	/// Quick same-side taps needed before Summersault starts a spin.
	/// </summary>
	private int requiredTapQuantity = 3;

	private bool isSumersault = false;
	private int sumersaultSide;
	public AnimationCurve sumersaultSpeedCurve;
	private float sumersaultRotation = 0;

	public bool forceRotation = false;

	public PlayerManager playerManager;

	Rigidbody2D rigidBody;

	public InputManager inputManager;
	PlayerInput playerInput;
	GhostPlayerInput ghostPlayerInput;

	void Awake()
	{
		rigidBody = GetComponent<Rigidbody2D>();

		MultiplayerManager.OnPlayerListLengthChanged += SetStartPosition;
		playerInput = GetComponent<PlayerInput>();
		ghostPlayerInput = GetComponent<GhostPlayerInput>();
		GameManager.OnSessionStarted += OnSessionStartedAction;
		GameManager.OnSessionEnded += OnSessionEndedAction;
	}

	public void restartVelocity()
	{
		velocity = Vector3.zero;
		rigidBody.velocity = Vector2.zero;
	}

	/// <summary>
	/// In a ghost replay, live input is switched off. Both input sources are restarted so that
	/// replayed touch times count from the session start.
	/// </summary>
	public void OnSessionStartedAction()
	{
		if( ghostReplay )
		{
			ghostPlayerInput.replay = true;
			playerInput.enabled = false;
		}
		else
		{
			ghostPlayerInput.replay = false;
			playerInput.enabled = true;
		}
		inputManager.Restart();
		ghostPlayerInput.Restart();
	}
	public void OnSessionEndedAction()
	{
		playerInput.enabled = true;
		// Saving is skipped during a replay, so the recording being replayed stays in place.
		if( !ghostReplay )
		{
			ghostPlayerInput.Save();
		}
		avatar.localScale = new Vector3( 1, 1, 1 );
	}

	public void SetPhysicsEnabled( bool value )
	{
		physicsEnabled = value;
		Singleton<GameManager>.Instance.SetInput( value );
	}

    void Start()
    {
        rigidBody.rotation = 0;
        startPos = transform.position;
    }

    void FixedUpdate()
    {
        if (GameManager.isPaused)
        {
            avatar.transform.localScale = CommonMethods.Vector3FromFloat(1);
        }
		if( physicsEnabled )
		{
			Summersault();
			Physics();
		}
    }

	private void Update()
	{
		if( physicsEnabled )
		{
			float lerpValue = Time.deltaTime * 10;

			// The target keeps the sign of x, so a flipped avatar stays flipped while it
			// unsquashes.
			Vector3 finalAvatarSquashScale = new Vector3( 1 * Math.Sign( avatar.transform.localScale.x ), 1, 1 );
			float scaleDiff = Mathf.Abs( ( finalAvatarSquashScale - avatar.transform.localScale ).x );
			// Easing stops once a step would be tiny. At 60 fps lerpValue is about 0.167, so a gap
			// of 0.005 gives 0.0008 and no further lerp.
			if( ( scaleDiff ) * lerpValue > 0.001f )
			{
				avatar.transform.localScale = Vector3.Lerp( avatar.transform.localScale, finalAvatarSquashScale, lerpValue );
				playerCollider.transform.localScale = Vector3.Lerp( playerCollider.transform.localScale, finalAvatarSquashScale, lerpValue );
			}
		}
	}

	void Summersault()
	{
		if( sameSideTapQuantity >= requiredTapQuantity && !isSumersault )
		{
			sameSideTapQuantity = 0;
			isSumersault = true;
			sumersaultSide = lastIntSide;
			playerManager.avatarAnimator.RunAnimation( AvatarAnimator.PlayerAnim.Excited );
			SoundManager.Instance.PlayExcited();
		}

		// SUMERSAULT
		if( isSumersault )
		{
			// The curve is sampled at the fraction of the turn already done and scaled to degrees
			// per second. The sign comes from the tapped side and is inverted by flip.
			float sumersaultSpeed = sumersaultSpeedCurve.Evaluate( Mathf.Abs( sumersaultRotation / 360 ) );
			sumersaultSpeed *= 700;

			if( flip )
			{
				sumersaultSpeed = -sumersaultSpeed;
			}

			sumersaultRotation += sumersaultSpeed * Time.deltaTime * -sumersaultSide;
			// Once past a full turn, the spin ends and its rotation snaps back to 0.
			if( Mathf.Abs( sumersaultRotation ) > 360 )
			{
				isSumersault = false;
				sumersaultRotation = 0;
			}
		}
	}

	void Physics()
	{
		// The rigidbody's own velocity is cleared so the engine adds no motion. velocity is then
		// added whole to the position, so it is a distance per fixed step, not per second.
		rigidBody.velocity = Vector2.zero;
		rigidBody.angularVelocity = 0;

		CalculateVelocity();
		rigidBody.position = ( rigidBody.position + velocity );

		tiltRotation = Mathf.Lerp( tiltRotation, 0, Time.deltaTime * 3 );
		// Final rotation is the decaying jump tilt plus any somersault angle.
		rigidBody.rotation = ( tiltRotation + sumersaultRotation );
	}

    void CalculateVelocity()
    {
		// Horizontal speed eases toward 0, and gravity lowers vertical speed by gravity times the
		// step time. With gravity 1 and 0.02 s steps, that is 0.02 per step.
		float x = Mathf.Lerp(velocity.x, 0, Time.deltaTime );
		float y = velocity.y;
		y -= gravity * Time.deltaTime;

        velocity = new Vector2(x, y);
    }

    public void setPosition( Vector2 position )
    {
        rigidBody.position = position;
    }

    public void jump( Side side )
    {
		int intSide;
		int requiredTap = 6;

		forceRotation = true;
		SoundManager.Instance.PlayTap();

		#region Animation
		if( side == Side.right )
		{
			intSide = 1;
			playerManager.avatarAnimator.RunAnimation( AvatarAnimator.PlayerAnim.JumpRight );
		}
		else
		{
			intSide = -1;
			playerManager.avatarAnimator.RunAnimation( AvatarAnimator.PlayerAnim.JumpLeft );
		}

		if( flip )
		{
			avatar.localScale = new Vector3( intSide, 1, 1 );
		}
		#endregion

		float finalSmoothFactor;
		// Tap rhythm uses wall-clock time. Taps less than 0.2 s apart count as quick.
		TimeSpan difference = DateTime.Now - lastTapTime;

		if( ( difference.TotalMilliseconds / 1000.0f ) < 0.2f )
		{
			if( tapQuantity == 0 )
			{
				lastIntSide = intSide;
			}
			tapQuantity++;
			finalSmoothFactor = 10;
			if( lastIntSide == intSide )
			{
				sameSideTapQuantity++;
			}
			else
			{
				sameSideTapQuantity = 1;
			}
		}
		else
		{
			tapQuantity = 1;
			sameSideTapQuantity = 1;
			finalSmoothFactor = 50;
		}
		// The target factor is 1 + (max - 1) * taps / 6. With maxSpeedFactor.x 2 and three quick
		// taps, the target is 1.5. Quick taps approach it at 10 * deltaTime per tap, and slow ones
		// at 50 * deltaTime.
		tapQuantity = Mathf.Clamp( tapQuantity, 0, requiredTap );
		tapFactorX = Mathf.Lerp( tapFactorX, 1 + ( ( maxSpeedFactor.x - 1 ) * tapQuantity / requiredTap ), finalSmoothFactor * Time.deltaTime );
		tapFactorY = Mathf.Lerp( tapFactorY, 1 + ( ( maxSpeedFactor.y - 1 ) * tapQuantity / requiredTap ), finalSmoothFactor * Time.deltaTime );


		float vel_x = ( intSide * jumpSpeed.x ) * tapFactorX;
		float vel_y = jumpSpeed.y * tapFactorY;

		// Each jump replaces the velocity instead of adding to it.
		velocity = new Vector2 (vel_x, vel_y);

		float finalTilt = jumpTilt;

		if (flip) {
			// Dividing by -1 just negates the tilt for flipping avatars.
			finalTilt /= -1;
		}

		tiltRotation = -intSide * finalTilt;

		Vector3 finalSquashScale = new Vector3( squishScale.x * Math.Sign( avatar.transform.localScale.x ), squishScale.y, squishScale.z );
		avatar.transform.localScale = finalSquashScale;
		playerCollider.transform.localScale = finalSquashScale;

		lastTapTime = DateTime.Now;
		lastIntSide = intSide;
    }

	/// <summary>
	/// Resets motion, rotation, scale and speed factors, then moves the player back to its start
	/// spot. Tap counts and the last tap time are kept.
	/// </summary>
	public void Restart()
	{
		velocity = Vector3.zero;
		rigidBody.velocity = Vector2.zero;
		rigidBody.angularVelocity = 0;
		tiltRotation = 0;
		sumersaultRotation = 0;
		isSumersault = false;
		rigidBody.rotation = 0;
		avatar.transform.localScale = new Vector3( 1, 1, 1 );
		playerCollider.transform.localScale = new Vector3( 1, 1, 1 );

		tapFactorX = 1;
		tapFactorY = 1;

		SetStartPosition();
	}

	/// <summary>
	/// Also runs when the player list changes length. In a room with more than one player, the
	/// players start 5 units left or right of startPos, which is captured in Start.
	/// </summary>
	private void SetStartPosition()
	{
		bool isSecondPlayer = !SingletonPhoton<MultiplayerManager>.Instance.IsFirstPlayer();

		Vector2 offset;

		if( PhotonNetwork.playerList.Length > 1 )
		{
			offset = ( isSecondPlayer ? 1 : -1 ) * ( new Vector2( 5, 0 ) );
		}
		else
		{
			offset = new Vector2( 0, 0 );
		}

		transform.position = startPos + (Vector3)offset;
	}
}
