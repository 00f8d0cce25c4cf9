/*
 * Drives the store through a headless copy of the game scene and checks what the player would see:
 * the shop list, buying and unlocking, the prize machine, the coin top-up, gifts, gift codes and
 * saved progress. xUnit builds a new instance for each test, so the constructor loads a fresh
 * scene, and every helper reads it through the `scene` field; tests that call Restart load a new
 * scene into that field. Clicks, drags and typed text go through Headless and Program, and most
 * checks compare the screen's text lines. Tests that mint or claim gift codes run inside
 * WithGiftService, which starts a local web service and points requests at it only for that block.
 */
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using AvatarEnum = AvatarDefinitions.AvatarEnum;

/// <summary>
/// The shop, the prize machine, the free top-up, the gifts and the gift codes, through the scene as the host builds it,
/// driven by clicks, drags and typed codes; plus the rules they rest on.
/// </summary>
public class StoreTests : EngineTest
{
    /// <summary>Frames from pulling the handle to the shop's return: the fade in, the 5 s spin, the fade out.</summary>
    private const int DrawFrames = 400;

    private GameScene scene;

    public StoreTests()
    {
        scene = GameScene.Load();
        // Two frames run before any test body, so each test starts from the same state of the
        // loaded scene.
        Headless.Frames(2);
    }

    private static void Own(params AvatarEnum[] avatars)
    {
        // Marks every given character as bought and then saves once. Called with no arguments, it
        // only saves.
        foreach (AvatarEnum avatar in avatars) Info(avatar).isBought = true;
        Singleton<PrefsDataAdapter>.Instance.SaveInfo();
    }

    /// <summary>
    /// The character the list would snap to: the tile the scroll reports as closest to its snap
    /// point.
    /// </summary>
    private AvatarEnum Centred { get { return scene.storeManager.shopScroll.GetClosestItem().GetComponent<StoreItemVisual>().avatarEnum; } }

    private void OpenShop()
    {
        // The screen text is passed as the assertion message, so a failed click reports what was
        // actually shown.
        Assert.True(Headless.Click("Shop"), Screen);
        Frames(60);
    }

    private void DragTo(string from, float up)
    {
        // Sixty frames give the list time to settle and snap after the drag. A drag of -320 moves
        // the centre one tile down the list, from Bacteria to Monkey; a positive value moves it
        // back.
        Assert.True(Program.Drag(from, up), Screen);
        Frames(60);
    }

    /// <summary>Frames, slowed to real time while a gift-code request is out (its timeout counts game time).</summary>
    private void Frames(int count)
    {
        // The requests are collected once before stepping. Any one still loading adds a 5 ms sleep
        // to each frame, so 60 frames with a request out take at least 300 ms of real time.
        HttpRequest[] requests = scene.giftProtocol.GetComponents<HttpRequest>();
        for (int i = 0; i < count; i++)
        {
            if (requests.Any(r => r.p_loading)) Thread.Sleep(5);
            Headless.Frame();
        }
    }

    private void Pull()
    {
        Assert.True(Headless.Click("Handle"), Screen);
        // Four hundred frames cover the whole draw, so coins and ownership can be checked as soon
        // as this returns.
        Frames(DrawFrames);
    }

    /// <summary>Waits for the intro, starts a run with a tap and lets the player fall until the offers screen shows.</summary>
    private void RunToOffers(int taps = 1)
    {
        Headless.Frames(100);
        // With several taps the player can't die in the middle of the sequence. God mode is
        // switched off again afterwards so the run can end. With taps of 0 this only waits for a
        // run that is already going.
        scene.playerLife.godMode = taps > 1;
        for (int i = 0; i < taps; i++) Tap(i % 2 == 0);
        scene.playerLife.godMode = false;
        // Stops after 900 frames at most. If the continue screen appears, it is declined so the
        // run ends and the offers screen can follow.
        for (int i = 0; i < 900 && !scene.specialOffersManager.gameObject.activeInHierarchy; i++)
        {
            Headless.Frame();
            if (scene.continueScreen.gameObject.activeInHierarchy) Headless.Click("ContinueCancel");
        }
        // Thirty more frames let the offers screen finish appearing before its text is read.
        Headless.Frames(30);
        Assert.True(scene.specialOffersManager.gameObject.activeInHierarchy, Screen);
    }

