// The level: tile manager, selectors and background pattern on one root, the environment manager, and the
// placeholder sections (walls, obstacles on the shared clock, distance markers, coins, explored marker).
using System.Collections.Generic;
using UnityEngine;

public partial class GameScene
{
    // A section is a straight tunnel this wide and this tall, centred on x = 0; walls kill like obstacles.
    private const float LevelTunnelWidth = 33f;
    private const float LevelSectionLength = 64f;
    private const float LevelWallThickness = 4f;
    // Index 0 is the start section; the single selector needs more than 12, the multi one 20 distinct after 0.
    private const int LevelSectionCount = 24;

    private Material levelObstacleMaterial;
    private GameObject levelBulletPrefab;
    private GameObject levelNewAreaMarkerPrefab;

    partial void CreateLevel()
    {
        levelObstacleMaterial = new Material { name = "Obstacle" };
        coinPrefab = LevelCoinPrefab();
        distanceMarkerPrefab = LevelDistanceMarkerPrefab();
        levelBulletPrefab = LevelBulletPrefab();
        levelNewAreaMarkerPrefab = Prefab("NewAreaMarker");
        Add<NewAreaMarkerAdjuster>(levelNewAreaMarkerPrefab);
        Add<SpriteRenderer>(Child(levelNewAreaMarkerPrefab, "Sign"));

        var sections = new List<GameObject> { LevelStartSection() };
        for (int i = 1; i < LevelSectionCount; i++) sections.Add(LevelSection(i));

        GameObject level = Root("Level");
        Transform tiles = Child(level, "Tiles").transform;
        Transform activeTiles = Child(level, "ActiveTiles").transform;
        GameObject patterns = Child(level, "Patterns");

        GameObject patternPrefab = Prefab("Pattern");
        var patternMaterial = new Material { name = "Pattern" };
        Add<MeshRenderer>(patternPrefab, ("size", new Vector3(64f, 64f, 0f))).sharedMaterial = patternMaterial;

        patternManager = Add<PatternManager>(level, ("patternMaterial", patternMaterial), ("patternPrefab", patternPrefab),
            ("activePatternsHolder", patterns));
        environmentEffectsManager = Add<EnvironmentEffectsManager>(level);
        var single = Add<TileSelectorSingle>(level, ("tilesHolder", tiles), ("activeTilesHolder", activeTiles), ("sectionPrefabs", sections));
        Add<TileSelectorMulti>(level, ("tilesHolder", tiles), ("activeTilesHolder", activeTiles), ("sectionPrefabs", sections));
        Add<TileSelectorNormalRandom>(level, ("tilesHolder", tiles), ("activeTilesHolder", activeTiles), ("sectionPrefabs", sections));
        tileManager = Add<TileManager>(level, ("tileSelector", single), ("patternManager", patternManager),
            ("tunnelWidth", LevelTunnelWidth), ("distanceMarkerOffset", 1));
        Add<TileSelectorManager>(level);

        // The player's avatar sets the environment in its Awake, so EnviroManager wakes first of all roots.
        GameObject enviro = Root("Enviro");
        roots.Remove(enviro);
        roots.Insert(0, enviro);
        GameObject background = Child(enviro, "Background");
        background.transform.position = new Vector3(0f, 0f, GlobalSettings.ZPositions.Backgound);
        var backgroundRenderer = Add<MeshRenderer>(background, ("size", new Vector3(400f, 400f, 0f)));
        Add<EnviroManager>(enviro, ("patternManager", patternManager), ("background", backgroundRenderer));
    }

    partial void WireLevel()
    {
        tileManager.mainCamera = mainCamera;
        Set(patternManager, ("player", playerController.transform));
    }

    private GameObject LevelCoinPrefab()
    {
        GameObject coin = Prefab("Coin");
        Add<CircleCollider2D>(coin, ("isTrigger", true), ("radius", 1.5f));
        GameObject body = Child(coin, "Body");
        Add<MeshRenderer>(body, ("size", new Vector3(3f, 3f, 0f)));
        Add<CoinPickup>(coin, ("body", body));
        return coin;
    }

    private GameObject LevelDistanceMarkerPrefab()
    {
        GameObject marker = Prefab("DistanceMarker");
        GameObject normalState = Child(marker, "Normal");
        GameObject newRecordState = Child(marker, "NewRecord", false);
        var normal = Add<SpriteRenderer>(normalState, ("size", new Vector3(LevelTunnelWidth, 1f, 0f)));
        var newRecord = Add<SpriteRenderer>(newRecordState, ("size", new Vector3(LevelTunnelWidth, 1f, 0f)));
        var number = Child(marker, "Number").AddComponent<TextMesh>();
        Add<DistancePickup>(marker, ("meshText", number), ("normalState", normalState), ("newRecordState", newRecordState),
            ("normal", normal), ("newRecord", newRecord), ("circles", new[] { normal, newRecord }), ("strokes", new SpriteRenderer[0]),
            ("circleColorNormal", Color.white), ("strokeColorNormal", Color.white),
            ("circleColorCollected", Color.green), ("strokeColorCollected", Color.green));
        return marker;
    }

