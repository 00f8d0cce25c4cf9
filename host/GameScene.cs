// Builds the game's scene in code, as Unity would load it from the scene file: the managers, camera, level, player
// and menus, with the fields the game uses and blank placeholders for art. The host and the tests build the same scene.
using System.Collections.Generic;
using UnityEngine;

public partial class GameScene
{
    /// <summary>The scene's roots, woken in this order (singletons before their users).</summary>
    private readonly List<GameObject> roots = new List<GameObject>();
    private GameObject prefabs;

    // Managers (Scene/Managers.cs)
    public GameManager gameManager;
    public PrefabReferences prefabReferences;
    public ContinueManager continueManager;
    public SeltaTec.AdFacade adFacade;
    public CoinsManager coinsManager;
    public GoogleTagManagerPlugin remoteConfig;

    // Camera, input and player (Scene/Player.cs)
    public Camera mainCamera;
    public CameraFollowPlayer cameraFollow;
    public CameraForwardMover cameraForwardMover;
    public CameraShake cameraShake;
    public InputManager inputManager;
    public PadController padController;
    public PlayerManager playerManager;
    public PlayerController playerController;
    public PlayerLife playerLife;
    public PlayerVisual playerVisual;

    // Level (Scene/Level.cs)
    public TileManager tileManager;
    public PatternManager patternManager;
    public EnvironmentEffectsManager environmentEffectsManager;
    public GameObject coinPrefab;
    public GameObject distanceMarkerPrefab;

    // Menus (Scene/Menus.cs; the shop, multiplayer and services parts add theirs in Store.cs, Multiplayer.cs, Services.cs)
    public List<MenuScreen> menus = new List<MenuScreen>();
    public ContinueScreen continueScreen;
    public SpecialOffersManager specialOffersManager;
    public GUIManager guiManager;
    public StoreManager storeManager;

    /// <summary>Builds the scene and wakes it, as loading the game's scene does.</summary>
    public static GameScene Load()
    {
        Device.JavaSide.Register();
        // The phone's native ad layer writes these; nothing in the game does.
        if (!PlayerPrefs.HasKey("GAMETYPE")) PlayerPrefs.SetString("GAMETYPE", "AD");
        var scene = new GameScene();
        scene.prefabs = new GameObject("Prefabs");
        scene.prefabs.SetActive(false);
        scene.CreateManagers();
        scene.CreatePlayer();
        scene.CreateLevel();
        scene.CreateMenus();
        scene.CreateStore();
        scene.CreateMultiplayer();
        scene.CreateServices();
        scene.WireManagers();
        scene.WirePlayer();
        scene.WireLevel();
        scene.WireMenus();
        scene.WireStore();
        scene.WireMultiplayer();
        scene.WireServices();
        foreach (GameObject root in scene.roots) root.SetActive(true);
        return scene;
    }

    partial void CreateManagers();
    partial void CreatePlayer();
    partial void CreateLevel();
    partial void CreateMenus();
    partial void WireManagers();
    partial void WirePlayer();
    partial void WireLevel();
    partial void WireMenus();
    partial void CreateStore();
    partial void WireStore();
    partial void CreateMultiplayer();
    partial void WireMultiplayer();
    partial void CreateServices();
    partial void WireServices();

    /// <summary>A scene root, inactive until the whole scene is built.</summary>
    private GameObject Root(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        roots.Add(go);
        return go;
    }

    /// <summary>A prefab: kept out of the scene (under an inactive holder), so only its clones wake.</summary>
    private GameObject Prefab(string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(prefabs.transform);
        return go;
    }

    private static GameObject Child(GameObject parent, string name, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.SetActive(active);
        return go;
    }

    /// <summary>Adds a component and sets its inspector fields.</summary>
    private static T Add<T>(GameObject go, params (string field, object value)[] fields) where T : Component
    {
        T component = go.AddComponent<T>();
        Set(component, fields);
        return component;
    }

    private static void Set(object component, params (string field, object value)[] fields)
    {
        foreach (var (field, value) in fields) Headless.SetField(component, field, value);
    }
}
