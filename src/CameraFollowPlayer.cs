/*
 * Moves the camera after the player in fixed steps. It stops on a crash and resumes on session
 * end, or takes the flag passed on continue after an ad. Each step, shake offsets written by
 * another component are added to the follow position and to the start rotation.
 */
using UnityEngine;

public class CameraFollowPlayer : MonoBehaviour
{
	private void Awake()
	{
		this.startRotation = base.transform.rotation;
		GameManager.OnPlayerCrash += this.StopWorking;
		GameManager.OnSessionEnded += this.StartWorking;
		GameManager.OnContinueAfterAd += this.SetWorking;
		this.startYPos = base.transform.position.y;
	}

	private void OnDestroy()
	{
		GameManager.OnPlayerCrash -= this.StopWorking;
		GameManager.OnSessionEnded -= this.StartWorking;
		GameManager.OnContinueAfterAd -= this.SetWorking;
	}

	private void FixedUpdate()
	{
		if (this.working)
		{
			this.newCameraPosition = base.transform.position;
			// Each axis closes a fraction of the gap per step: with VerticalLerp 2 and a 0.02 s
			// fixed step, the camera covers 4 percent of the vertical distance.
			this.newCameraPosition.y = Mathf.Lerp(base.transform.position.y, this.player.transform.position.y, this.VerticalLerp * Time.deltaTime);
			this.newCameraPosition.x = Mathf.Lerp(base.transform.position.x, this.player.transform.position.x, this.HorizontalLerp * Time.deltaTime);
			// These two lines keep the camera from moving down, and it rises by at least
			// climbSpeed per second even when the player is lower.
			this.newCameraPosition.y = Mathf.Max(this.newCameraPosition.y, base.transform.position.y);
			this.newCameraPosition.y = Mathf.Max(base.transform.position.y + this.climbSpeed * Time.deltaTime, this.newCameraPosition.y);
		}
		// When working is false, newCameraPosition keeps its last value, so the camera holds still
		// while the shake offset still applies.
		base.transform.position = new Vector3(this.newCameraPosition.x, this.newCameraPosition.y, base.transform.position.z);
		base.transform.position += (Vector3)this.cameraShakePositionOffset;
		base.transform.rotation = Quaternion.Euler(this.startRotation.eulerAngles + this.cameraShakeRotationOffset);
	}

	public void FocusTarget()
	{
		base.transform.position = new Vector3(0f, this.startYPos, base.transform.position.z);
	}

	private void StopWorking()
	{
		this.working = false;
	}

	private void StartWorking()
	{
		this.working = true;
	}

	private void SetWorking(bool state)
	{
		this.working = state;
	}

	public Transform player;

	private float HorizontalLerp = 1.6f;

	private float VerticalLerp = 2f;

	public float climbSpeed;

	private bool working = true;

	[HideInInspector]
	public Vector2 cameraShakePositionOffset;

	[HideInInspector]
	public Vector3 cameraShakeRotationOffset;

	private Vector3 newCameraPosition;

	private float startYPos;

	private Quaternion startRotation;
}