    private GameObject LevelBulletPrefab()
    {
        GameObject bullet = Prefab("Bullet");
        Add<MeshRenderer>(bullet, ("size", new Vector3(1.6f, 1.6f, 0f)));
        Add<CircleCollider2D>(bullet, ("radius", 0.8f));
        Add<Bullet>(bullet);
        return bullet;
    }

    /// <summary>
    /// TileManager puts DownLeft one tunnel width left of the last tile's UpRight, and the first tile's at -width;
    /// with DownLeft a width left of the centre line and UpRight on it, every section lands centred on x = 0.
    /// </summary>
    private GameObject LevelSectionShell(string name, float cameraZoffset, out GameObject obstacles)
    {
        GameObject section = Prefab(name);
        float half = LevelSectionLength / 2f;
        Transform downLeft = Child(section, "DownLeft").transform;
        downLeft.localPosition = new Vector3(-LevelTunnelWidth, -half, 0f);
        Transform upRight = Child(section, "UpRight").transform;
        upRight.localPosition = new Vector3(0f, half, 0f);
        float wallX = (LevelTunnelWidth + LevelWallThickness) / 2f;
        LevelBlock(section, "WallLeft", new Vector2(-wallX, 0f), new Vector2(LevelWallThickness, LevelSectionLength));
        LevelBlock(section, "WallRight", new Vector2(wallX, 0f), new Vector2(LevelWallThickness, LevelSectionLength));
        obstacles = Child(section, "Obstacles");
        Add<Tile>(section, ("DownLeft", downLeft), ("UpRight", upRight), ("cameraZoffset", cameraZoffset));
        return section;
    }

    /// <summary>The first section: the player starts low in it; its one obstacle appears when the run starts.</summary>
    private GameObject LevelStartSection()
    {
        GameObject section = LevelSectionShell("section_start", 0f, out GameObject obstacles);
        LevelExploredMarker(section, 0f);
        LevelCoinRow(section, 8f);
        GameObject gate = Child(section, "StartGate");
        GameObject ledge = LevelBlock(obstacles, "Ledge", new Vector2(-(LevelTunnelWidth / 2f - 6.5f), 22f), new Vector2(13f, 3f));
        Add<StartSectionObstacleActivator>(gate, ("target", ledge));
        Set(section.GetComponent<Tile>(), ("distanceMarkersHolder", Child(section, "DistanceMarkers").transform));
        return section;
    }

    /// <summary>A section with two rows of obstacles, a row of coins between them and four marker slots.</summary>
    private GameObject LevelSection(int index)
    {
        GameObject section = LevelSectionShell("section_" + index.ToString("00"), index % 3 == 0 ? -6f : index % 3 == 1 ? 0f : 4f, out GameObject obstacles);
        int side = index % 2 == 0 ? -1 : 1;
        LevelObstacle(obstacles, (index - 1) % 8, -12f, side, (index % 4) / 4f);
        LevelObstacle(obstacles, (index + 3) % 8, 14f, -side, ((index + 2) % 4) / 4f);
        LevelCoinRow(section, 1f);
        LevelExploredMarker(section, -29f);

        GameObject markers = Child(section, "DistanceMarkers");
        foreach (float y in new[] { -24f, -8f, 8f, 24f })
        {
            GameObject slot = Child(markers, "Slot");
            slot.transform.localPosition = new Vector3(0f, y, 0f);
            Add<BoxCollider2D>(slot, ("isTrigger", true), ("size", new Vector2(LevelTunnelWidth, 2f)));
            Add<DistancePickupAdapter>(slot, ("theSameLevel", new DistancePickupAdapter[0]));
        }

        // Small bumps on the walls, each kept or not at random when the section is laid.
        GameObject decorations = Child(section, "Decorations");
        float bumpX = LevelTunnelWidth / 2f - 1.25f;
        LevelBlock(decorations, "Bump", new Vector2(-side * bumpX, -21f), new Vector2(2.5f, 3f));
        LevelBlock(decorations, "Bump", new Vector2(side * bumpX, 26f), new Vector2(2.5f, 3f));

        Set(section.GetComponent<Tile>(), ("distanceMarkersHolder", markers.transform), ("DecorationObstaclesHolder", decorations));
        return section;
    }

