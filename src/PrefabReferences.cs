/*
 * Singleton that hands out scene objects and prefabs assigned in the Inspector, so other code
 * reaches them through one instance instead of searching the scene. Each property returns its
 * serialized field unchanged, so a field left unassigned in the Inspector reads as null.
 */
using UnityEngine;

public class PrefabReferences : Singleton<PrefabReferences>
{
	[SerializeField] private GameObject tipOnMapDirection;
	[SerializeField] private GameObject tipOnMapObstacle;
	[SerializeField] private PadController padController;
	[SerializeField] private GameObject distanceMarkerNormal;
	[SerializeField] private GameObject newRecordParticles;
	[SerializeField] private GameObject coinPrefab;
	[SerializeField] private Transform activeTilesHolder;
	[SerializeField] private AvatarBody avatarBody;
	[SerializeField] private GameManager gameManager;
	[SerializeField] private CameraForwardMover cameraForwardMover;
	[SerializeField] private GameObject appleRemoteSimulator;
	[SerializeField] private Camera mainCamera;
	[SerializeField] private StoreManager storeManager;




	public GameObject DistanceMarkerNormal { get { return distanceMarkerNormal; } }
	public GameObject NewRecordParticles { get { return newRecordParticles; } }
	public PadController PadController { get { return padController; } }
	public GameObject CoinPrefab { get { return coinPrefab; } }
	public Transform ActiveTilesHolder { get { return activeTilesHolder; } }
	/// <summary>
	/// The only property with a setter, so the avatar body can be swapped at runtime and every
	/// later read returns the new one.
	/// </summary>
	public AvatarBody AvatarBody { get { return avatarBody; } set { avatarBody = value; } }
	public GameManager GameManager { get { return gameManager; } }
	public CameraForwardMover CameraForwardMover { get { return cameraForwardMover; } }
	public GameObject TipOnMapDirection { get { return tipOnMapDirection; } }
	public GameObject TipOnMapObstacle { get { return tipOnMapObstacle; } }
	public GameObject AppleRemoteSimulator { get { return appleRemoteSimulator; } }
	public Camera MainCamera { get { return mainCamera; } }
	public StoreManager StoreManager { get { return storeManager; } }
}
