/*
 * Drives the single-player scene frame by frame through the headless engine and checks the menu,
 * taps, laid sections, continue offers, saved progress, section rotation and obstacle timing. The
 * constructor loads a fresh scene per test, and the helpers chain into one run: Climb waits out
 * the intro and taps with godMode on, Fall runs frames until the continue offer appears, and
 * EndRunAndCollect declines it and takes an offer. Persistence tests call Restart and load the
 * scene again, so later asserts read the reloaded scene and the saved prefs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The single-player loop, through the scene as the host builds it, driven by taps and clicks.</summary>
public class SinglePlayerTests : EngineTest
{
    /// <summary>
    /// Not readonly: tests that call Restart, and the SceneBuilder hook, assign the newly loaded
    /// scene here.
    /// </summary>
    private GameScene scene;

    public SinglePlayerTests()
    {
        scene = GameScene.Load();
    }

    /// <summary>Waits for the intro, starts a run and climbs with alternating taps (untouchable, so the layout can't stop it).</summary>
    private void Climb(int taps)
    {
        // A hundred frames covers the intro; the menu test shows GameManager.IsReadyToPlay turning
        // true after exactly that many.
        Headless.Frames(100);
        // Obstacles can't end the run while tapping; godMode goes off afterwards so that Fall can
        // still crash the player.
        scene.playerLife.godMode = true;
        // Even taps pass true and odd ones false, so 20 taps split 10 per side; the tap test shows
        // Tap(false) moving the player to a larger x.
        for (int i = 0; i < taps; i++) Tap(i % 2 == 0);
        scene.playerLife.godMode = false;
    }

    /// <summary>Stops tapping until the player falls or drifts into a wall, and the continue offer pops in.</summary>
    private void Fall()
    {
        // Ends early once the continue screen is active, otherwise after 300 frames; a run too
        // short for an offer simply runs out the loop.
        for (int i = 0; i < 300 && !scene.continueScreen.gameObject.activeInHierarchy; i++) Headless.Frame();
        // Sixty more frames let the offer finish popping in before buttons are clicked.
        Headless.Frames(60);
    }

    private TileSelectorSingle Single { get { return scene.tileManager.GetComponent<TileSelectorSingle>(); } }

    /// <summary>
    /// Reads PlayerLife's private isImmortal field through reflection; if that field is renamed,
    /// GetField returns null and GetValue throws.
    /// </summary>
    private bool Immortal { get { return (bool)typeof(PlayerLife).GetField("isImmortal", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(scene.playerLife); } }

    /// <summary>Declines the continue offer (when the run was long enough to get one) and takes an offer.</summary>
    private void EndRunAndCollect(string button)
    {
        // Click returns false when no such button is on screen, and Screen becomes the failure
        // message.
        if (scene.continueScreen.gameObject.activeInHierarchy) Assert.True(Headless.Click("ContinueCancel"), Screen);
        // 150 frames bring up the run summary and 200 after the click return to the menu, the same
        // waits the video-continue test checks.
        Headless.Frames(150);
        Assert.True(Headless.Click(button), Screen);
        Headless.Frames(200);
    }

    [Fact]
    public void TheMenuShowsTheStarterAndTheIntroMakesThePlayerReady()
    {
        Headless.Frame();
        Assert.True(Screen.Contains("Coins: 0"), Screen);
        Assert.True(Screen.Contains("Record: 0"), Screen);
        Assert.True(Screen.Contains("[button] Play"), Screen);
        Assert.Equal(AvatarDefinitions.AvatarEnum.Bacteria, PlayerPrefsAdapter.SelectedAvatar);
        Assert.False(GameManager.IsReadyToPlay);
        Headless.Frames(100);
        Assert.True(GameManager.IsReadyToPlay);
    }

    [Fact]
    public void TapsStartTheRunJumpToTheTappedSideAndThreeQuickTapsTurnASomersault()
    {
        Headless.Frames(100);
        float startX = scene.playerController.transform.position.x;
        Tap(false);
        Assert.Equal(GameManager.GameState.IsPlaying, GameManager.CurrentState);
        Assert.True(Screen.Contains("Distance: 0"), Screen);
        Assert.True(scene.playerController.transform.position.x > startX);
        float y = scene.playerController.transform.position.y;
        Tap(true, 5);
        Tap(true, 5);
        Tap(true, 5);
        Assert.True(scene.playerController.transform.position.y > y);
        float turned = 0;
        for (int i = 0; i < 40; i++)
        {
            Headless.Frame();
            float z = scene.playerController.transform.eulerAngles.z;
            // Folds the angle to its distance from upright, so z = 300 counts as 60 and z = 95
            // stays 95; the largest value over 40 frames must pass 90.
            turned = Mathf.Max(turned, z > 180 ? 360 - z : z);
        }
        Assert.True(turned > 90, "the body turned " + turned);
    }

    [Fact]
    public void ClimbingLaysSectionsAndMarkersRaiseTheDistanceTheRecordAndTheCoins()
    {
        Climb(30);
        int distance = SessionInfo.Instance.SessionDistance;
        Assert.True(distance >= 5, "distance " + distance);
        // The record is stored encrypted (not the plain number) and reads back.
        Assert.Equal(distance, PlayerPrefsAdapter.RecordDistance);
        // The stored string must differ from the plain number, while RecordDistance still reads
        // back the same value.
        Assert.NotEqual(distance.ToString(), PlayerPrefs.GetString("RecordDistance"));
        Assert.True(SessionInfo.Instance.SessionCoins > 0);
        Assert.Equal(SessionInfo.Instance.SessionCoins, PlayerPrefsAdapter.TotalCoins);
        Assert.NotEmpty(PlayerPrefsAdapter.ExploredSections);
        Tile[] tiles = scene.tileManager.GetComponentsInChildren<Tile>();
        // Only a few sections stay under the tile manager at once, and by 30 taps the start
        // section is no longer among them.
        Assert.InRange(tiles.Length, 2, 6);
        Assert.DoesNotContain(tiles, tile => tile.name.StartsWith("section_start"));
    }

    [Fact]
    public void AFallOpensTheContinueOfferAndCoinsBringThePlayerBack()
    {
        // Two hundred coins make ContinueCoins available; its cost is taken at the click itself,
        // before any frame runs.
        PlayerPrefsAdapter.TotalCoins = 200;
        Climb(20);
        Fall();
        Assert.Equal(GameManager.GameState.Crashed, GameManager.CurrentState);
        Assert.True(Screen.Contains("[button] ContinueCoins"), Screen);
        Assert.True(Screen.Contains("[button] ContinueVideo"), Screen);
        int coins = PlayerPrefsAdapter.TotalCoins;
        Assert.True(Headless.Click("ContinueCoins"), Screen);
        Assert.Equal(coins - GTMParameters.ContinueCostInCoins, PlayerPrefsAdapter.TotalCoins);
        Headless.Frames(10);
        Assert.Equal(GameManager.GameState.IsPlaying, GameManager.CurrentState);
        Assert.True(Immortal);
        // The immortality granted by a continue wears off within 160 frames.
        Headless.Frames(160);
        Assert.False(Immortal);
    }

    [Fact]
    public void WithoutEnoughCoinsTheVideoContinuesAndDecliningGoesOnToTheOffersAndTheSummary()
    {
        Climb(20);
        Fall();
        // A new save starts with 0 coins (see the menu test), so only the video continue is
        // offered.
        Assert.False(Screen.Contains("ContinueCoins"), Screen);
        Assert.True(Headless.Click("ContinueVideo"), Screen);
        Headless.Frames(5);
        Assert.Equal(GameManager.GameState.IsPlaying, GameManager.CurrentState);

        Fall();
        // Read before declining, since the summary must show this same distance.
        int distance = SessionInfo.Instance.SessionDistance;
        Assert.True(Headless.Click("ContinueCancel"), Screen);
        Headless.Frames(150);
        Assert.True(Screen.Contains("RunDistance: " + distance), Screen);
        Assert.True(Screen.Contains("RunCoins: "), Screen);
        Assert.True(Headless.Click("CollectGift"), Screen);
        Headless.Frames(200);
        Assert.Equal(GameManager.GameState.Menu, GameManager.CurrentState);
        Assert.True(Screen.Contains("[button] Play"), Screen);
    }

    [Fact]
    public void PausingTheAppPausesTheRunAndUnpauseResumesIt()
    {
        Climb(4);
        Headless.ApplicationPause(true);
        Headless.Frames(2);
        Assert.True(GameManager.isPaused);
        float y = scene.playerController.transform.position.y;
        Headless.Frames(50);
        // While paused the player stays at exactly the same height.
        Assert.Equal(y, scene.playerController.transform.position.y);
        Assert.True(Headless.Click("Unpause"), Screen);
        Headless.Frames(2);
        Assert.False(GameManager.isPaused);
        Headless.Frames(20);
        Assert.NotEqual(y, scene.playerController.transform.position.y);
    }

    [Fact]
    public void CoinsRecordCharacterAndExploredSectionsSurviveARestart()
    {
        Headless.Frames(2);
        // The start section takes a non-ASCII name, so the assert at the end shows saved section
        // names round-trip beyond plain ASCII.
        Object.FindObjectsOfType<Tile>().First(tile => tile.name.StartsWith("section_start")).name = "sekcia_štart";
        Climb(20);
        Fall();
        EndRunAndCollect("CollectGift");
        int coins = PlayerPrefsAdapter.TotalCoins, record = PlayerPrefsAdapter.RecordDistance, explored = PlayerPrefsAdapter.ExploredSections.Count;
        Assert.True(record > 0 && coins > 0 && explored > 0);

        Restart();
        scene = GameScene.Load();
        Headless.Frames(40);
        Assert.True(GlobalSettings.WorldExpolored > 0);
        Assert.True(Screen.Contains("WorldExplored: " + GlobalSettings.WorldExpolored), Screen);
        Assert.True(Screen.Contains("Coins: " + coins), Screen);
        Assert.True(Screen.Contains("Record: " + record), Screen);
        Assert.Equal(AvatarDefinitions.AvatarEnum.Bacteria, PlayerPrefsAdapter.SelectedAvatar);
        Assert.Equal(explored, PlayerPrefsAdapter.ExploredSections.Count);
        Assert.Contains(PlayerPrefsAdapter.ExploredSections, section => section.name == "sekcia_štart");
    }

    /// <summary>With the plain random track set, the solo selector is off and the end of a run rotates none of its sections.</summary>
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void WhenTheDistanceToTheNextSwitchRunsOutOneSectionOfTheMainSetIsSwapped(bool plainRandomTrack)
    {
        // Sets the private normalRandom flag of the selector manager before the run lays anything.
        Headless.SetField(scene.tileManager.GetComponent<TileSelectorManager>(), "normalRandom", plainRandomTrack);
        Headless.Frames(2);
        var before = PlayerPrefsAdapter.UsedSections.ToList();
        PlayerPrefsAdapter.DistanceToNextSwitch = 0;
        Climb(20);
        Fall();
        EndRunAndCollect("CollectGift");
        var after = PlayerPrefsAdapter.UsedSections;
        // With rotation, the oldest used section drops and the new one is appended: [s1..s6]
        // becomes [s2..s6, x]; with the plain random track the list is unchanged.
        Assert.Equal(plainRandomTrack ? before : before.Skip(1).Append(after.Last()), after);
        // A rotation resets the countdown to 10, and with the plain random track it stays at 0.
        Assert.Equal(plainRandomTrack ? 0 : 10, PlayerPrefsAdapter.DistanceToNextSwitch);
    }

    /// <summary>A gun whose section is laid three seconds into the run waits for the shared beat (every two seconds).</summary>
    [Fact]
    public void AGunLaidLateInTheRunFiresOnTheSharedBeat()
    {
        Climb(4);
        while (ObstaclesTime.time < 3f) Headless.Frame();
        // Waits until the shared obstacle clock passes 3 s, so the gun's section is laid again
        // late in the run.
        GunObstacle gun = scene.tileManager.GetComponentsInChildren<GunObstacle>(true).First();
        var earlier = gun.GetComponentsInChildren<Bullet>(true).ToList();
        GameObject section = gun.transform.parent.parent.gameObject;
        // Deactivating and reactivating the section runs its components' OnDisable and OnEnable,
        // as a fresh lay would.
        section.SetActive(false);
        section.SetActive(true);
        for (int i = 0; i < 150 && !gun.GetComponentsInChildren<Bullet>().Except(earlier).Any(); i++) Headless.Frame();
        // The first new shot must land within 0.1 s of a 2-second beat: a shot at 4.05 gives 0.05
        // and passes, one at 5.0 gives 1.0 and fails.
        float beat = ObstaclesTime.time % 2f;
        Assert.True(beat < 0.1f || beat > 1.9f, "the first shot at " + ObstaclesTime.time);
    }

    /// <summary>
    /// Swings and turnstiles set to turn round their mesh's centre, and pistons given a start phase, follow the
    /// shared clock: the swing within its 35 degrees, the turnstile resting on quarter turns, the piston on its phase.
    /// </summary>
    [Fact]
    public void ObstaclesTurningRoundTheirCentreOrWithAPhaseKeepToTheSharedClock()
    {
        foreach (GameObject prefab in Single.sectionPrefabs)
        {
            // Changed on the prefabs, so sections instantiated from them afterwards carry these
            // settings.
            foreach (var obstacle in prefab.GetComponentsInChildren<RotateObstacle>(true)) obstacle.rotateAroundPivot = false;
            foreach (var obstacle in prefab.GetComponentsInChildren<RotateObstacleAroundWithPauses>(true)) obstacle.rotateAroundPivot = false;
            foreach (var obstacle in prefab.GetComponentsInChildren<ScaleObstacle>(true)) obstacle.startPhase = 0.5f;
        }
        Headless.Frame();
        Transform swing = scene.tileManager.GetComponentsInChildren<RotateObstacle>(true).First().transform;
        Transform turnstile = scene.tileManager.GetComponentsInChildren<RotateObstacleAroundWithPauses>(true).First().transform;
        Transform piston = scene.tileManager.GetComponentsInChildren<ScaleObstacle>(true).First().transform;
        // The section, two levels up from each obstacle, is switched on so its obstacle updates
        // whether or not it is in view.
        foreach (Transform obstacle in new[] { swing, turnstile, piston }) obstacle.parent.parent.gameObject.SetActive(true);
        for (int i = 0; i < 150; i++)
        {
            Headless.Frame();
            // Maps the angle into -180 to 180 and takes its size: z = 350 gives 530 mod 360 = 170,
            // minus 180 is -10, so 10, inside 35 degrees plus half a degree.
            Assert.InRange(Mathf.Abs(Mathf.Repeat(swing.eulerAngles.z + 180f, 360f) - 180f), 0f, 35.5f);
            // Checked only in the first 40% of each 2-second cycle, when the turnstile rests; z =
            // 91 gives 136 mod 90 = 46, minus 45 is 1, beyond 0.5.
            if (ObstaclesTime.time * 0.5f % 1f < 0.4f) Assert.InRange(Mathf.Abs(Mathf.Repeat(turnstile.eulerAngles.z + 45f, 90f) - 45f), 0f, 0.5f);
            // Expected scale is 0.5 plus PingPong(0.5 + 0.3t, 1): at t = 0 that is 1.0, at t = 1
            // it is 1.3, at t = 2 PingPong(1.1) = 0.9 gives 1.4.
            Assert.Equal(0.5f + Mathf.PingPong(0.5f + 0.3f * ObstaclesTime.time, 1f), piston.localScale.x, 2);
        }
    }

    /// <summary>A scene loaded again (the avatar set, the offline room joined): the old level is off those events.</summary>
    [Fact]
    public void AfterTheSceneIsLoadedAgainTheOldLevelIsNoLongerCalled()
    {
        Headless.Frames(2);
        // Reloads rebuild through this hook, which points scene at the new level.
        Headless.SceneBuilder = name => scene = GameScene.Load();
        UnityEngine.SceneManagement.SceneManager.LoadScene(GameScene.SceneName);
        Headless.Frames(2);
        // "xception" matches both "Exception" and "exception" in the log.
        Assert.DoesNotContain(Log, line => line.Contains("xception") && line.Contains("Tile"));
    }

    /// <summary>
    /// On a new day the main set rotates as the game starts: with every section from the sixth on explored (one
    /// of the first left), all explored, or names no longer in the game among them, it ends (the frames run on
    /// a worker, so a hang fails) and the saved names are the sections in play.
    /// </summary>
    [Theory]
    [InlineData(6, 23, 0)]
    [InlineData(1, 23, 0)]
    [InlineData(1, 12, 3)]
    public void OnANewDayTheMainSetRotatesAndMatchesTheSavedNamesWhateverIsExplored(int from, int to, int gone)
    {
        List<string> names = Single.sectionPrefabs.Select(p => p.name).ToList();
        // The first section plus names[from..to] plus gone made-up names: (6, 23, 0) leaves
        // sections 1 to 5 unexplored, (1, 23, 0) explores all.
        var explored = names.Take(1).Concat(names.GetRange(from, to - from + 1)).Concat(Enumerable.Range(0, gone).Select(i => "section_gone" + i));
        PlayerPrefsAdapter.ExploredSections = explored.Select(name => new SectionPrefsInfo { name = name }).ToList();
        // A last daily report two days back makes the next start a new day.
        PlayerPrefs.SetString("GA_HELPER_LAST_TIME_ONCE_DAY_REPORTED", System.DateTime.Now.AddDays(-2).ToString());
        Restart();
        scene = GameScene.Load();
        // Frames run on a worker with a 30-second limit, so an endless choosing loop fails the
        // test instead of hanging it.
        Assert.True(System.Threading.Tasks.Task.Run(() => Headless.Frames(2)).Wait(30000), "choosing the sections never ends");
        var used = PlayerPrefsAdapter.UsedSections;
        // mainTilesSubset is a private TileSelector field, read by reflection to compare the
        // sections in play with the saved names.
        var inPlay = (List<GameObject>)typeof(TileSelector).GetField("mainTilesSubset", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(Single);
        Assert.Equal(used, inPlay.Select(section => section.name));
        // The rotated set must differ from the six sections at indexes 7 to 12, hold six distinct
        // names and leave out the first section.
        Assert.NotEqual(names.GetRange(7, 6), used);
        Assert.Equal(6, used.Distinct().Count());
        Assert.DoesNotContain(names[0], used);
    }

    [Fact]
    public void TheSectionYouDiedInComesBackRightAfterTheStartOfTheNextRun()
    {
        Headless.Frames(2);
        // A distance of 100 keeps the main set from rotating at the run's end, so the killer
        // section is still in play.
        PlayerPrefsAdapter.DistanceToNextSwitch = 100;
        Climb(20);
        Fall();
        string killer = SessionInfo.Instance.LastSectionName;
        Assert.StartsWith("section_", killer);
        EndRunAndCollect("CollectGift");
        Headless.Frames(100);
        scene.playerLife.godMode = true;
        var laid = new List<string>();
        for (int i = 0; i < 12; i++)
        {
            Tap(i % 2 == 0);
            // Records each section name the first time it is seen, in height order, so laid lists
            // the track from the bottom up.
            foreach (Tile tile in Object.FindObjectsOfType<Tile>().OrderBy(t => t.transform.position.y))
                if (!laid.Contains(tile.name)) laid.Add(tile.name);
        }
        Assert.StartsWith("section_start", laid[0]);
        Assert.Equal(killer, laid[1]);
    }
}