    private static void WithGiftService(System.Action job)
    {
        // The service is given port 0 and the port it reports afterwards is used. RedirectHost is
        // cleared in finally, so a failed assertion in the job leaves later requests unredirected,
        // and the server is disposed when the block ends.
        using (var server = new Servers.WebServices(0))
        {
            server.Start();
            Headless.RedirectHost = "127.0.0.1:" + server.Port;
            try
            {
                job();
            }
            finally
            {
                Headless.RedirectHost = null;
            }
        }
    }

    /// <summary>A code the gift service mints for that character (as for a friend's duplicate prize).</summary>
    private string CodeFor(AvatarEnum avatar)
    {
        // Listens for the service's answer, sends the request and polls up to 100 times with 10 ms
        // sleeps. The handler is removed before the assertion, so a failed call doesn't leave it
        // attached for later requests.
        GiftProtocol.GiftResponse? answer = null;
        System.Action<GiftProtocol.GiftResponse> take = r => answer = r;
        scene.giftProtocol.OnObtainCodeResponse += take;
        scene.giftProtocol.ObtainCodeRequest(avatar);
        for (int i = 0; i < 100 && answer == null; i++)
        {
            Thread.Sleep(10);
            Headless.Frame();
        }
        scene.giftProtocol.OnObtainCodeResponse -= take;
        Assert.True(answer != null && answer.Value.m_isSuccess);
        return answer.Value.m_giftCode;
    }

    private void Claim(string code)
    {
        // The code is typed first, and one frame passes before Claim is clicked so the field's new
        // text is in place.
        Assert.True(Headless.SetInputText("FriendCode", code), Screen);
        Frames(1);
        Assert.True(Headless.Click("Claim"), Screen);
        HttpRequest[] requests = scene.giftProtocol.GetComponents<HttpRequest>();
        // Each single-frame step sleeps while a request is loading, so this waits up to 300 frames
        // for the answer. The two frames after it let the result or error panel appear.
        for (int i = 0; i < 300 && requests.Any(r => r.p_loading); i++) Frames(1);
        Frames(2);
    }

    [Fact]
    public void TheShopOpensFromTheMenuSnapsTheDraggedTileAndClosesOnAnOwnedCharacter()
    {
        Own(AvatarEnum.Monkey);
        OpenShop();
        Assert.False(scene.mainMenu.activeSelf);
        // A new save owns only the starter, so it is the tile centred when the shop opens.
        Assert.Contains("Centred: Bacteria", Screen);

        // One tile up (Monkey sits above the starter): the list snaps it to the centre and zooms it.
        DragTo("Bacteria", -320);
        Assert.Equal(AvatarEnum.Monkey, Centred);
        RectTransform monkey = scene.storeManager.shopScroll.GetClosestItem();
        // After the snap, the centred tile sits within one unit of the snap point and is shown
        // zoomed to between 1.45 and 1.6.
        Assert.InRange(Mathf.Abs(monkey.position.y - scene.storeManager.shopScroll.snapPoint.position.y), 0f, 1f);
        Assert.InRange(monkey.localScale.x, 1.45f, 1.6f);
        Assert.Contains("Centred: Monkey", Screen);

        // A character not owned can't be chosen.
        DragTo("Monkey", -320);
        // Penguin isn't owned, so clicking it leaves the shop open.
        Assert.Equal(AvatarEnum.Penguin, Centred);
        Assert.True(Headless.Click("Penguin"));
        Assert.True(scene.shop.activeSelf);

        DragTo("Penguin", 320);
        Assert.True(Headless.Click("Monkey"));
        Frames(2);
        Assert.False(scene.shop.activeSelf);
        Assert.True(scene.mainMenu.activeSelf);
        Assert.Equal(AvatarEnum.Monkey, PlayerPrefsAdapter.SelectedAvatar);
        Image menuIcon = scene.mainMenu.transform.Find("SelectedCharacter/Icon").GetComponent<Image>();
        // Assert.Same checks that the menu shows the store item's own icon sprite for Monkey, not
        // just an equal copy of it.
        Assert.Same(scene.storeDB.GetStoreItem(AvatarEnum.Monkey).icon, menuIcon.sprite);
    }

