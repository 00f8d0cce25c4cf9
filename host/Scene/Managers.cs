// The scene's managers: the singletons every other part uses, woken first and in this order.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public partial class GameScene
{
    /// <summary>The key of every encrypted pref and of the gift-code service (which the loopback server shares).</summary>
    public static readonly byte[] AESKey = Encoding.ASCII.GetBytes("headless-gift-16");

    /// <summary>
    /// The character catalogue: bundles in order; Bacteria, the free starter, is the last of the first. The Avatar_NN
    /// values (45 and up) stay out: the game counts them unavailable (gift codes can't name them), and loading a save
    /// maps every value from 45 on to an older one (PrefsDataAdapter.backwardCompatibility).
    /// </summary>
    public static readonly AvatarDefinitions.AvatarEnum[][] Bundles = Catalogue(
        "Panda Skull Hedgehog Fish Zombie Lumberjack Frog Penguin Monkey Bacteria",
        "Clown Rudolph Pirate Astronaut Ogre Daft_Punk Doctor Professor Mandryl Virus",
        "Frog_Blue Orangutan Kupidyn Cat Cookie Apache Knight Fox Dark_Lord Parrot",
        "Ninja Viking Sparrow Pigeon Clownfish Dory Koala Bear Mad_Clown Cola_Bear");

    public StoreDB storeDB;
    public MultiplayerManager multiplayerManager;
    public MultiplayerArbitrator multiplayerArbitrator;
    public AdsGameAdapter adsGameAdapter;
    public ConnectionManager connectionManager;
    private GameObject managers;

    partial void CreateManagers()
    {
        managers = Root("Managers");
        prefabReferences = Add<PrefabReferences>(Child(managers, "PrefabReferences"));
        storeDB = CreateStoreDB(Child(managers, "StoreDB"));
        Add<PrefsDataAdapter>(Child(managers, "PrefsDataAdapter"));
        Add<CustomPrefs>(Child(managers, "CustomPrefs"));
        remoteConfig = Add<GoogleTagManagerPlugin>(Child(managers, "GoogleTagManager"), ("binaryContainerName", "DefaultContainer"));
        Add<SessionInfo>(Child(managers, "SessionInfo"));
        Add<ObstaclesTime>(Child(managers, "ObstaclesTime"));

        GameObject multiplayer = Child(managers, "Multiplayer");
        multiplayerManager = Add<MultiplayerManager>(multiplayer);
        multiplayerArbitrator = Add<MultiplayerArbitrator>(multiplayer);
        Add<PhotonViewIDHolder>(multiplayer, ("viewID", ViewIDType.MultiplayerManager));
        var idTable = Add<PhotonViewIDTable>(multiplayer);
        Add<PhotonViewIDDefensiveMechanism>(multiplayer, ("idTable", idTable));

        Add<SoundManager>(Child(managers, "SoundManager"), ("otherSounds", OtherSounds()));
        Add<GAHelper>(Child(managers, "GAHelper"));
        Add<TimeCounterAndReporter>(Child(managers, "TimeCounterAndReporter"));
        gameManager = Add<GameManager>(Child(managers, "GameManager"), ("AESKey", AESKey));
        coinsManager = Add<CoinsManager>(Child(managers, "CoinsManager"));
        adFacade = Add<SeltaTec.AdFacade>(Child(managers, "AdFacade"));
        adsGameAdapter = Add<AdsGameAdapter>(Child(managers, "AdsGameAdapter"), ("adFacade", adFacade));
        continueManager = Add<ContinueManager>(Child(managers, "ContinueManager"), ("adFacade", adFacade));
    }

    partial void WireManagers()
    {
        Set(prefabReferences, ("padController", padController), ("distanceMarkerNormal", distanceMarkerPrefab), ("coinPrefab", coinPrefab),
            ("gameManager", gameManager), ("cameraForwardMover", cameraForwardMover), ("mainCamera", mainCamera), ("storeManager", storeManager));
        Set(gameManager, ("mainCamera", mainCamera), ("menus", menus), ("inputManager", inputManager), ("playerManager", playerManager),
            ("tileManager", tileManager), ("cameraFollowPlayer", cameraFollow), ("specialOffersManager", specialOffersManager), ("guiManager", guiManager));
        Set(continueManager, ("continueScreen", continueScreen), ("playerController", playerController));
        Set(multiplayerManager, ("inputManager", inputManager), ("tileSelectorManager", Find<TileSelectorManager>()),
            ("multiplayerArbitrator", multiplayerArbitrator), ("idDefensiveMechanism", managers.GetComponentInChildren<PhotonViewIDDefensiveMechanism>(true)));

        // The last manager to wake: its Awake enters the offline room, which the player's avatar is made in.
        connectionManager = Add<ConnectionManager>(Child(managers, "ConnectionManager"));
        Set(multiplayerManager, ("connectionManager", connectionManager));
    }

    /// <summary>A component anywhere in the scene, woken or not.</summary>
    private T Find<T>() where T : Component
    {
        return roots.Select(root => root.GetComponentInChildren<T>(true)).FirstOrDefault(found => found != null);
    }

    /// <summary>SoundManager's table of the other sounds: a blank clip for each kind.</summary>
    private static System.Array OtherSounds()
    {
        System.Type entry = typeof(SoundManager).GetNestedType("OtherSound", System.Reflection.BindingFlags.NonPublic);
        System.Array kinds = System.Enum.GetValues(typeof(OtherSounds)), sounds = System.Array.CreateInstance(entry, kinds.Length);
        for (int i = 0; i < kinds.Length; i++)
        {
            object sound = System.Activator.CreateInstance(entry);
            Set(sound, ("type", kinds.GetValue(i)), ("sound", new AudioClip()));
            sounds.SetValue(sound, i);
        }
        return sounds;
    }

    private static AvatarDefinitions.AvatarEnum[][] Catalogue(params string[] bundles)
    {
        return bundles.Select(bundle => bundle.Split(' ').Select(name => (AvatarDefinitions.AvatarEnum)System.Enum.Parse(typeof(AvatarDefinitions.AvatarEnum), name)).ToArray()).ToArray();
    }

    /// <summary>The catalogue: the bundle lists, and under the StoreDB one BoundleInfo a bundle holding a StoreItem a character.</summary>
    private static StoreDB CreateStoreDB(GameObject go)
    {
        var bundleLists = new List<StoreDB.BundleList>();
        for (int b = 0; b < Bundles.Length; b++)
        {
            bundleLists.Add(new StoreDB.BundleList { Bundle = Bundles[b].ToList() });
            GameObject bundle = Child(go, "Bundle" + (b + 1));
            Add<BoundleInfo>(bundle, ("bundleNumber", b + 1));
            foreach (AvatarDefinitions.AvatarEnum avatar in Bundles[b])
                Add<StoreItem>(Child(bundle, avatar.ToString()), ("avatarEnum", avatar), ("price", 100f), ("icon", Placeholder.Sprite()),
                    ("lockedIcon", Placeholder.Sprite()), ("shadow", Placeholder.Sprite()), ("bgNameSprite", Placeholder.Sprite()), ("particleSprite", Placeholder.Sprite()));
        }
        return Add<StoreDB>(go, ("Bundles", bundleLists));
    }
}

/// <summary>Blank placeholders for the game's art.</summary>
public static class Placeholder
{
    public static Sprite Sprite() { return UnityEngine.Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero, 1); }
}
