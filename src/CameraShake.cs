/*
 * Drives a decaying random shake by writing offsets into CameraFollowPlayer from a coroutine that
 * ticks about frequency times per second. A player death starts a shake at power, and session end
 * or a continue after an ad sets it to zero.
 */
using System.Collections;
using UnityEngine;

public class CameraShake : Singleton<CameraShake>
{
	private void Start()
	{
		GameManager.OnPlayerDied += this.OnPlayerDiedAction;
		GameManager.OnSessionEnded += this.ResetShake;
		GameManager.OnContinueAfterAd += delegate(bool state)
		{
			this.ResetShake();
		};
		base.StartCoroutine(this.Loop());
	}

	private void OnPlayerDiedAction()
	{
		this.StartShake(this.power);
	}

	private void ResetShake()
	{
		this.cameraFollow.cameraShakeRotationOffset = Vector3.zero;
		this.cameraFollow.cameraShakePositionOffset = Vector2.zero;
		base.transform.localRotation = Quaternion.identity;
		this.timer = float.PositiveInfinity;
	}

	private IEnumerator Loop()
	{
		for (;;)
		{
			// timer climbs from 0 past 1 over roughly duration seconds while the curve scales the
			// start radius. The positive infinity set by ResetShake keeps the radius at zero until
			// the next StartShake.
			if (this.timer <= 1f)
			{
				this.timer += Time.deltaTime / this.duration;
				this.radius = this.startRadius * this.radiusCurve.Evaluate(this.timer);
			}
			else
			{
				this.radius = 0f;
			}
			this.Calculate(this.radius);
			yield return new WaitForSeconds(1f / this.frequency);
		}
	}

	private void Calculate(float radius)
	{
		Vector3 offset = UnityEngine.Random.insideUnitSphere;
		offset *= radius;
		this.cameraFollow.cameraShakePositionOffset = offset;
		// The offset is a random point in a sphere of the given radius. Its x and y become the
		// position offset, and the same x and y become pitch and yaw in degrees.
		Vector3 rotationOffset = offset;
		rotationOffset.z = 0f;
		this.cameraFollow.cameraShakeRotationOffset = rotationOffset;
	}

	public void StartShake(float shakeRadius)
	{
		this.startRadius = shakeRadius;
		this.radius = shakeRadius;
		this.timer = 0f;
	}

	public CameraFollowPlayer cameraFollow;

	[SerializeField]
	private float duration = 0.5f;

	[SerializeField]
	private float frequency = 60f;

	[SerializeField]
	private float power = 4f;

	[SerializeField]
	private AnimationCurve radiusCurve;

	private float radius;

	private float startRadius;

	private float timer;
}
