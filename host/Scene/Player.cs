// The camera, the input and the player, and the avatar prefabs the player loads from Resources ("Avatar/<AvatarEnum>").
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class GameScene
{
    /// <summary>The tunnel's middle (the sections are centred on x = 0, where the camera returns after a run).</summary>
    public const float PlayerStartX = 0f;
    /// <summary>The player rests a little above the bottom of the first section (y = 0).</summary>
    public const float PlayerStartY = 6f;
    /// <summary>The camera looks at a point this far above the resting player, so most of the view shows the way up.</summary>
    private const float CameraAbovePlayer = 12f;
    /// <summary>The avatar's placeholder size (world units); the player's collider is a little smaller.</summary>
    private const float AvatarSize = 4f;

    /// <summary>Delivers touches to the menu's full-screen start button (see TouchToButton).</summary>
    public TouchToButton touchToPlay;

    partial void CreatePlayer()
    {
        CreateCamera();
        CreateInput();
        CreatePlayerRoot();
        Set(cameraFollow, ("player", playerController.transform));

        foreach (AvatarDefinitions.AvatarEnum avatar in Enum.GetValues(typeof(AvatarDefinitions.AvatarEnum)))
        {
            Headless.RegisterResource("Avatar/" + avatar, () => CreateAvatarPrefab(avatar));
        }
        Headless.RegisterResource("animation_rays", () => CreateRaysPrefab());
        Headless.RegisterResource("animation_avatarPieces", () => CreateAvatarPiecesPrefab());
    }

    partial void WirePlayer()
    {
        Set(playerLife, ("continueManager", continueManager));
        Set(playerVisual, ("environmentEffectsManager", environmentEffectsManager));
        Set(touchToPlay, ("button", play));
    }

    /// <summary>A perspective camera at the game's depth, framing the tunnel's width; it follows the player up.</summary>
    private void CreateCamera()
    {
        GameObject go = Root("Main Camera");
        go.tag = "MainCamera";
        go.transform.position = new Vector3(PlayerStartX, PlayerStartY + CameraAbovePlayer, GlobalSettings.ZPositions.defaultCameraZPosition);
        mainCamera = go.AddComponent<Camera>();
        mainCamera.orthographic = false;
        mainCamera.fieldOfView = 40f;
        mainCamera.nearClipPlane = 0.3f;
        mainCamera.farClipPlane = 1000f;
        // Climbs only with the player (climbSpeed 0): the follower runs in the menu too, where a minimum climb would
        // scroll the camera away from the resting avatar. A player who stops tapping still falls out of view.
        cameraFollow = Add<CameraFollowPlayer>(go, ("climbSpeed", 0f));
        cameraForwardMover = Add<CameraForwardMover>(go, ("lerpSpeed", 1f));
        cameraShake = Add<CameraShake>(go, ("cameraFollow", cameraFollow), ("radiusCurve", AnimationCurve.Linear(0f, 1f, 1f, 0f)));
    }

    private void CreateInput()
    {
        GameObject go = Root("Input");
        // The consent scene's pad, kept with the focus, when the game was loaded from there.
        MenuNavigation.NavigationController kept = MenuNavigation.NavigationController.Instance;
        padController = (kept != null ? kept.GetComponent<PadController>() : null) ?? Add<PadController>(go);
        inputManager = Add<InputManager>(go, ("padController", padController));
        // After the InputManager: it reads the start tap while its input is still off (it is, after a run), so the run's
        // first jump comes from InputManager.Restart alone.
        touchToPlay = Add<TouchToButton>(go);
    }

    /// <summary>
    /// Player (PlayerManager) / Body (Rigidbody2D, PlayerController, PlayerInput, GhostPlayerInput) with the player's
    /// collider (PlayerLife, which the pickups and markers look for on the collider they touch) and PlayerVisual,
    /// holding a placeholder AvatarBody that PlayerVisual.Awake replaces with the selected character.
    /// </summary>
    private void CreatePlayerRoot()
    {
        GameObject root = Root("Player");
        GameObject body = Child(root, "Body");
        body.transform.position = new Vector3(PlayerStartX, PlayerStartY, 0f);
        // The controller moves the body by hand each physics step; the engine's gravity stays out of it.
        Add<Rigidbody2D>(body, ("gravityScale", 0f));
        playerController = Add<PlayerController>(body,
            ("jumpSpeed", new Vector2(0.45f, 0.6f)),        // units per physics step: a jump rises about 8 and drifts about 9.5 sideways
            ("gravity", 1.1f),                               // the apex comes after about 0.55 s
            ("maxSpeedFactor", new Vector2(1.4f, 1.2f)),
            ("jumpTilt", 12f),
            ("squishScale", new Vector3(0.8f, 1.2f, 1f)),
            ("sumersaultSpeedCurve", AnimationCurve.Linear(0f, 1f, 1f, 0.6f)));
        // PlayerInput first: PlayerController takes the first PlayerInput it finds, and the ghost is one too.
        Add<PlayerInput>(body, ("inputManager", inputManager), ("playerController", playerController));
        Add<GhostPlayerInput>(body, ("inputManager", inputManager), ("playerController", playerController));

        GameObject collider = Child(body, "Collider");
        collider.tag = "Player";
        var polygon = Add<PolygonCollider2D>(collider);
        polygon.points = Octagon(AvatarSize * 0.4f);
        playerLife = Add<PlayerLife>(collider, ("playerController", playerController), ("polyCollider", polygon));

        GameObject visual = Child(body, "Visual");
        playerVisual = Add<PlayerVisual>(visual, ("playerLife", playerLife), ("playerController", playerController),
            ("lightFlashCurve", new AnimationCurve(new Keyframe(0f, 0.07f), new Keyframe(0.5f, 0f), new Keyframe(1f, 0.3f))),
            ("Light2DAnimationAfterDie", AnimationCurve.Linear(0f, 0.3f, 1f, 1f)));
        GameObject placeholder = Child(visual, "AvatarBody");
        Add<PhotonView>(placeholder);
        Add<AvatarBody>(placeholder);

        playerManager = Add<PlayerManager>(root, ("playerLife", playerLife), ("playerVisual", playerVisual), ("playerController", playerController));
        Set(playerController, ("playerManager", playerManager), ("inputManager", inputManager), ("playerCollider", collider.transform));
        Set(playerVisual, ("playerManager", playerManager));
    }

    /// <summary>
    /// The placeholder character every AvatarEnum value loads: the mesh under meshHolder, its glows, lights and
    /// particles, the collider whose CollisionBridge feeds the sparks and the eyes, the pieces that burst on death and
    /// gather again (PieceExplosion, StartAnimationJoin), and the death glow.
    /// </summary>
    private GameObject CreateAvatarPrefab(AvatarDefinitions.AvatarEnum avatarEnum)
    {
        GameObject root = Prefab(avatarEnum.ToString());
        Add<PhotonView>(root);

        GameObject meshHolder = Child(root, "MeshHolder");
        GameObject mesh = Child(meshHolder, "Mesh");
        var meshRenderer = Add<SkinnedMeshRenderer>(mesh, ("size", new Vector3(AvatarSize, AvatarSize, 1f)));
        meshRenderer.sharedMaterial = new Material();
        var animator = Add<Animator>(mesh);
        var glow = Add<MeshRenderer>(Child(meshHolder, "Glow"), ("size", new Vector3(AvatarSize * 1.5f, AvatarSize * 1.5f, 1f)));
        glow.sharedMaterial = new Material();
        GameObject eyes = Child(meshHolder, "Eyes");
        GameObject leftEye = Child(eyes, "LeftEye");
        leftEye.transform.localPosition = new Vector3(-0.6f, 0.5f, -0.05f);
        GameObject rightEye = Child(eyes, "RightEye");
        rightEye.transform.localPosition = new Vector3(0.6f, 0.5f, -0.05f);

        GameObject light2D = Child(root, "Light2D");
        var light = Add<DynamicLight>(light2D, ("lightMaterial", new Material()));
        GameObject pointLight = Child(root, "PointLight");
        Add<Light>(pointLight);
        var particles = Add<ParticleSystem>(Child(root, "Particles"));
        GameObject avatarCamera = Child(root, "AvatarCamera");

        GameObject bridge = Child(root, "CollisionBridge");
        bridge.tag = "Player";
        Add<PolygonCollider2D>(bridge).points = Octagon(AvatarSize * 0.4f);
        Add<CollisionBridge>(bridge);
        GameObject edges = Child(bridge, "ParticleEdges");
        var sparks = Add<ParticleSystem>(Child(edges, "Sparks"));
        var particleEdges = Add<ParticleEdges>(edges, ("particles", sparks));
        Add<EyeNavigator>(Child(bridge, "EyeNavigator"), ("eyes", new System.Collections.Generic.List<GameObject> { leftEye, rightEye }));

        // The pieces live in the holder's small units: the gathering ring (radius 75) spans a few world units and the
        // pieces sit within PieceExplosion's maxRange (3) of the centre.
        GameObject pieceHolder = Child(root, "PieceExplosion");
        pieceHolder.transform.localScale = Vector3.one * 0.05f;
        Add<PhotonView>(pieceHolder);
        Add<PieceExplosion>(pieceHolder);
        for (int i = 0; i < 4; i++)
        {
            GameObject piece = Child(pieceHolder, "Piece" + i, false);
            piece.tag = "Player";
            piece.transform.localPosition = new Vector3(i % 2 == 0 ? -16f : 16f, i < 2 ? -16f : 16f, 0f);
            Add<MeshRenderer>(piece, ("size", new Vector3(20f, 20f, 1f))).sharedMaterial = new Material();
            Add<PolygonCollider2D>(piece).points = Octagon(10f);
            Add<Rigidbody2D>(piece, ("mass", 4f), ("gravityScale", 3f));
        }

        var smallGlow = Add<MeshRenderer>(Child(root, "SmallGlow"), ("size", new Vector3(AvatarSize, AvatarSize, 1f)));
        smallGlow.sharedMaterial = new Material();
        var bigGlow = Add<MeshRenderer>(Child(root, "BigGlow"), ("size", new Vector3(AvatarSize * 3f, AvatarSize * 3f, 1f)));
        bigGlow.sharedMaterial = new Material();
        GameObject deathGlow = Child(root, "DeathGlow");
        Add<MeshRenderer>(deathGlow, ("size", new Vector3(AvatarSize * 2f, AvatarSize * 2f, 1f))).sharedMaterial = new Material();
        Add<GlowFlash>(deathGlow, ("scaleCurve", AnimationCurve.Linear(0f, 1f, 1f, 3f)), ("alphaCurve", AnimationCurve.Linear(0f, 1f, 1f, 0f)), ("speed", 2f));

        AudioClip[] clip = { new AudioClip() };
        Add<AvatarBody>(root,
            ("avatarEnum", avatarEnum),
            ("obstaclesProperties", new MaterialProperties { obstacleTexture = new Texture2D(1, 1), tiling = Vector2.one, color = Color.white }),
            ("patternProperties", new MaterialProperties { obstacleTexture = new Texture2D(1, 1), tiling = Vector2.one, color = new Color(0.5f, 0.5f, 0.5f, 1f) }),
            ("backgroundColor", Color.black),
            ("markersColor", Color.white),
            ("meshHolder", meshHolder.transform),
            ("avatarMeshRendererArray", new[] { meshRenderer }),
            ("glows", new[] { glow }),
            ("light2D", light),
            ("particles", particles),
            ("particlesEdges", particleEdges),
            ("animatorArray", new[] { animator }),
            ("avatarSoundSet", new AvatarSoundsSet { TapClip = clip, ExplosionClip = clip, ScaredClip = clip, ExcitedClip = clip }),
            ("pointLight", pointLight),
            ("avatarCamera", avatarCamera),
            ("pieceExplosion", pieceHolder));
        Add<AvatarAnimator>(root);
        // In a race the owner streams its avatar to the other player's copy, which smooths what it receives.
        Add<PlayerSynchronizationPrediction>(root);
        Set(root.GetComponent<PhotonView>(), ("synchronization", ViewSynchronization.UnreliableOnChange),
            ("ObservedComponents", new System.Collections.Generic.List<Component> { Add<PlayerPhotonSynchronizer>(root) }));
        Add<AvatarEnvironment>(root);
        // The intro: the glows swell and fade while the pieces gather, then the avatar shows and play is allowed.
        Add<StartAnimationJoin>(root, ("smallGlow", smallGlow), ("bigGlow", bigGlow), ("holder", pieceHolder.transform),
            ("scaleCurve", AnimationCurve.Linear(0f, 0.5f, 1f, 1.5f)),
            ("alphaCurve", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f))),
            ("particlesPosition", AnimationCurve.EaseInOut(0f, 0f, 1f, 1f)),
            ("speed", 0.8f));
        return root;
    }

    /// <summary>The store's unlock burst: a rays image (StoreItemUnlockedAnimation).</summary>
    private GameObject CreateRaysPrefab()
    {
        GameObject root = Prefab("animation_rays");
        Add<Image>(root).sprite = Placeholder.Sprite();
        return root;
    }

    /// <summary>The store's unlock burst: avatar pieces, each an image with a child marking the way it flies out.</summary>
    private GameObject CreateAvatarPiecesPrefab()
    {
        GameObject root = Prefab("animation_avatarPieces");
        for (int i = 0; i < 4; i++)
        {
            GameObject piece = Child(root, "Piece" + i);
            Add<Image>(piece);
            Child(piece, "Direction").transform.localPosition = new Vector3(i % 2 == 0 ? -1f : 1f, i < 2 ? -1f : 1f, 0f);
        }
        return root;
    }

    private static Vector2[] Octagon(float radius)
    {
        var points = new Vector2[8];
        for (int i = 0; i < points.Length; i++)
        {
            float angle = (i + 0.5f) * Mathf.PI / 4f;
            points[i] = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * radius;
        }
        return points;
    }
}

/// <summary>
/// Stands in for Unity's EventSystem where the player path needs it: a touch that begins anywhere presses the
/// full-screen button (the menu's start button) while it is shown, as a finger on it would.
/// </summary>
public class TouchToButton : MonoBehaviour
{
    public GameObject button;

    private void Update()
    {
        if (button == null || !button.activeInHierarchy) return;
        foreach (Touch touch in Input.touches)
        {
            if (touch.phase != TouchPhase.Began) continue;
            var data = new PointerEventData(EventSystem.current) { position = touch.position };
            ExecuteEvents.Execute(button, data, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.Execute(button, data, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.Execute(button, data, ExecuteEvents.pointerClickHandler);
            return;
        }
    }
}