    [Fact]
    public void TheBuyButtonsVideoUnlocksTheCharacterAndTheLastOfABundleOpensTheNext()
    {
        AvatarEnum[] firstBundle = GameScene.Bundles[0];
        // Every character of the first bundle except Panda is owned, so buying Panda is what
        // completes the bundle.
        Own(firstBundle.Where(a => a != AvatarEnum.Panda).ToArray());
        OpenShop();
        Assert.Contains("Locked: bundle locked", Screen);
        // This drag runs down the list far enough to centre Panda.
        DragTo("Bacteria", -9 * 300 - 20);
        Assert.Equal(AvatarEnum.Panda, Centred);
        Assert.Contains("[button] Buy", Screen);

        Assert.True(Headless.Click("Buy"));
        Frames(1);
        // One frame after the click, Panda is already marked as bought.
        Assert.True(Info(AvatarEnum.Panda).isBought);
        var tile = scene.storeManager.storeItemVisualList.First(v => v.avatarEnum == AvatarEnum.Panda);
        // While the unlock burst plays, the tile's visual component is disabled; sixty frames
        // later it is enabled again.
        Assert.False(tile.enabled); // the unlock burst is playing
        Assert.DoesNotContain("[button] Buy", Screen);
        Assert.True(scene.storeDB.GetBundleObjectAt(0).IsUnLocked);
        Assert.Contains("Unlocked: bundle opened", Screen);
        var clown = scene.storeManager.storeItemVisualList.First(v => v.avatarEnum == AvatarEnum.Clown).GetComponent<StoreItemInteraction>();
        // Completing the first bundle removes the lock from the second bundle's characters, Clown
        // among them.
        Assert.False(clown.lockCharacter.gameObject.activeSelf);
        Frames(60);
        Assert.True(tile.enabled);

        // The next bundle's characters have their buy button at once.
        Assert.Single(Headless.ScreenLines(), "Bundle: 02");
        DragTo("Panda", 9 * 300 + 320);
        Assert.Equal(AvatarEnum.Clown, Centred);
        Assert.True(Headless.Click("Buy"), Screen);
        Assert.True(Info(AvatarEnum.Clown).isBought);

        // The shop closed during the burst: the tile takes its look back.
        Assert.True(Headless.Click("Back"));
        Frames(2);
        OpenShop();
        // Clown's burst was cut short by Back, yet the reopened shop shows its tile enabled.
        Assert.True(scene.storeManager.storeItemVisualList.First(v => v.avatarEnum == AvatarEnum.Clown).enabled);
    }

    [Fact]
    public void ANewSaveWhileTheShopIsOpenLaysItOutOnceAndTheClosedShopNoLongerHearsOfIt()
    {
        OpenShop();
        Assert.True(Headless.Click("Back"));
        Frames(2);
        OpenShop();
        // The shop has been opened twice before the new-save event fires. A single "Bundle: 02"
        // line shows that it was laid out once, not once for each opening.
        SaveLoadManager.OnNewSaveLoaded();
        Frames(2);
        Assert.Single(Headless.ScreenLines(), "Bundle: 02");
        Assert.True(Headless.Click("Back"));
        // After Back, none of the event's handlers belongs to the store manager, so a closed shop
        // doesn't react to new saves.
        Assert.DoesNotContain(SaveLoadManager.OnNewSaveLoaded.GetInvocationList(), handler => handler.Target == scene.storeManager);
    }

