/*
 * Breaks a player into pieces. Awake records each child piece's local pose. The owner's death
 * event runs StartExplosion, which resets the pieces and sends an RPC so every client detaches
 * them and throws them outward. Session end calls Refresh to reattach and hide them, and
 * non-owners lose their pieces' Lights.
 */
using System.Collections.Generic;
using UnityEngine;

public class PieceExplosion : MonoBehaviour
{
	PlayerController playerController;
	Transform parent;
	bool isMine;
	bool initialised;

	List<Child> childList = new List<Child>();

	bool vibration { 
		// A missing key reads as 1, so vibration is on by default.
		get { return PlayerPrefs.GetInt("Vibrations Button", 1) == 1; }
	}

	public Transform Parent{ get { return parent; } }

	public float maxForce = 100f;
	public float maxRange = 3f;

	struct Child
	{
		public Transform transform;
		public Vector2 localPosition;
		public Quaternion localRotation;
	}

	#region Unity methods
	void Awake()
	{
		parent = transform.parent;
		playerController = FindObjectOfType<PlayerController>();

		for (int i = 0; i < transform.childCount; i++)
		{
			Child child = new Child();
			child.transform = transform.GetChild(i);
			child.localPosition = child.transform.localPosition;
			child.localRotation = child.transform.localRotation;
			childList.Add(child);
		}

		// IsMine reads the PhotonView here while initialised is false; after Awake, OnEnable and
		// OnDisable reuse the cached value, so subscribing and unsubscribing see the same
		// ownership.
		if (!IsMine())
		{
			DestroyLights();			
		}
			
		initialised = true;
	}

	void Refresh()
	{	
		transform.SetParent(parent);
		transform.localPosition = Vector3.zero;

		transform.localRotation = Quaternion.identity;
		foreach (Child child in childList)
		{
			child.transform.localPosition = child.localPosition;
			child.transform.localRotation = child.localRotation;
			child.transform.gameObject.SetActive(false);
		}
	}

	void OnEnable()
	{
		GameManager.OnSessionEnded += Refresh;
		if (IsMine())
		{
			GameManager.OnPlayerDied += StartExplosion;
		}
	}

	void OnDisable()
	{
		GameManager.OnSessionEnded -= Refresh;
		if (IsMine())
		{
			GameManager.OnPlayerDied -= StartExplosion;
		}
	}

	bool IsMine()
	{
		if (!initialised)
			isMine = PhotonView.Get(this).isMine;

		return isMine;
	}
	#endregion

	#region Explosion

	public void StartExplosion()
	{
		Refresh();
		PhotonView.Get(this).RPC("StartExplosionLocal", PhotonTargets.All);
	}

	[PunRPC]
	void StartExplosionLocal()
	{
		if (gameObject == null || parent == null)
			return;

		if (vibration)
			Handheld.Vibrate ();

		if (PhotonView.Get (this).isMine) {
			Singleton<SoundManager>.Instance.PlayExplosion ();
		} else {
			Singleton<SoundManager>.Instance.PlayOpponentExplosion ();
		}

		Vector2 pos = parent.position;
		// Detaching keeps the pieces from following the player transform once they fly.
		transform.SetParent(null);
		foreach (Child child in childList)
		{
			child.transform.gameObject.SetActive(true);
			Rigidbody2D rigid = child.transform.GetComponent<Rigidbody2D>();
			Vector2 dir = (rigid.position - pos).normalized;

			{
				float r = Vector2.Distance(rigid.transform.position, pos);
				// Lerp clamps its fraction, so force falls linearly from maxForce at the centre to
				// 0 at maxRange and beyond; with 100 and 3, a piece 1.5 away gets 50.
				dir *= Mathf.Lerp(maxForce, 0, r / maxRange);
				dir += playerController.velocity * 10f;
				rigid.AddForce(dir, ForceMode2D.Impulse);
			}
		}
	}
	#endregion

	#region Cool stuff
	void DestroyLights()
	{
		foreach (Transform child in transform)
		{
			Destroy(child.GetComponent<Light>());
		}
	}
	#endregion

}