    /// <summary>An obstacle row at height y: each kind leaves at least twelve units free beside it.</summary>
    private void LevelObstacle(GameObject parent, int kind, float y, int side, float phase)
    {
        float halfWidth = LevelTunnelWidth / 2f;
        var swing = AnimationCurve.Linear(0f, -1f, 1f, 1f);
        switch (kind)
        {
            case 0: // a ledge from one wall
                LevelBlock(parent, "Ledge", new Vector2(side * (halfWidth - 7f), y), new Vector2(14f, 3f));
                break;
            case 1: // a block sliding across the middle
                Add<MoveObstacle>(LevelBlock(parent, "Slider", new Vector2(swing.Evaluate(phase) * 8f, y), new Vector2(9f, 3f)),
                    ("speed", 0.25f), ("maxOffset", new Vector2(8f, 0f)), ("offsetXCurve", swing), ("offsetYCurve", new AnimationCurve()),
                    ("startPhase", phase));
                break;
            case 2: // a bar turning round its middle
                Add<RotateObstacleContinuous>(LevelBlock(parent, "Spinner", new Vector2(0f, y), new Vector2(14f, 2f)), ("angleSpeed", side * 40f));
                break;
            case 3: // a bar hinged on a wall, swinging up and down
            {
                GameObject bar = LevelBlock(parent, "Swing", new Vector2(side * halfWidth, y), new Vector2(13f, 2f));
                bar.GetComponent<BoxCollider2D>().offset = new Vector2(-side * 6.5f, 0f);
                bar.transform.localRotation = Quaternion.Euler(0f, 0f, swing.Evaluate(phase) * 35f);
                Add<RotateObstacle>(bar, ("speed", 0.3f), ("maxRotation", 35f), ("rotateCurve", swing), ("startPhase", phase));
                break;
            }
            case 4: // a block growing out of a wall and back
            {
                GameObject block = LevelBlock(parent, "Piston", new Vector2(side * halfWidth, y), new Vector2(7f, 3f));
                block.GetComponent<BoxCollider2D>().offset = new Vector2(-side * 3.5f, 0f);
                Add<ScaleObstacle>(block, ("speed", 0.3f), ("maxScale", new Vector3(1f, 0f, 0f)), ("XscaleCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f)),
                    ("YscaleCurve", new AnimationCurve()), ("ZscaleCurve", new AnimationCurve()));
                break;
            }
            case 5: // a gun on a wall shooting across the tunnel every two seconds
                Add<GunObstacle>(LevelBlock(parent, "Gun", new Vector2(side * (halfWidth - 1.5f), y), new Vector2(3f, 3f)),
                    ("bulletPrefab", levelBulletPrefab), ("frequency", 0.5f), ("bulletLifeTime", 2.6f), ("bulletDirection", new Vector3(-side * 12f, 0f, 0f)));
                break;
            case 6: // a bar turning a quarter, then resting
                Add<RotateObstacleAroundWithPauses>(LevelBlock(parent, "Turnstile", new Vector2(0f, y), new Vector2(14f, 2f)),
                    ("speed", 0.5f), ("rotationSpan", 90f), ("rotateCurve", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 0f), new Keyframe(1f, 1f))));
                break;
            default: // ledges from both walls in turn: jump one way, then the other
                LevelBlock(parent, "Ledge", new Vector2(side * (halfWidth - 6.5f), y - 6f), new Vector2(13f, 3f));
                LevelBlock(parent, "Ledge", new Vector2(-side * (halfWidth - 6.5f), y + 6f), new Vector2(13f, 3f));
                break;
        }
    }

    /// <summary>A solid block that kills on touch (MeshCreator marks it for the obstacle texture).</summary>
    private GameObject LevelBlock(GameObject parent, string name, Vector2 position, Vector2 size)
    {
        GameObject block = Child(parent, name);
        block.transform.localPosition = new Vector3(position.x, position.y, 0f);
        Add<MeshCreator>(block);
        Add<MeshRenderer>(block, ("size", new Vector3(size.x, size.y, 1f))).sharedMaterial = levelObstacleMaterial;
        Add<BoxCollider2D>(block, ("size", size));
        return block;
    }

    /// <summary>Five coins across the tunnel, close enough that passing the row takes at least one.</summary>
    private void LevelCoinRow(GameObject section, float y)
    {
        GameObject spawner = Child(section, "Coins");
        var holders = new List<GameObject>();
        for (int i = -2; i <= 2; i++)
        {
            GameObject holder = Child(spawner, "CoinHolder");
            holder.transform.localPosition = new Vector3(i * 6f, y, 0f);
            holders.Add(holder);
        }
        Add<CoinSpawner>(spawner, ("coinHolders", holders.ToArray()));
    }

    /// <summary>A trigger across the tunnel, a direct child of the section, with holders for the bonus coins.</summary>
    private void LevelExploredMarker(GameObject section, float y)
    {
        GameObject marker = Child(section, "ExploredMarker");
        marker.transform.localPosition = new Vector3(0f, y, 0f);
        Add<BoxCollider2D>(marker, ("isTrigger", true), ("size", new Vector2(LevelTunnelWidth, 3f)));
        GameObject spawnPlace = Child(marker, "SpawnPlace");
        var holders = new List<GameObject>();
        for (int i = 0; i < GlobalSettings.CoinsInExploredMarker; i++)
        {
            GameObject holder = Child(marker, "BonusCoinHolder");
            holder.transform.localPosition = new Vector3(-9f + i * 6f, 7f, 0f);
            holders.Add(holder);
        }
        Add<ExploredMarker>(marker, ("newSectionExploredMarkerPrefab", levelNewAreaMarkerPrefab), ("bonusCoinHolders", holders.ToArray()),
            ("spawnPlace", spawnPlace), ("animationDuration", 1f));
    }
}