    [Fact]
    public void ThePrizeMachineTakesItsPriceADuplicateShowsAGiftCodeANewCharacterIsSelected()
    {
        WithGiftService(() =>
        {
            Own(AvatarEnum.Panda, AvatarEnum.Skull);
            PlayerPrefsAdapter.FirstDrawAfterNewVersion = false;
            // Each draw costs 100 here: 250 leaves 150 after the first draw and 50 after the
            // second.
            PlayerPrefsAdapter.TotalCoins = 250;
            OpenShop();

            // With two won characters the remote config's draw cost is 2: the first draw is a duplicate.
            Pull();
            Assert.Equal(150, PlayerPrefsAdapter.TotalCoins);
            // The duplicate's name is taken from the log, so the code can be checked against it.
            string had = Log.Last(l => l.StartsWith("You already had :")).Substring("You already had :".Length);
            string line = Headless.ScreenLines().FirstOrDefault(l => l.StartsWith("BuddyCode: "));
            Assert.True(line != null, Screen);
            string code = line.Substring("BuddyCode: ".Length);
            Assert.Matches("^[a-z]{8}$", code);
            // The eight-letter code decodes back to the duplicate character it was minted for.
            Assert.Equal(had, scene.giftProtocol.GetAvatarFromCode(code).ToString());
            Assert.True(Headless.Click("Share"));
            Frames(2);
            // The shared message carries the code in upper case.
            Assert.Contains(Log, l => l.Contains(had + " from Jump Buddies") && l.Contains("Buddy code : " + code.ToUpper()));
            Assert.True(Headless.Click("CloseGiftCode"));
            Assert.DoesNotContain("BuddyCode", Screen);

            // The second draw brings a new character, selected and centred.
            Pull();
            Assert.Equal(50, PlayerPrefsAdapter.TotalCoins);
            string won = Log.Last(l => l.StartsWith("You Won Monster ! : ")).Substring("You Won Monster ! : ".Length);
            AvatarEnum avatar = (AvatarEnum)System.Enum.Parse(typeof(AvatarEnum), won);
            Assert.True(Info(avatar).isBought);
            Assert.Equal(avatar, PlayerPrefsAdapter.SelectedAvatar);
            Assert.Equal(avatar, Centred);
            Assert.DoesNotContain("BuddyCode", Screen);

            // Short of a draw, the top-up offer shows instead (not ready below the remote config's 60 coins).
            Assert.True(Headless.Click("Handle"));
            Frames(5);
            Assert.Contains("NotEnoughCoins", Screen);
            Assert.DoesNotContain("FreePrizeVideo", Screen);
            Assert.Equal(50, PlayerPrefsAdapter.TotalCoins);
            Assert.False(scene.prizeMachine.gameObject.activeSelf);
        });
    }

    [Fact]
    public void TheFreeTopUpPaysUpToADrawForAVideoAndStartsIt()
    {
        Own(AvatarEnum.Monkey);
        // With two characters owned, 80 coins lies between the top-up's minimum and one draw, so
        // the offer shows.
        PlayerPrefsAdapter.TotalCoins = 80;
        OpenShop();
        Assert.Contains("PromotionCoins: 80", Screen);
        Assert.True(Headless.Click("Handle"));
        Frames(5);
        Assert.Contains("LimitedOffer", Screen);

        Assert.True(Headless.Click("FreePrizeVideo"));
        // The video raises the coins to 100, exactly one draw; the draw that starts then spends
        // them all.
        Assert.Equal(100, PlayerPrefsAdapter.TotalCoins);
        Frames(DrawFrames);
        Assert.Equal(0, PlayerPrefsAdapter.TotalCoins);
        // Three characters are owned after the draw: the starter, Monkey and the prize.
        Assert.Equal(3, Singleton<PrefsDataAdapter>.Instance.prefsData.storeInfo.GetBoughtCharacterCount());

        // Its timer has started again: the next time the coins are short, the offer isn't there.
        PlayerPrefsAdapter.TotalCoins = 80;
        Frames(2);
        // The top-up's timer restarted when it paid out, so at 80 coins it doesn't appear again
        // and no coins are added.
        Assert.DoesNotContain("PromotionCoins", Screen);
        Assert.True(Headless.Click("Handle"));
        Frames(5);
        Assert.Contains("NotEnoughCoins", Screen);
        Assert.Equal(80, PlayerPrefsAdapter.TotalCoins);
    }

