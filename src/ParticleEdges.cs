/*
 * Drives edge-contact sparks for a player. While it touches any non-Player collider, it keeps
 * emission on, moves the emitter to a random contact point and plays the Scared animation, with
 * the sound played only for the local owner. The enable flag gates all of this: a crash clears it,
 * and session start or continue sets it.
 */
using UnityEngine;

public class ParticleEdges : CollisionAdapter
{
	#region Inspector props
	public ParticleSystem particles;
	#endregion

	#region Private props
	AvatarAnimator animator;
	#endregion

	bool enable = true;
	#region Unity methods
	void Awake ()
	{
		// The emitter starts hidden and silent; the first qualifying collision activates it.
		particles.gameObject.SetActive (false);
		particles.enableEmission = false;
		animator = GetComponentInParent<AvatarAnimator> ();
	}

	void Start()
	{
		GameManager.OnPlayerCrash += Disable;
        GameManager.OnContinueAfterAd += Enable;
        GameManager.OnSessionStarted += Enable;
	}

	void OnDestroy()
	{
		GameManager.OnPlayerCrash -= Disable;
		GameManager.OnContinueAfterAd -= Enable;
		GameManager.OnSessionStarted -= Enable;
	}
	#endregion

	void Enable()
	{
		enable = true;
	}

	void Enable(bool state)
	{
		enable = true;
	}

	void Disable()
	{
		enable = false;
		if (particles != null)
		{
			particles.enableEmission = false;
		}
	}

	#region Class methods
	void emit(Collision2D col)
	{
		int contactCount = col.contacts.Length;
		if (contactCount > 0) 
		{
			// Random.Range with ints excludes the upper bound, so any index from 0 to
			// contactCount-1 can be picked; with no contacts the emitter stays where it was.
			particles.transform.position = col.contacts[Random.Range (0, contactCount)].point;
		}

		animator.RunAnimation (AvatarAnimator.PlayerAnim.Scared);
		if (GetComponentInParent<PhotonView> ().isMine) 
		{
			Singleton<SoundManager>.Instance.PlayScared ();
		}
	}
	#endregion

	#region Event handlers
	public override void OnCollisionEnter2DCopy (Collision2D col)
    {
		OnCollisionStay2DCopy (col);
	}

	public override void OnCollisionStay2DCopy (Collision2D col)
    {
		if (!enable)
			return;

		// enable is this class's event flag and enabled is the component's own state; both must be
		// true to start emission.
		if (col.collider.tag != "Player" && enabled) 
		{
			if (!particles.gameObject.activeInHierarchy)
			{
				particles.gameObject.SetActive (true);
			}				
			particles.enableEmission = true;
			emit (col);
		}
	}

	public override void OnCollisionExit2DCopy (Collision2D col)
    {
		if (!enable)
			return;

		if (col.collider.tag != "Player") 
		{
			emit (col);
			particles.enableEmission = false;
		}
	}

	public override void OnTriggerEnter2DCopy (Collider2D col)
    {

	}

	public override void OnTriggerStay2DCopy (Collider2D col) {

	}

	public override void OnTriggerExit2DCopy (Collider2D col) {

	}
	#endregion
}
