// The scene's menus and popups of the single-player loop: the main menu, the HUD and its pause, the continue offer,
// the offers screen with the run's summary, and the fader. Clickable objects and texts are named for `click` and `screen`.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public partial class GameScene
{
    public GameObject canvas, mainMenu;
    private GameObject play, pause, unpause, hud;
    private GameObject continueCoins, continueVideo, continueCancel;
    private GameObject collectGift, watchVideo, offersContinue, rate, takeCharacter;
    private FreeGift freeGift;
    private FreeGiftWithAd videoGift;
    private RateMe rateMe;

    partial void CreateMenus()
    {
        canvas = Root("Canvas");
        Add<Canvas>(canvas);
        Add<CommonCoroutineMethods.TextCounting>(canvas);
        // Total coins: in sight on every screen, so the menu shows the total and the HUD the coins as they are picked up.
        Text coins = Label(canvas, "Coins");

        // The menu's record comes from the ranking panel, which reads the game-services account.
        if (Find<RankingCloudAdapter>() == null) CreateRanking(Child(canvas, "RankingCloudAdapter"));

        CreateMainMenu();
        CreateHud();
        CreateContinueScreen();
        CreateOffersScreen();

        GameObject fade = Child(canvas, "Fader");
        Add<Image>(fade).color = new Color(0f, 0f, 0f, 0f);
        Fader fader = Add<Fader>(fade, ("alphaCurve", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f))),
            ("animationTime", 1f));
        Set(specialOffersManager, ("fader", fader));

        GameObject ranking = mainMenu.transform.Find("Ranking").gameObject;
        guiManager = Add<GUIManager>(canvas, ("textCountingCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f)), ("coinsText", coins),
            ("distanceText", hud.transform.Find("Distance").GetComponent<Text>()),
            ("notLoggedTemplate", ranking.transform.Find("NotLogged").gameObject), ("loggedTemplate", ranking.transform.Find("Logged").gameObject),
            ("sessionDistance", specialOffersManager.transform.Find("RunDistance").GetComponent<Text>()),
            ("sessionCoins", specialOffersManager.transform.Find("RunCoins").GetComponent<Text>()),
            ("worldExploration", mainMenu.transform.Find("WorldExplored").GetComponent<Text>()), ("GUIButtonOptionList", new List<GameObject>()));
        Set(specialOffersManager, ("guiManager", guiManager));
        // Every way out of the offers screen brings the menu's record, total distance and world explored up to date
        // (GUIManager.RefreshMainMenu has no caller in code).
        foreach (GameObject exit in new[] { offersContinue, collectGift, watchVideo, rate, takeCharacter }) OnClick(exit, guiManager.RefreshMainMenu);

        // PauseActivetor hears the session start through a subscription made in its Start, which a behaviour gets on the
        // first frame it is active. So the HUD is active while the scene loads and hidden after that frame.
        Add<TurnOnOffObjectWithDelay>(canvas, ("objects", new[] { hud }), ("turnOn", false), ("delay", 0f));
    }

    partial void WireMenus()
    {
        // The first jump goes toward the pointer's half of the screen (InputManager.Restart).
        OnClick(play, () => gameManager.StartGame(true));
        OnClick(pause, () => hud.SetActive(false), () => unpause.SetActive(true), () => gameManager.SetTimeScale(0f), () => gameManager.SetPause(true));

        Set(continueScreen, ("continueManager", continueManager), ("adFacade", adFacade));
        OnClick(continueCoins, continueManager.OnBuyForCoinsButtonClicked);
        OnClick(continueVideo, continueManager.OnBuyForVideoButtonClicked);
        OnClick(continueCancel, continueManager.OnCancelButtonCliced);

        Set(videoGift, ("adsGameAdapter", adsGameAdapter), ("adFacade", adFacade));
        Set(rateMe, ("adFacade", adFacade));
    }

    /// <summary>The main menu: a full-screen start button, the record, the selected character and the world explored.</summary>
    private void CreateMainMenu()
    {
        mainMenu = Child(canvas, "MainMenu");
        menus.Add(Add<MenuScreen>(mainMenu, ("screenType", MenuScreen.ScreenType.Menu)));

        play = Child(mainMenu, "Play");
        Add<Image>(play);
        Add<GUIButtonOnPointerDown>(play);

        GameObject selected = Child(mainMenu, "SelectedCharacter");
        Add<AvatarDynamicAdjuster>(selected, ("isSelectedAvatar", true), ("avatarBG", Add<Image>(selected)),
            ("avatarShadow", Add<Image>(Child(selected, "Shadow"))), ("avatarIcon", Add<Image>(Child(selected, "Icon"))));
        // The badge of the double-coins offer, on the selected character while its games last.
        Add<x2CoinsVisual>(selected, ("holders", new[] { Label(selected, "X2Coins", "x2").gameObject }));

        // The record and the total distance; the signed-in panel adds the ranks. The ranking shows the one that fits.
        GameObject ranking = Child(mainMenu, "Ranking");
        GameObject notLogged = Child(ranking, "NotLogged");
        GameObject logged = Child(ranking, "Logged", false);
        Add<CommonCoroutineMethods.TextCounting>(notLogged);
        Add<NotLoggedTemplate>(notLogged, ("textCountingCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f)),
            ("recordDistance", Label(notLogged, "Record")), ("totalDistance", Label(notLogged, "TotalDistance")));
        Add<CommonCoroutineMethods.TextCounting>(logged);
        Add<LoggedTemplate>(logged, ("textCountingCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f)),
            ("recordDistance", Label(logged, "Record")), ("totalDistance", Label(logged, "TotalDistance")),
            ("recordRank", Label(logged, "RecordRank")), ("totalDistanceRank", Label(logged, "TotalDistanceRank")));
        Add<RankingChoosedInMenu>(ranking, ("notLogged", notLogged), ("logged", logged));

        // GUIManager counts it up from the number it shows.
        Label(mainMenu, "WorldExplored", "0");
    }

    /// <summary>The HUD: the run's distance and the pause button; the unpause button takes the HUD's place while paused.</summary>
    private void CreateHud()
    {
        hud = Child(canvas, "HUD");
        menus.Add(Add<MenuScreen>(hud, ("screenType", MenuScreen.ScreenType.HUD)));
        Label(hud, "Distance");
        pause = ButtonObject(hud, "Pause");
        Add<PauseActivetor>(pause);

        unpause = ButtonObject(canvas, "Unpause", false);
        UnpauseButton unpauseButton = Add<UnpauseButton>(unpause, ("HUD", hud));
        OnClick(unpause, unpauseButton.OnButtonClick);
    }

    /// <summary>The continue offer: its countdown slider, the coins price, the video and the cancel buttons.</summary>
    private void CreateContinueScreen()
    {
        GameObject screen = Child(canvas, "ContinueScreen", false);
        GameObject background = Child(screen, "ContinuePanel");
        GameObject countdown = Child(screen, "Countdown");
        Slider slider = Add<Slider>(countdown);
        slider.value = 1f;
        continueCoins = ButtonObject(screen, "ContinueCoins");
        Text cost = Label(continueCoins, "ContinueCost");
        continueVideo = ButtonObject(screen, "ContinueVideo");
        continueCancel = ButtonObject(screen, "ContinueCancel");

        continueScreen = Add<ContinueScreen>(screen, ("slider", slider), ("buyForCoinsButton", continueCoins), ("buyForVideoButton", continueVideo),
            ("continueCostText", cost));
        Add<ContinueScreenAnimation>(screen, ("BG", PopIn(background)), ("Cancel", PopIn(continueCancel)), ("BuyForCoins", PopIn(continueCoins)),
            ("Ad", PopIn(continueVideo)));
    }

    /// <summary>
    /// The offers screen after a run: the run's summary (counted up by GUIManager when the screen opens), one offer, and
    /// the button that goes on to the menu.
    /// </summary>
    private void CreateOffersScreen()
    {
        GameObject screen = Child(canvas, "Offers", false);
        Label(screen, "RunDistance");
        Label(screen, "RunCoins");

        // The free coin gift: a countdown until it can be collected again.
        GameObject gift = Child(screen, "FreeGift", false);
        Add<TimeFromReboot>(gift, ("key", "FreeGift"));
        GameObject template = Child(gift, "FreeGiftTemplate", false);
        GameObject timer = Child(template, "FreeGiftTimer", false);
        GameObject reward = Child(template, "FreeGiftReward", false);
        FreeGiftTemplate giftTemplate = Add<FreeGiftTemplate>(template, ("TimerTemplate", timer), ("RewardTemplate", reward),
            ("textField", Label(timer, "FreeGiftTime")));
        Text amount = Label(reward, "FreeGiftAmount");
        collectGift = ButtonObject(reward, "CollectGift");
        freeGift = Add<FreeGift>(gift, ("template", giftTemplate), ("ammountText", amount));
        OnClick(collectGift, freeGift.OnButtonClick);

        // The video gift: its name is the address of the ad layer's reward callback.
        GameObject video = Child(screen, "VideoGift", false);
        Add<TimeFromReboot>(video, ("key", "VideoGift"));
        GameObject videoTemplate = Child(video, "VideoGiftTemplate", false);
        Add<VideoGiftVisual>(videoTemplate, ("ammountText", Label(videoTemplate, "VideoGiftAmount")));
        watchVideo = ButtonObject(videoTemplate, "WatchVideo");
        videoGift = Add<FreeGiftWithAd>(video, ("template", videoTemplate));
        OnClick(watchVideo, videoGift.AdButtonClicked);

        GameObject rateObject = Child(screen, "RateMe", false);
        rateMe = Add<RateMe>(rateObject);
        rate = ButtonObject(rateObject, "Rate");
        OnClick(rate, rateMe.OnRateClicked);

        // The change of character: another owned character, with double coins for some games.
        GameObject change = Child(screen, "ChangeCharacterOffer", false);
        var changeOffer = Add<ChangeCharacterOffer>(change, ("characterText", Label(change, "OfferedCharacter")));
        takeCharacter = ButtonObject(change, "TakeCharacter");
        OnClick(takeCharacter, changeOffer.OnButtonClick);

        offersContinue = ButtonObject(screen, "Continue");
        specialOffersManager = Add<SpecialOffersManager>(screen, ("freeGift", freeGift), ("giftForWaching", videoGift),
            ("changeCharacterOffer", changeOffer), ("vipOffer", Add<AbsentOffer>(Child(screen, "VipOffer", false))), ("rateMe", rateMe));
        Add<OffersScreenAnimation>(screen, ("continueButton", PopIn(offersContinue)));
        OnClick(offersContinue, specialOffersManager.Continue);

        Set(freeGift, ("specialOffersManager", specialOffersManager));
        Set(videoGift, ("specialOffersManager", specialOffersManager));
        Set(rateMe, ("specialOffersManager", specialOffersManager));
        Set(changeOffer, ("specialOffersManager", specialOffersManager));
    }

    /// <summary>The game-services root: the two leaderboards and every achievement the game unlocks.</summary>
    private static void CreateRanking(GameObject go)
    {
        var leaderboards = new[]
        {
            new LeaderboardCfg { leaderboardEnum = RCLeaderboard.BEST, leaderboardName = "Best", leaderboardId = "leaderboard_best" },
            new LeaderboardCfg { leaderboardEnum = RCLeaderboard.TOTAL, leaderboardName = "Total", leaderboardId = "leaderboard_total" }
        };
        var achievements = new List<AchievementsCfg>();
        foreach (RCAchievement achievement in System.Enum.GetValues(typeof(RCAchievement)))
            achievements.Add(new AchievementsCfg { achievementEnum = achievement, achievementId = achievement.ToString() });
        Add<RankingCloudAdapter>(go, ("m_ANDROIDLeaderboardCfg", leaderboards), ("m_ANDROIDAchievementsCfg", achievements.ToArray()),
            ("m_hiddenAchievements", new AchivementReveal[0]));
    }

    private static Text Label(GameObject parent, string name, string text = "")
    {
        Text label = Add<Text>(Child(parent, name));
        label.text = text;
        return label;
    }

    private static GameObject ButtonObject(GameObject parent, string name, bool active = true)
    {
        GameObject go = Child(parent, name, active);
        Add<Image>(go);
        Add<Button>(go);
        return go;
    }

    /// <summary>The button's onClick listeners, as the inspector lists them.</summary>
    private static void OnClick(GameObject go, params UnityAction[] calls)
    {
        foreach (UnityAction call in calls) go.GetComponent<Button>().onClick.AddListener(call);
    }

    /// <summary>A pop-in scale tween, started by the screen's animation script.</summary>
    private static CanvasAnimationBase PopIn(GameObject go)
    {
        AnimationCurve pop = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.7f, 1.1f), new Keyframe(1f, 1f));
        return Add<CanvasScaleAnimation>(go, ("scaleXCurve", pop), ("scaleYCurve", pop), ("duration", 0.3f));
    }
}

/// <summary>
/// Stands in for the VIP offer, whose class src lacks: never ready, so the offers screen only hides it.
/// </summary>
public class AbsentOffer : IsReadyAble
{
    public override bool IsReady() { return false; }

    public override bool CouldBeShow() { return false; }
}