    [Fact]
    public void TheGiftsPayOnceAndRestartTheirTimers()
    {
        // The menu's free gift.
        Assert.Contains("[button] CollectMenuGift", Screen);
        Assert.True(Headless.Click("CollectMenuGift"));
        Headless.Frames(2);
        // A new save starts with no coins, so the menu gift alone makes 50.
        Assert.Equal(50, PlayerPrefsAdapter.TotalCoins);
        Assert.DoesNotContain("CollectMenuGift", Screen);
        Assert.Contains("MenuGiftTime: 10:00", Screen);

        // After a run: the free gift, then the video gift.
        RunToOffers();
        Assert.True(Headless.Click("CollectGift"), Screen);
        Assert.Equal(50 + GTMParameters.FreeGiftReward, PlayerPrefsAdapter.TotalCoins);
        // Two hundred frames let the game return to play before the next run reaches its offers.
        Headless.Frames(200);
        RunToOffers();
        // The video gift's amount is read from the screen, since the test doesn't fix it.
        string amount = Headless.ScreenLines().First(l => l.StartsWith("VideoGiftAmount: ")).Substring("VideoGiftAmount: ".Length);
        Assert.True(Headless.Click("WatchVideo"), Screen);
        Assert.Equal(50 + GTMParameters.FreeGiftReward + int.Parse(amount), PlayerPrefsAdapter.TotalCoins);
        Headless.Frames(200);

        // Both wait now: the free gift shows its countdown, and nothing pays.
        int coins = PlayerPrefsAdapter.TotalCoins;
        RunToOffers();
        Assert.DoesNotContain("CollectGift", Screen);
        Assert.DoesNotContain("WatchVideo", Screen);
        // Both gifts are waiting on their timers: the free gift shows a countdown, and Continue
        // pays nothing.
        Assert.Contains("FreeGiftTime: 0", Screen);
        Assert.True(Headless.Click("Continue"));
        Assert.Equal(coins, PlayerPrefsAdapter.TotalCoins);
    }

    [Fact]
    public void TheRatePromptShowsAfterANewRecordOnceEnoughPlayTimeHasPassed()
    {
        PlayerPrefsAdapter.TotalGamePlayTime = 1000;
        // Twelve taps in god mode make a run with some distance, a new record for this save. With
        // play time past the threshold, the rate prompt takes the gift's place.
        RunToOffers(12);
        Assert.True(SessionInfo.Instance.SessionDistance > 0);
        Assert.Contains("[button] Rate", Screen);
        Assert.DoesNotContain("CollectGift", Screen);
        Assert.Equal(1, PlayerPrefsAdapter.RateMeShowTimes);
        Assert.True(Headless.Click("Continue"));
        Headless.Frames(200);

        // Play time enough again, but no new record: the gift instead.
        PlayerPrefsAdapter.TotalGamePlayTime += 1000;
        RunToOffers();
        Assert.DoesNotContain("[button] Rate", Screen);
        Assert.Contains("[button] CollectGift", Screen);
    }

    [Fact]
    public void TheChangeOfCharacterSelectsAnotherOwnedOneThatCollectsDoubleCoinsForItsGames()
    {
        Own(AvatarEnum.Penguin);
        RunToOffers();
        Assert.Contains("OfferedCharacter: Penguin", Screen);
        Assert.True(Headless.Click("TakeCharacter"), Screen);
        Headless.Frames(200);
        Assert.Equal(AvatarEnum.Penguin, PlayerPrefsAdapter.SelectedAvatar);
        Assert.Contains("X2Coins: x2", Screen);

        // Each coin picked up counts twice.
        Headless.Frames(100);
        scene.playerLife.godMode = true;
        var gains = new System.Collections.Generic.List<int>();
        // Twelve taps, each followed by 14 frames, record the coin change of every single frame.
        // Each change must be even, and at least one must be 2, which shows that single coins
        // count twice.
        for (int i = 0; i < 12; i++)
        {
            Tap(i % 2 == 0, 0);
            for (int frame = 0; frame < 14; frame++)
            {
                int coins = SessionInfo.Instance.SessionCoins;
                Headless.Frame();
                gains.Add(SessionInfo.Instance.SessionCoins - coins);
            }
        }
        Assert.Contains(2, gains);
        Assert.All(gains, gain => Assert.Equal(0, gain % 2));
        // With zero taps, this waits for the current run to end; RunToOffers turns god mode off,
        // so the player can die.
        RunToOffers(0);
        Assert.DoesNotContain("TakeCharacter", Screen);
        Assert.True(Headless.Click("Continue"));
        Headless.Frames(200);
        // After this game ends, the count of games with doubled coins reads 2.
        Assert.Equal(2, PlayerPrefsAdapter.GamesWithMultipleCoins);
    }

