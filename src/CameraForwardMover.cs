/*
 * Eases the camera's z toward the default position plus an offset set by setNewOffset. It moves
 * only after a session starts, and stops on a crash or on a continue that passes false.
 */
using UnityEngine;

public class CameraForwardMover : MonoBehaviour
{
	private void Awake()
	{
		GameManager.OnSessionEnded += this.restart;
		GameManager.OnSessionStarted += this.start;
		GameManager.OnPlayerCrash += this.stop;
		GameManager.OnContinueAfterAd += delegate(bool state)
		{
			this.enable = state;
		};
	}

	public void setNewOffset(float offset)
	{
		this.offset = offset;
	}

	private void restart()
	{
		// Ending a session snaps z back to the default, clears the offset and waits for the next
		// session start.
		base.transform.position = new Vector3(base.transform.position.x, base.transform.position.y, GlobalSettings.ZPositions.defaultCameraZPosition);
		this.offset = 0f;
		this.enable = false;
	}

	private void stop()
	{
		this.enable = false;
	}

	private void start()
	{
		this.enable = true;
	}

	private void FixedUpdate()
	{
		if (this.enable)
		{
			// With lerpSpeed 5 and a 0.02 s step, each step covers 10 percent of the remaining
			// distance.
			base.transform.position = new Vector3(base.transform.position.x, base.transform.position.y, Mathf.Lerp(base.transform.position.z, GlobalSettings.ZPositions.defaultCameraZPosition + this.offset, Time.deltaTime * this.lerpSpeed));
		}
	}

	[SerializeField]
	private float lerpSpeed;

	private float offset;

	private bool enable;
}
