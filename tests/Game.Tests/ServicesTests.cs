/*
 * Tests that drive the game's scene as the headless host builds it: each loads the scene
 * (GameScene.Load, or LoadFirstScene for the consent flow), advances frames with Headless.Frames,
 * presses buttons, pads or taps, and checks the printed screen, the log, the saved prefs and the
 * PlayGamesCloud.json file in the test's data folder. The cloud side of sign-in, leaderboards,
 * achievements and saves is that JSON file: WriteCloud seeds it before a load and Cloud reads back
 * what the game wrote. Restart ends the run on the same data folder, so a test reloads the scene
 * after it and checks what a new start keeps, drops or fetches.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>
/// Sign-in, rankings, achievements, cloud saves, the update gate, consent, options, TV navigation and the menu's small
/// services, through the scene as the host builds it.
/// </summary>
public class ServicesTests : EngineTest
{
    /// <summary>
    /// Set by each test that builds the game scene; the TV test also sets it from
    /// Headless.SceneBuilder, because there the consent's Accept builds the scene rather than the
    /// test.
    /// </summary>
    private GameScene scene;

    /// <summary>
    /// The file sits in this test's own data folder, so it is absent at each test's start unless
    /// WriteCloud or the game creates it.
    /// </summary>
    private string CloudPath { get { return Path.Combine(DataFolder, "PlayGamesCloud.json"); } }

    /// <summary>The account's data on the game-services side: its id and leaderboard entries (board, player, score).</summary>
    private void WriteCloud(string playerId, params (string board, string player, long score)[] entries)
    {
        // Entries are grouped by board: ("leaderboard_best", "rival", 100) and
        // ("leaderboard_best", "third", 10) become {"leaderboard_best": {"rival": 100, "third":
        // 10}}.
        var boards = new JsonObject();
        foreach (var (board, player, score) in entries)
        {
            // A board's object is made at its first entry; a repeated board and player pair
            // overwrites the earlier score, so the last one given wins.
            if (boards[board] == null) boards[board] = new JsonObject();
            boards[board][player] = score;
        }
        // The whole file is replaced: PlayerId names the account that signs in, and nothing from
        // an earlier file survives.
        File.WriteAllText(CloudPath, new JsonObject { ["PlayerId"] = playerId, ["Leaderboards"] = boards }.ToJsonString());
    }

    /// <summary>
    /// The file is parsed again on every read, so each read sees the game's latest write; a changed
    /// node must be written back by the test itself.
    /// </summary>
    private JsonNode Cloud { get { return JsonNode.Parse(File.ReadAllText(CloudPath)); } }

    /// <summary>Starts a run after the intro and lets the player fall until the continue offer, then declines it.</summary>
    private void PlayAndFall()
    {
        // The intro needs these frames before the tap on the right half can start the run.
        Headless.Frames(100);
        Tap(false, 10);
        // At most 400 frames of waiting; if the offer never shows, the loop just ends and the
        // click below is skipped.
        for (int i = 0; i < 400 && !scene.continueScreen.gameObject.activeInHierarchy; i++) Headless.Frame();
        Headless.Frames(60);
        // Declining goes through the ContinueCancel button; the 150 frames after give the
        // end-of-run screens time to come up.
        if (scene.continueScreen.gameObject.activeInHierarchy) Assert.True(Headless.Click("ContinueCancel"), Screen);
        Headless.Frames(150);
    }

    /// <summary>A press of a pad button or a push of a pad axis, one frame each way.</summary>
    private static void Pad(string input, float value = 1f)
    {
        // An input whose name contains "axis" ("1_6th axis") is pushed as an axis, any other
        // ("joystick 1 button 0", "Menu", "TouchButton") as a button.
        bool axis = input.Contains("axis");
        if (axis) Headless.SetAxis(input, value); else Headless.SetButton(input, true);
        // Two frames held, then two released, so each call is one press; a value of -1 pushes the
        // axis the other way.
        Headless.Frames(2);
        if (axis) Headless.SetAxis(input, 0f); else Headless.SetButton(input, false);
        Headless.Frames(2);
    }

    /// <summary>
    /// Null when nothing has focus, so a comparison with a name fails instead of throwing.
    /// </summary>
    private string Focused { get { return scene.navigationController.CurrentElement == null ? null : scene.navigationController.CurrentElement.name; } }

    [Fact]
    public void SignInPushesTheLocalScoresAndTheRankingPanelShowsTheRanksAndOpensTheBoards()
    {
        // After the local 40 is pushed, the best board reads 100, 40, 10, so the record ranks 2;
        // the total board reads 1000, 500, 300, so the total ranks 3.
        WriteCloud("me", ("leaderboard_best", "rival", 100), ("leaderboard_best", "third", 10),
            ("leaderboard_total", "rival", 1000), ("leaderboard_total", "third", 500));
        scene = GameScene.Load();
        // Played before ever signing in.
        PlayerPrefsAdapter.RecordDistance = 40;
        PlayerPrefsAdapter.TotalDistance = 300;
        // Time for the sign-in and the push to finish before the file is read.
        Headless.Frames(400);

        Assert.Equal(40, (long)Cloud["Leaderboards"]["leaderboard_best"]["me"]);
        Assert.Equal(300, (long)Cloud["Leaderboards"]["leaderboard_total"]["me"]);
        Assert.Contains("Record: 40", Screen);
        Assert.Contains("RecordRank: 2", Screen);
        Assert.Contains("TotalDistanceRank: 3", Screen);
        Assert.DoesNotContain("[button] SignIn", Screen);

        Assert.True(Headless.Click("BestLeaderboard"));
        Assert.True(Headless.Click("GooglePlay"));
        Assert.True(Headless.Click("Leaderboards"));
        Headless.Frames(50);
        // Ranks run from the highest score, and "(you)" marks the signed-in player's entry.
        Assert.Contains("Google Play leaderboard leaderboard_best: #1 100, #2 40 (you), #3 10", Log);
        Assert.Contains("Google Play leaderboard leaderboard_total: #1 1000, #2 500, #3 300 (you)", Log);
    }

    [Fact]
    public void TheBetterScoresWinBothWaysARunAddsToTheTotalAndAnotherAccountClearsTheLocalDistancesButNotTheFirstsCloud()
    {
        // The boards hold 80 and 500 for "me", both above the local 40 and 300; "other" has only a
        // best of 20.
        WriteCloud("me", ("leaderboard_best", "me", 80), ("leaderboard_total", "me", 500), ("leaderboard_best", "other", 20));
        scene = GameScene.Load();
        PlayerPrefsAdapter.RecordDistance = 40;
        PlayerPrefsAdapter.TotalDistance = 300;
        Headless.Frames(400);
        // The first sign-in pushes the local scores; the boards keep the better ones, which come back to the device.
        Assert.Equal(80, (long)Cloud["Leaderboards"]["leaderboard_best"]["me"]);
        Assert.Equal(80, PlayerPrefsAdapter.RecordDistance);
        Assert.Equal(500, PlayerPrefsAdapter.TotalDistance);

        // A single-player run is summed up (as the offers screen's Continue does): its distance adds to the total,
        // and a total above the board's is pushed.
        SessionInfo.Instance.SessionDistance = 30;
        // With the total at 500 and this run's 30, the sum gives 530, which is above the board's
        // 500 and so gets pushed.
        GameManager.OnSessionSummary();
        Headless.Frames(200);
        Assert.Equal(530, PlayerPrefsAdapter.TotalDistance);
        Assert.Equal(530, (long)Cloud["Leaderboards"]["leaderboard_total"]["me"]);

        // An achievement, a bought Panda and a cloud save under "me", so the switch below can show
        // they stay with that account.
        Singleton<RankingCloudAdapter>.Instance.p_rankingInstance.AchievementUnlock(RCAchievement.achievement_buddies_bundle_1);
        Info(AvatarDefinitions.AvatarEnum.Panda).isBought = true;
        Singleton<PrefsDataAdapter>.Instance.SaveInfo();
        scene.saveLoadManager.Save();
        Headless.Frames(5);

        // Another account signs in on this device: the local distances and ranks are cleared, then its own come down;
        // the first account's achievements and save stay its own.
        Restart();
        // Set after Restart and before the load, so this start's sign-in uses the other account.
        GooglePlayConnection.AccountSetting = "other";
        scene = GameScene.Load();
        // Cleared locally, so only a restored save could make Panda bought again.
        Info(AvatarDefinitions.AvatarEnum.Panda).isBought = false;
        Headless.Frames(5);
        // Before the sign-in completes the old record is still there; afterwards "other" brings
        // its own 20 and, having no total on the board, a total of 0.
        Assert.Equal(80, PlayerPrefsAdapter.RecordDistance);
        Headless.Frames(400);
        Assert.Equal("other", PlayerPrefsAdapter.PlayerAccount);
        Assert.Equal(0, PlayerPrefsAdapter.TotalDistance);
        Assert.Equal(20, PlayerPrefsAdapter.RecordDistance);
        Assert.Contains("TotalDistance: 0", Screen);
        Assert.False(Info(AvatarDefinitions.AvatarEnum.Panda).isBought);
        Assert.True(Headless.Click("GooglePlay"));
        Assert.True(Headless.Click("Achievements"));
        Headless.Frames(20);
        // The log keeps every listing, so only the last one, made after this sign-in, is checked.
        Assert.Contains("achievement_buddies_bundle_1 STATE_REVEALED", Log.Last(l => l.StartsWith("Google Play achievements:")));
    }

    [Fact]
    public void ARecordOf200OrMoreReachesTheBoardAtTheFirstSignInAndAfterARun()
    {
        // The local 250 beats the board's 80, so the first sign-in pushes it.
        WriteCloud("me", ("leaderboard_best", "me", 80));
        scene = GameScene.Load();
        PlayerPrefsAdapter.RecordDistance = 250;
        Headless.Frames(400);
        Assert.Equal(250, (long)Cloud["Leaderboards"]["leaderboard_best"]["me"]);

        // A run beats it (its end records it) and is summed up.
        PlayerPrefsAdapter.RecordDistance = 300;
        // The summary pushes the new record of 300 just as it pushes a better total.
        GameManager.OnSessionSummary();
        Headless.Frames(200);
        Assert.Equal(300, (long)Cloud["Leaderboards"]["leaderboard_best"]["me"]);
    }

    [Fact]
    public void ABundleARecordAndAFreeGiftUnlockTheirAchievementsAndTheHiddenOnesShowAtTheNextSignIn()
    {
        // The debug build shows debug tools such as the BuyBundle button used below.
        Headless.DebugBuild = true;
        // With a bundle owned, the offers screen would offer a change of character instead of the gift.
        GlobalSettings.TurnOffChangeCharacterOffer = true;
        scene = GameScene.Load();
        PlayerPrefsAdapter.RecordDistance = 30;
        Headless.Frames(150);
        // The debug tools buy the first bundle whole; the shop counts it unlocked when it opens.
        Assert.True(Headless.Click("BuyBundle"));
        Assert.True(Headless.Click("Shop"));
        Headless.Frames(20);
        Assert.True(Headless.Click("Back"));
        Assert.Contains("Google Play: achievement unlocked achievement_buddies_bundle_1", Log);
        PlayAndFall();
        Assert.Contains("Google Play: achievement unlocked achievement_buddy_champion_1", Log);
        Assert.DoesNotContain("Google Play: achievement unlocked achievement_buddy_champion_2", Log);
        // The gift is collected on the screen that follows the declined continue.
        Assert.True(Headless.Click("CollectGift"), Screen);
        Headless.Frames(50);
        Assert.Contains("Google Play: achievement unlocked achievement_freebie_collector_1", Log);

        // A new start signs in again, and the listing below shows each achievement's state as the
        // cloud now holds it.
        Restart();
        scene = GameScene.Load();
        Headless.Frames(200);
        Assert.True(Headless.Click("GooglePlay"));
        Assert.True(Headless.Click("Achievements"));
        Headless.Frames(20);
        string shown = Log.Last(l => l.StartsWith("Google Play achievements:"));
        Assert.Contains("achievement_buddy_champion_1 STATE_UNLOCKED", shown);
        Assert.Contains("achievement_hidden1 STATE_REVEALED", shown);
        Assert.Contains("achievement_hidden2 STATE_REVEALED", shown);
        Assert.Contains("achievement_hidden3 STATE_REVEALED", shown);
        Assert.Contains("achievement_hidden4 STATE_HIDDEN", shown);
        Assert.Contains("achievement_freebie_collector_2 STATE_REVEALED (1 steps)", shown);
    }

    [Fact]
    public void ProgressIsSavedToTheThreeSlotsAndComesBackOnANewInstall()
    {
        Headless.DebugBuild = true;
        scene = GameScene.Load();
        // Signed in; no save found; the load's no-save window is over. Closing the shop saves.
        Headless.Frames(550);
        Assert.True(Headless.Click("BuyBundle"));
        Assert.True(Headless.Click("Shop"));
        Headless.Frames(20);
        Assert.True(Headless.Click("Back"));
        Headless.Frames(5);
        // Slot names are sorted ordinally, so the order the game writes them in the file does not
        // matter.
        Assert.Equal(new[] { "CUSTOM_PREFS_DATA_SLOT", "NEW_PREFS_DATA", "SaveGame" },
            Cloud["Players"][PlayerPrefsAdapter.PlayerAccount]["Snapshots"].AsObject().Select(slot => slot.Key).OrderBy(k => k, StringComparer.Ordinal));

        Restart();
        // Removing the local prefs file while the cloud file stays plays a new install on the same
        // account.
        File.Delete(Path.Combine(DataFolder, "PlayerPrefs.txt"));
        scene = GameScene.Load();
        Headless.Frames(2);
        // Two frames in, nothing is restored yet; after 200 the whole first bundle has come back
        // from the cloud save.
        Assert.False(Info(AvatarDefinitions.AvatarEnum.Panda).isBought);
        Headless.Frames(200);
        Assert.True(GameScene.Bundles[0].All(avatar => Info(avatar).isBought));
    }

    [Fact]
    public void TheCloudSaveWithMoreCharactersWinsOverMoreCoinsAndKeepsTheCharactersBoughtHere()
    {
        scene = GameScene.Load();
        Headless.Frames(550);
        // The cloud save will hold two characters and 100 coins.
        Info(AvatarDefinitions.AvatarEnum.Panda).isBought = true;
        Info(AvatarDefinitions.AvatarEnum.Skull).isBought = true;
        PlayerPrefsAdapter.TotalCoins = 100;
        Singleton<PrefsDataAdapter>.Instance.SaveInfo();
        scene.saveLoadManager.Save();
        Headless.Frames(5);

        // This device meanwhile has fewer characters, another one, and more coins.
        Restart();
        scene = GameScene.Load();
        Info(AvatarDefinitions.AvatarEnum.Panda).isBought = false;
        Info(AvatarDefinitions.AvatarEnum.Skull).isBought = false;
        Info(AvatarDefinitions.AvatarEnum.Fish).isBought = true;
        PlayerPrefsAdapter.TotalCoins = 5000;
        // The cloud has Panda and Skull, the device Fish and 5000 coins; the loaded result has all
        // three characters and the cloud's 100 coins.
        Headless.Frames(200);
        Assert.True(Info(AvatarDefinitions.AvatarEnum.Panda).isBought);
        Assert.True(Info(AvatarDefinitions.AvatarEnum.Skull).isBought);
        Assert.True(Info(AvatarDefinitions.AvatarEnum.Fish).isBought);
        Assert.Equal(100, Singleton<PrefsDataAdapter>.Instance.prefsData.TotalCoins);
    }

    [Fact]
    public void ASavedRankCutShortIsNotOverwrittenAtTheStart()
    {
        scene = GameScene.Load();
        Headless.Frames(2);
        CustomPrefs.RankLevel = 2;
        CustomPrefs.SaveData();
        string saved = PlayerPrefs.GetString("CUSTOM_PREFS_PLAYER_PREFS_SLOT");
        // Integer division keeps a multiple of four characters, at most half the string: a length
        // of 100 gives 100 / 8 * 4 = 48.
        string cut = saved.Substring(0, saved.Length / 8 * 4);

        Restart();
        // Written after Restart and before the load, so the start reads the cut string.
        PlayerPrefs.SetString("CUSTOM_PREFS_PLAYER_PREFS_SLOT", cut);
        scene = GameScene.Load();
        Headless.Frames(2);
        // The cut data is not applied, so the rank level is the starting 1; the next check shows
        // the start also left the stored string as it was.
        Assert.Equal(1, CustomPrefs.RankLevel);
        Assert.Equal(cut, PlayerPrefs.GetString("CUSTOM_PREFS_PLAYER_PREFS_SLOT"));
    }

    [Fact]
    public void ACloudSaveOfANewerGameVersionStaysInTheCloudAndTheLocalProgressIsKept()
    {
        scene = GameScene.Load();
        Headless.Frames(550);
        scene.saveLoadManager.Save();
        Headless.Frames(5);
        // Meanwhile a newer version of the game saves from another device; this one saves again, then starts again.
        JsonNode cloud = Cloud;
        JsonNode slot = cloud["Players"][PlayerPrefsAdapter.PlayerAccount]["Snapshots"]["NEW_PREFS_DATA"];
        // A save the game marks as version 2 of its data, standing for the newer game's format.
        string newer = Serializer.SerializeToString(new SaveData { Version = 2, Data = "<PrefsData />" });
        slot["Data"] = Convert.ToBase64String(CommonMethods.GetBytes(newer));
        // The slot's own version is raised, as the other device's save would raise it.
        slot["Version"] = (int)slot["Version"] + 1;
        File.WriteAllText(CloudPath, cloud.ToJsonString());
        // This device then changes its coins and saves again over the newer slot.
        PlayerPrefsAdapter.TotalCoins = 150;
        Singleton<PrefsDataAdapter>.Instance.SaveInfo();
        scene.saveLoadManager.Save();
        Headless.Frames(5);

        Restart();
        scene = GameScene.Load();
        Headless.Frames(200);
        // The local coins stay, and the cloud slot still holds the newer save rather than this
        // device's later one.
        Assert.Equal(150, PlayerPrefsAdapter.TotalCoins);
        Assert.Equal(newer, CommonMethods.GetString(Convert.FromBase64String((string)Cloud["Players"][PlayerPrefsAdapter.PlayerAccount]["Snapshots"]["NEW_PREFS_DATA"]["Data"])));
        Assert.DoesNotContain(Log, line => line.Contains("xception"));
    }

    /// <summary>Builds the scene after the services console published the shipped container with that appVersion.</summary>
    private GameScene LoadWithAppVersion(int appVersion)
    {
        // The shipped container is copied from the test's output folder.
        string container = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "RemoteConfig", "DefaultContainer.json"));
        // Every "appVersion" value is replaced by the given number; the result is written where
        // the load reads its remote config.
        File.WriteAllText(Path.Combine(DataFolder, "RemoteConfig.json"), Regex.Replace(container, "\"appVersion\":\\s*\\d+", "\"appVersion\": " + appVersion));
        return GameScene.Load();
    }

    [Fact]
    public void AnAppVersionAboveTheGamesShowsTheUpdatePromptWhichOpensTheStoreAndQuits()
    {
        // Equal to the game's version code: no prompt, and the container's other values apply,
        // such as a free gift reward of 30.
        scene = LoadWithAppVersion(GameScene.VersionCode);
        Headless.Frames(2);
        Assert.Equal(30, GTMParameters.FreeGiftReward);
        Assert.DoesNotContain("[button] UpdateOK", Screen);

        Restart();
        // One above the game's version code, which brings up the update prompt.
        scene = LoadWithAppVersion(GameScene.VersionCode + 1);
        Headless.Frames(2);
        Assert.Contains("[button] UpdateOK", Screen);
        Assert.True(Headless.Click("UpdateOK"));
        Assert.Contains(Headless.OpenedUrls, url => url.StartsWith("market://details?id="));
        Assert.True(Headless.QuitRequested);
    }

    [Fact]
    public void TheConsentSceneComesFirstUntilAcceptedThenTheEulaAndWithdrawingBringsItBack()
    {
        // The first scene is the consent screen, not the game.
        GameScene.LoadFirstScene();
        Headless.Frames(2);
        Assert.Contains("UserId: " + GDPRManager.GDPRUserID, Screen);
        Assert.DoesNotContain("[button] Play", Screen);
        Assert.True(Headless.Click("TermsOfService"));
        Assert.True(Headless.Click("PrivacyPolicy"));
        // Opened URLs are listed in click order.
        Assert.Equal(new[] { GDPRManager.TosUrl, GDPRManager.PrivacyUrl }, Headless.OpenedUrls);
        Assert.True(Headless.Click("Accept"));
        Headless.Frames(2);
        Assert.Contains("[button] Play", Screen);
        Assert.Contains("[button] AcceptEula", Screen);
        Assert.True(Headless.Click("AcceptEula"));
        Assert.DoesNotContain("[button] AcceptEula", Screen);

        // The acceptances were kept, so the second start skips both the consent and the EULA.
        Restart();
        GameScene.LoadFirstScene();
        Headless.Frames(2);
        Assert.Contains("[button] Play", Screen);
        Assert.DoesNotContain("[button] AcceptEula", Screen);
        Assert.True(Headless.Click("Options"));
        Assert.True(Headless.Click("Privacy"));
        Headless.Frames(2);
        Assert.Contains("UserId: USER ID: " + GDPRManager.GDPRUserID, Screen);
        // Withdrawing clears the acceptance, so the third start shows the consent again.
        Assert.True(Headless.Click("WithdrawConsent"));
        Assert.Contains("GoodbyeText", Screen);
        Assert.False(GDPRManager.WasGDPRAccepted);

        Restart();
        GameScene.LoadFirstScene();
        Headless.Frames(2);
        Assert.Contains("[button] Accept", Screen);
    }

    [Fact]
    public void TheOptionsStartOnAreKeptAndApplyAndTheLanguageSwitchShowsItsTexts()
    {
        scene = GameScene.Load();
        Headless.Frames(2);
        Assert.True(Headless.Click("Options"));
        Headless.Frames(2);
        Assert.Contains("SoundOn: Sound: on", Screen);
        Assert.Contains("VibrationOn: Vibration: on", Screen);
        // The slider starts at full volume.
        Assert.Equal(1f, scene.soundSlider.value);

        Assert.True(Headless.Click("Sound"));
        Assert.Equal(0f, scene.soundSlider.value);
        Assert.Contains("SoundOff: Sound: off", Screen);
        // Dragging the slider up turns the sound back on at that volume.
        scene.soundSlider.value = 0.4f;
        // Setting the value raises no pointer event, so the release is sent to the slider by hand.
        ExecuteEvents.Execute(scene.soundSlider.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerUpHandler);
        Headless.Frames(2);
        Assert.Contains("SoundOn: Sound: on", Screen);
        Assert.True(Headless.Click("Vibration"));
        Assert.Contains("VibrationOff: Vibration: off", Screen);
        Assert.Contains("Title_EN: Jump up!", Screen);
        Assert.True(Headless.Click("Language"));
        Assert.Contains("LanguageCode: CN", Screen);
        Assert.Contains("Title_CN: 向上跳!", Screen);
        Assert.DoesNotContain("Title_EN", Screen);
        Assert.True(Headless.Click("CloseOptions"));

        PlayAndFall();
        // Every sound that plays during the run uses the 0.4 volume, and at least one plays.
        Assert.All(SoundManager.Instance.GetComponents<AudioSource>().Where(s => s.isPlaying), s => Assert.Equal(0.4f, s.volume));
        Assert.Contains(SoundManager.Instance.GetComponents<AudioSource>(), s => s.isPlaying);
        // With vibration off, the run logs no vibration.
        Assert.DoesNotContain("Vibrate", Log);

        // Sound, vibration and language come back as set on the next start.
        Restart();
        scene = GameScene.Load();
        Headless.Frames(2);
        Assert.Contains("Title_CN: 向上跳!", Screen);
        Assert.True(Headless.Click("Options"));
        Headless.Frames(2);
        Assert.Equal(0.4f, scene.soundSlider.value);
        Assert.Contains("SoundOn: Sound: on", Screen);
        Assert.Contains("VibrationOff: Vibration: off", Screen);
        Assert.Contains("LanguageCode: CN", Screen);
    }

    [Fact]
    public void OnTvThePadAndTheRemoteMoveTheFocusThroughTheMenuTheShopAndTheMatchButtonsAndThePadJumps()
    {
        // Set before the first scene loads, so the whole run takes the TV path.
        TVAppController.IsTVSetting = true;
        GameScene.LoadFirstScene();
        // Called when the game builds the game scene itself, so scene refers to the new one.
        Headless.SceneBuilder = name => scene = GameScene.Load();
        Headless.Frames(2);
        // The consent's Accept loads the game while the button is still down: one press, so the EULA stays up.
        Pad("joystick 1 button 0");
        Headless.Frames(120);
        Assert.True(GlobalSettings.IsTV);

        // The popup opened last, the EULA, has the focus on its default element.
        Assert.Equal("AcceptEula", Focused);
        Pad("joystick 1 button 0");
        Assert.DoesNotContain("[button] AcceptEula", Screen);
        Assert.Equal("Play", Focused);
        // Each push of the sixth axis moves the focus one step down, from Play to Shop here; -1
        // moves it back up.
        Pad("1_6th axis");
        Pad("1_6th axis");
        Assert.Equal("Shop", Focused);

        // In the shop, left steps to the previous tile; a confirm buys it, the next chooses it and closes the shop.
        Pad("joystick 1 button 0");
        Assert.Equal("Bacteria", Focused);
        // The fifth axis at -1 steps to the previous tile; the 60 frames let the scroll settle on
        // Monkey.
        Pad("1_5th axis", -1f);
        Headless.Frames(60);
        Assert.Equal(AvatarDefinitions.AvatarEnum.Monkey, scene.storeManager.shopScroll.GetClosestItem().GetComponent<StoreItemVisual>().avatarEnum);
        Assert.Equal("Buy", Focused);
        Pad("joystick 1 button 0");
        Assert.True(Info(AvatarDefinitions.AvatarEnum.Monkey).isBought);
        Assert.Equal("Monkey", Focused);
        Pad("joystick 1 button 0");
        Assert.False(scene.shop.activeSelf);
        Assert.Equal(AvatarDefinitions.AvatarEnum.Monkey, PlayerPrefsAdapter.SelectedAvatar);
        Pad("1_6th axis", -1f);
        Pad("1_6th axis", -1f);
        Assert.Equal("Play", Focused);

        // A stroke to the right on the remote's touch surface steps the focus down.
        Headless.SetTouches(new Touch { fingerId = 1, phase = TouchPhase.Moved, position = new Vector2(540, 960) });
        // The horizontal axis rises from about 0.1 to 0.6 over six frames while the vertical stays
        // at 0.1: a stroke mostly to the right.
        for (float x = 0.1f; x < 0.65f; x += 0.1f)
        {
            Headless.SetAxis("Horizontal", x);
            Headless.SetAxis("Vertical", 0.1f);
            Headless.Frame();
        }
        // No touches: the finger is lifted.
        Headless.SetTouches();
        Headless.Frames(5);
        Assert.Equal("ModeSwitch", Focused);
        // The remote's click confirms the focus: two players, and the match buttons below.
        Pad("TouchButton");
        Assert.Contains("[button] InviteFriend", Screen);
        Pad("1_6th axis");
        Assert.Equal("InviteFriend", Focused);
        Pad("1_6th axis", -1f);
        Pad("joystick 1 button 0");
        Assert.Contains("Mode: 1 PLAYER", Screen);

        Pad("1_6th axis", -1f);
        Assert.Equal("Play", Focused);
        Pad("joystick 1 button 0");
        Assert.Equal(GameManager.GameState.IsPlaying, GameManager.CurrentState);
        Headless.Frames(20);
        // The pad's X axis at -1 must move the player more than one unit left within these frames.
        float x0 = scene.playerController.transform.position.x;
        Pad("1_X axis", -1f);
        Headless.Frames(5);
        Assert.True(scene.playerController.transform.position.x < x0 - 1f);

        // The remote's menu button pauses; its click confirms the unpause button the pause shows.
        Pad("Menu");
        Assert.True(GameManager.isPaused);
        Assert.Equal("Unpause", Focused);
        Pad("TouchButton");
        Assert.Contains("[button] Pause", Screen);

        // The run's end offers the other owned character, and the focus is on it.
        for (int i = 0; i < 600 && !scene.specialOffersManager.gameObject.activeInHierarchy; i++) Headless.Frame();
        Headless.Frames(60);
        Assert.Equal("TakeCharacter", Focused);
        Pad("joystick 1 button 0");
        Assert.Equal(AvatarDefinitions.AvatarEnum.Bacteria, PlayerPrefsAdapter.SelectedAvatar);
        Headless.Frames(60);
        Assert.Equal("Play", Focused);

        // A duplicate draw's popup (here the gift code's error, offline) keeps the focus as the shop comes back behind it.
        Headless.RedirectHost = "127.0.0.1:1";
        Info(AvatarDefinitions.AvatarEnum.Panda).isBought = Info(AvatarDefinitions.AvatarEnum.Skull).isBought = true;
        PlayerPrefsAdapter.FirstDrawAfterNewVersion = false;
        PlayerPrefsAdapter.TotalCoins = 250;
        Pad("1_6th axis");
        Pad("1_6th axis");
        Assert.Equal("Shop", Focused);
        Pad("joystick 1 button 0");
        Pad("1_6th axis", -1f);
        Assert.Equal("Handle", Focused);
        // The handle takes the pointer's press and release; its confirm clicks its button too, as a tap does.
        bool clicked = false;
        // The listener records whether the pad's confirm also clicks the handle's button.
        scene.navigationController.CurrentElement.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => clicked = true);
        Pad("joystick 1 button 0");
        Assert.True(clicked);
        // Time for the draw and its failed request to bring up the error popup.
        Headless.Frames(400);
        Assert.Equal("CloseGiftError", Focused);
        Pad("joystick 1 button 0");
        Assert.DoesNotContain("CloseGiftError", Screen);
    }

    [Fact]
    public void TheMenusSmallServicesActAsTheirCodeSays()
    {
        Headless.DebugBuild = true;
        scene = GameScene.Load();
        Headless.Frames(2);
        Assert.True(Headless.Click("CrossPromo"));
        Assert.Contains(Headless.OpenedUrls, url => url.StartsWith("market://details?id="));
        // No promoted game was downloaded, so its button stays invisible.
        Assert.DoesNotContain("CustomCrossPromo", Screen);
        Assert.True(Headless.Click("Facebook"));
        Assert.Contains("====>facebook按钮", Log);
        int coins = PlayerPrefsAdapter.TotalCoins;
        Assert.True(Headless.Click("AddCash"));
        Assert.Equal(coins + 1000, PlayerPrefsAdapter.TotalCoins);

        Headless.Frames(150);
        // After these frames both play-time counters read between 2 and 3, and on this first start
        // the session's equals the total.
        Assert.InRange(PlayerPrefsAdapter.GamePlayTime, 2, 3);
        Assert.Equal(PlayerPrefsAdapter.GamePlayTime, PlayerPrefsAdapter.TotalGamePlayTime);

        // Escape on the menu asks the game to quit.
        Headless.PressKey(KeyCode.Escape);
        Headless.Frame();
        Assert.True(Headless.QuitRequested);
    }
}