    [Fact]
    public void TypingTheNameTheGiftingTipAsksForGivesThatCharacter()
    {
        Own(AvatarEnum.Penguin);
        OpenShop();
        Assert.Contains("GiftingTip", Screen);
        // Typing the name the tip asks for is enough: the character is given without clicking
        // Claim, and the tip goes away.
        Assert.True(Headless.SetInputText("FriendCode", "monkey"));
        Frames(2);
        Assert.True(Info(AvatarEnum.Monkey).isBought);
        Assert.DoesNotContain("GiftingTip", Screen);
    }

    [Fact]
    public void AFriendsCodeUnlocksItsCharacterAndTheOtherCodesShowTheirErrors()
    {
        string fish = null;
        WithGiftService(() =>
        {
            OpenShop();
            string panda = CodeFor(AvatarEnum.Panda), skull = CodeFor(AvatarEnum.Skull);
            // The fish code is kept outside the block so it can be claimed later, once the service
            // has stopped.
            fish = CodeFor(AvatarEnum.Fish);
            Claim(panda);
            Assert.True(Info(AvatarEnum.Panda).isBought);
            // A claimed character plays the same unlock burst as one that is bought.
            Assert.False(scene.storeManager.storeItemVisualList.First(v => v.avatarEnum == AvatarEnum.Panda).enabled); // its burst
            Assert.DoesNotContain("GiftErrors", Screen);

            // Owned already: the error shows at once.
            Claim(panda);
            // Panda is owned already, so the error appears without waiting for a reply.
            Assert.Contains("AlreadyHaveCharacter", Screen);
            Assert.True(Headless.Click("CloseGiftError"));

            Claim("bbbbbbbb");
            Assert.Contains("InvalidCode", Screen);
            Assert.True(Headless.Click("CloseGiftError"));

            // Someone else was quicker.
            GiftProtocol.GiftResponse? used = null;
            scene.giftProtocol.OnUseCodeResponse += r => used = r;
            scene.giftProtocol.UseCodeRequest(skull);
            for (int i = 0; i < 100 && used == null; i++)
            {
                Thread.Sleep(10);
                Headless.Frame();
            }
            Claim(skull);
            Assert.Contains("CodeAlreadyUsed", Screen);
            // A spent code leaves the character unowned.
            Assert.False(Info(AvatarEnum.Skull).isBought);
            Assert.True(Headless.Click("CloseGiftError"));
        });

        // No service: the connection error.
        Headless.RedirectHost = "127.0.0.1:1";
        try
        {
            Claim(fish);
            Assert.Contains("ConnectionError", Screen);
        }
        finally
        {
            Headless.RedirectHost = null;
        }
    }

    [Fact]
    public void ProgressSurvivesARestartAndATamperedValueReadsAsItsDefault()
    {
        OpenShop();
        DragTo("Bacteria", -320);
        Assert.True(Headless.Click("Buy"));
        Frames(60);
        Assert.True(Headless.Click("Monkey"));
        // Coins and choices are saved in the scene before the restart, so they can be read back
        // after it.
        PlayerPrefsAdapter.TotalCoins = 120;

        // The coins edited by hand read 0; the characters bought and chosen are kept.
        Restart();
        // Only the first character of the stored coins string is replaced. Afterwards the value
        // reads as 0 and a CHEATER line is logged.
        PlayerPrefs.SetString("AllCoins", "x" + PlayerPrefs.GetString("AllCoins").Substring(1));
        scene = GameScene.Load();
        Headless.Frames(2);
        Assert.Equal(0, PlayerPrefsAdapter.TotalCoins);
        Assert.Contains(Log, l => l.Contains("CHEATER"));
        Assert.True(Info(AvatarEnum.Monkey).isBought);
        var saved = Singleton<PrefsDataAdapter>.Instance.prefsData.storeInfo.GetAvatarStoreInfoList().Select(a => a.avatarEnum).ToList();
        // The saved list holds every character of every bundle, each once, whatever was bought.
        Assert.Equal(GameScene.Bundles.SelectMany(b => b).OrderBy(a => a), saved.OrderBy(a => a));
        Assert.Equal(AvatarEnum.Monkey, PlayerPrefsAdapter.SelectedAvatar);
        OpenShop();
        Assert.Equal(AvatarEnum.Monkey, Centred);

        // The characters' save edited by hand: the progress starts afresh.
        Restart();
        // Editing the characters' save the same way throws the progress away, and only the starter
        // stays owned.
        PlayerPrefs.SetString("SaveData", "x" + PlayerPrefs.GetString("SaveData").Substring(1));
        scene = GameScene.Load();
        Headless.Frames(2);
        Assert.False(Info(AvatarEnum.Monkey).isBought);
        Assert.True(Info(AvatarEnum.Bacteria).isBought);
    }

    [Fact]
    public void ASaveOfTheFirstVersionStartsTheGameWithItsCharactersAndIsSavedInTheCurrentOne()
    {
        // No save follows this change. The version-0 data takes the same storeInfo object, so
        // Monkey's purchase reaches the old-format save through it.
        Info(AvatarEnum.Monkey).isBought = true;
        var v0 = new PrefsDataV0.PrefsData
        {
            storeInfo = Singleton<PrefsDataAdapter>.Instance.prefsData.storeInfo,
            usedSections = PlayerPrefsAdapter.UsedSections,
            exploredSections = new System.Collections.Generic.List<SectionPrefsInfo>()
        };
        // The save is written with Version 0 before the restart, so the next load reads it in the
        // old format.
        Prefs.Save("SaveData", new SaveData { Version = 0, Data = Serializer.SerializeToString(v0) });
        Restart();

        scene = GameScene.Load();
        Headless.Frames(2);
        Assert.True(Info(AvatarEnum.Monkey).isBought);
        Assert.Equal(100, Singleton<PrefsDataAdapter>.Instance.prefsData.TotalCoins);
        // Once loaded, the data is written back as version 1, with Monkey still owned and 100
        // coins.
        Assert.Equal(1, Prefs.Load<SaveData>("SaveData").Version);
    }

    [Fact]
    public void TheNextBundleIsDrawnWithTheRemoteConfigsChanceAndOnceAllAreOpenTheDrawsStayInThem()
    {
        Own(GameScene.Bundles[0]);
        PlayerPrefsAdapter.FirstDrawAfterNewVersion = false;
        // A fixed seed makes the 2000 draws repeat on every run.
        Random.InitState(7);
        scene.randomPrizeSupplier.Refresh();
        int draws = 2000, next = 0;
        for (int i = 0; i < draws; i++)
        {
            var prize = (AvatarPrize)scene.randomPrizeSupplier.GetRandomPrize();
            if (GameScene.Bundles[1].Contains(prize.avatarEnum)) next++;
            else Assert.Contains(prize.avatarEnum, GameScene.Bundles[0]);
        }
        // The share of draws from the second bundle must lie within 0.04 of the remote config's
        // chance. For a chance of 25 percent, that means between 0.21 and 0.29.
        float chance = GTMParameters.GetBundlePercentValue()[1] / 100f;
        Assert.InRange(next / (float)draws, chance - 0.04f, chance + 0.04f);

        // Every bundle open: there is no next one to draw from.
        Own(GameScene.Bundles.SelectMany(b => b).ToArray());
        // With every bundle open, both draws keep returning a prize, both real and fake.
        for (int i = 0; i < 50; i++)
        {
            Assert.NotNull(scene.randomPrizeSupplier.GetRandomPrize());
            Assert.NotNull(scene.randomPrizeSupplier.GetFakeRandomPrize());
        }
    }

    [Fact]
    public void TheDrawCostGivesADuplicateFirstAndTheDuplicateDrawEndsWhenBothOwnedWereTheLastPrizes()
    {
        Own(AvatarEnum.Panda, AvatarEnum.Skull);
        PlayerPrefsAdapter.FirstDrawAfterNewVersion = false;
        RandomPrizeSupplier supplier = scene.randomPrizeSupplier;
        supplier.Refresh();
        AvatarPrize[] prizes = supplier.GetComponentsInChildren<AvatarPrize>();
        // Private fields are set by reflection so that both owned characters count as the last
        // real and fake prizes.
        Headless.SetField(supplier, "lastPrize", prizes.First(p => p.avatarEnum == AvatarEnum.Panda));
        Headless.SetField(supplier, "lastFakePrize", prizes.First(p => p.avatarEnum == AvatarEnum.Skull));

        // The draw runs on a task with a five-second limit, so a draw that never ends fails the
        // test instead of hanging it.
        Task<Prize> first = Task.Run(() => supplier.GetRandomPrize());
        Assert.True(first.Wait(5000), "the duplicate draw never ends");
        Assert.Contains(((AvatarPrize)first.Result).avatarEnum, new[] { AvatarEnum.Panda, AvatarEnum.Skull });
        var second = (AvatarPrize)supplier.GetRandomPrize();
        Assert.False(Info(second.avatarEnum).isBought);
        // The first draw is a duplicate of Panda or Skull, the second is an unowned character, and
        // afterwards the draw counter reads 0.
        Assert.Equal(0, PlayerPrefsAdapter.HowManyDraw);
    }

    [Fact]
    public void WhenAFirstCharacterCostsTwoDrawsTheDrawBeforeAnyWinGivesANewOne()
    {
        // A published remote config; the starter alone is owned, and it is never drawn.
        Restart();
        string container = File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "RemoteConfig", "DefaultContainer.json"));
        // The container is copied into the data folder with one entry's leading value changed,
        // which the test name reads as a first character costing two draws. GameScene.Load comes
        // after this write.
        File.WriteAllText(Path.Combine(DataFolder, "RemoteConfig.json"), container.Replace("\"1;1;2;", "\"2;1;2;"));
        scene = GameScene.Load();
        Headless.Frames(2);
        PlayerPrefsAdapter.FirstDrawAfterNewVersion = false;
        scene.randomPrizeSupplier.Refresh();
        var prize = (AvatarPrize)scene.randomPrizeSupplier.GetRandomPrize();
        Assert.False(Info(prize.avatarEnum).isBought);
    }

    [Fact]
    public void ACharacterIsChosenOnlyWhenOwnedAndInAnOpenBundle()
    {
        Own(AvatarEnum.Clown);
        OpenShop();
        DragTo("Bacteria", 320);
        Assert.Equal(AvatarEnum.Clown, Centred);
        // Clown is owned, but its bundle is still locked, so the click leaves the shop open.
        Assert.True(Headless.Click("Clown"));
        Assert.True(scene.shop.activeSelf);
        Assert.False(scene.storeDB.GetBundleObjectAt(0).IsUnLocked);

        Own(GameScene.Bundles[0]);
        // The bundle reads as unlocked at once, with no frames stepped after the save.
        Assert.True(scene.storeDB.GetBundleObjectAt(0).IsUnLocked);
        Assert.True(Headless.Click("Clown"));
        Assert.False(scene.shop.activeSelf);
        Assert.Equal(AvatarEnum.Clown, PlayerPrefsAdapter.SelectedAvatar);
    }

    [Fact]
    public void TheTopUpIsReadyOnlyBetweenTheRemoteConfigsMinimumAndADrawWithTwoCharactersAndItsTimerDone()
    {
        OpenShop();
        FreePrizeMachineForAd topUp = scene.freePrizeMachineForAd;
        int minimum = GTMParameters.StoreAvatarPromotionMinValue;
        PlayerPrefsAdapter.TotalCoins = minimum;
        // With the starter alone, the top-up isn't ready even at the minimum.
        Assert.False(topUp.IsReady()); // one character
        Own(AvatarEnum.Monkey);
        Assert.True(topUp.IsReady());
        PlayerPrefsAdapter.TotalCoins = minimum - 1;
        Assert.False(topUp.IsReady());
        // A draw costs 100, so with the timer done the top-up is ready from the minimum up to 99:
        // 100 is too many and one below the minimum too few.
        PlayerPrefsAdapter.TotalCoins = 100;
        Assert.False(topUp.IsReady());
        PlayerPrefsAdapter.TotalCoins = 99;
        Assert.True(topUp.IsReady());
        // Choosing a new time restarts the top-up's timer, and it isn't ready again until that
        // time runs out.
        topUp.GetComponent<TimeFromReboot>().ChooseNewTime(true);
        Assert.False(topUp.IsReady());
    }
}
