// The services part of the scene: sign-in, rankings and achievements (their buttons on the menu), cloud saves, the
// update gate, consent (the consent scene before the game, withdrawing it, the EULA), the options, TV navigation,
// cross-promotion, quitting on Back, the debug tools and analytics. Clickable objects and texts are named for `click`.
using System.Collections.Generic;
using MenuNavigation;
using UnityEngine;
using UnityEngine.UI;

public partial class GameScene
{
    /// <summary>The game scene's name: the consent scene loads it.</summary>
    public const string SceneName = "Game";
    /// <summary>The game's version code, which the remote config's "appVersion" must not exceed.</summary>
    public const int VersionCode = 1;

    public SaveLoadManager saveLoadManager;
    public NavigationController navigationController;
    public GameObject optionsPanel, privacyPanel, eulaPanel, updatePrompt;
    public Slider soundSlider;
    private GameObject services;
    private GameObject optionsButton, googlePlayButtons, signIn, bestLeaderboard, totalLeaderboard, leaderboards, achievements;
    private GameObject crossPromo, customCrossPromo, facebook, debugTools;

    /// <summary>
    /// Starts the game as the device does, from the build's first scene: the consent scene while consent is missing
    /// (accepting loads the game scene), else the game scene at once (the consent scene would load it in its Start).
    /// </summary>
    public static void LoadFirstScene()
    {
        Headless.SceneBuilder = name =>
        {
            if (name == SceneName) Load();
        };
        if (GDPRManager.WasGDPRAccepted) Load();
        else LoadConsentScene();
    }

    /// <summary>The consent scene: the user ID (made on the first start), accept, the privacy and terms links.</summary>
    public static void LoadConsentScene()
    {
        var root = new GameObject("GDPR");
        root.SetActive(false);
        // Its Start must come before GDPRManager's, which shows the ID or hides its label.
        Add<GDPRIDReporter>(Child(root, "GDPRIDReporter"));
        Label(root, "GDPRText", "We use data to run the game, count its use and show ads. Accept to play.");
        GameObject idLabel = Child(root, "UserIdLabel");
        Label(idLabel, "UserIdCaption", "USER ID");
        Text userId = Label(idLabel, "UserId");
        GameObject accept = ButtonObject(root, "Accept");
        GameObject privacy = ButtonObject(root, "PrivacyPolicy");
        GameObject terms = ButtonObject(root, "TermsOfService");
        GameObject splash = Child(root, "Splash", false);
        Label(splash, "Loading", "Loading...");
        GDPRManager gdpr = Add<GDPRManager>(root, ("defaultGameSplash", splash), ("userId", userId), ("levelName", SceneName));
        OnClick(accept, gdpr.OnAcceptClicked);
        OnClick(privacy, gdpr.OnPrivacyClicked);
        OnClick(terms, gdpr.OnTOSClicked);

        // On TV the pad moves the focus among the buttons; the focus and the pad (kept across scenes, so a button held
        // through the load stays one press) go on to the game's menus.
        if (TVAppController.IsTVSetting) Headless.SetJoystickNames("Gamepad");
        Add<TVDetector>(Child(root, "TVDetector"));
        GameObject navigation = new GameObject("NavigationController");
        Add<NavigationController>(navigation, ("padController", Add<PadController>(navigation)));
        NavScope(root, false);
        Focusable(accept, 0, 0);
        Focusable(privacy, 0, -150);
        Focusable(terms, 0, -300);
        root.SetActive(true);
    }

    partial void CreateServices()
    {
        // A TV's remote d-pad and its gamepad read as the first joystick.
        if (TVAppController.IsTVSetting) Headless.SetJoystickNames("Gamepad");

        services = Root("Services");
        // Another part may have placed the cloud-save manager already (the shop saves through it).
        saveLoadManager = Find<SaveLoadManager>() ?? Add<SaveLoadManager>(Child(services, "SaveLoadManager"));
        GameObject tracker = Prefab("GoogleAnalyticsV4");
        Add<GoogleAnalyticsV4>(tracker);
        Add<GoogleAnalytics>(Child(services, "GoogleAnalytics"), ("m_analyticsPrefab", tracker));
        if (Find<TVDetector>() == null) Add<TVDetector>(Child(services, "TVDetector"));
        Add<QuitOnEscapeOrBack>(Child(services, "QuitOnEscapeOrBack"));
        Add<InstalledAppsReporter>(Child(services, "InstalledAppsReporter"), ("appPackages", new[] { "com.example.promoted.first", "com.example.promoted.second" }));
        // The focus must exist before the menus wake, so their scopes open in it; the consent scene's is kept.
        navigationController = NavigationController.Instance ?? Find<NavigationController>() ?? Add<NavigationController>(Child(managers, "NavigationController"));

        DefineAchievements();
        CreateRankingButtons();
        CreateOptions();
        CreatePrivacy();
        CreateEula();
        CreateUpdateGate();
        CreateMenuExtras();
    }

    partial void WireServices()
    {
        Set(navigationController, ("padController", padController));

        // A hidden achievement is revealed once its trigger is unlocked (checked when the achievements load, at sign-in).
        Set(Find<RankingCloudAdapter>(), ("m_hiddenAchievements", new[]
        {
            Reveal(RCAchievement.achievement_buddy_champion_1, RCAchievement.achievement_hidden1),
            Reveal(RCAchievement.achievement_buddies_bundle_1, RCAchievement.achievement_hidden2),
            Reveal(RCAchievement.achievement_freebie_collector_1, RCAchievement.achievement_hidden3),
            Reveal(RCAchievement.achievement_explorer_1, RCAchievement.achievement_hidden4),
            Reveal(RCAchievement.achievement_buddy_champion_4, RCAchievement.achievement_hidden5)
        }));

        // GUIManager re-runs these options' Awake on every start (a first run turns them on), though their panel is shut.
        guiManager.GUIButtonOptionList.Add(optionsPanel.transform.Find("Sound").gameObject);
        guiManager.GUIButtonOptionList.Add(optionsPanel.transform.Find("Vibration").gameObject);
        Set(debugTools.GetComponent<DebugHelper>(), ("storeManager", storeManager));

        // The remote: AppleRemoteTouch makes the controller, which reads the simulator from the references; the swipe
        // needs a longer stroke sideways while the shop is open without its code panels.
        GameObject simulator = Child(services, "AppleRemoteSimulator", false);
        if (prefabReferences.AppleRemoteSimulator == null) Set(prefabReferences, ("appleRemoteSimulator", simulator));
        CharacterGiftCodeOffer codeOffer = Find<CharacterGiftCodeOffer>();
        ClaimCharacterButtonActivator sendCode = Find<ClaimCharacterButtonActivator>();
        Add<AppleRemoteTouch>(Child(services, "AppleRemoteTouch"),
            ("storeObject", storeManager != null ? storeManager.gameObject : Child(services, "NoShop", false)),
            ("codeOfferObject", codeOffer != null ? codeOffer.gameObject : Child(services, "NoCodeOffer", false)),
            ("sendCodeObject", sendCode != null ? sendCode.gameObject : Child(services, "NoSendCode", false)));

        WireNavigation();
    }

    /// <summary>The achievements as the services console defines them: the hidden ones, and the collectors' steps.</summary>
    private static void DefineAchievements()
    {
        foreach (RCAchievement achievement in System.Enum.GetValues(typeof(RCAchievement)))
        {
            string id = achievement.ToString();
            int steps = achievement == RCAchievement.achievement_freebie_collector_2 ? 10 : achievement == RCAchievement.achievement_freebie_collector_3 ? 25 : 1;
            GooglePlayManager.DefineAchievement(id, id.StartsWith("achievement_hidden"), steps);
        }
    }

    private static AchivementReveal Reveal(RCAchievement trigger, RCAchievement toReveal)
    {
        return new AchivementReveal { achivementTrigger = trigger, achivementToReveal = toReveal };
    }

    /// <summary>
    /// The ranking panel's buttons: sign in (signed out), each leaderboard (signed in); and the game-services button,
    /// which opens the leaderboards and achievements buttons.
    /// </summary>
    private void CreateRankingButtons()
    {
        Transform ranking = mainMenu.transform.Find("Ranking");
        RankingChoosedInMenu panel = ranking.GetComponent<RankingChoosedInMenu>();
        signIn = ButtonObject(ranking.Find("NotLogged").gameObject, "SignIn");
        OnClick(signIn, panel.OnGameCenterButtonClick);
        bestLeaderboard = ButtonObject(ranking.Find("Logged").gameObject, "BestLeaderboard");
        OnClick(bestLeaderboard, panel.OnRecordRankingDistanceClick);
        totalLeaderboard = ButtonObject(ranking.Find("Logged").gameObject, "TotalLeaderboard");
        OnClick(totalLeaderboard, panel.OnTotalDistanceRankingClick);

        GameObject googlePlay = ButtonObject(mainMenu, "GooglePlay");
        GameObject androidIcon = Child(googlePlay, "AndroidIcon");
        Add<Image>(androidIcon);
        GameObject iosIcon = Child(googlePlay, "IOSIcon");
        Add<Image>(iosIcon);
        googlePlayButtons = Child(mainMenu, "GooglePlayButtons", false);
        leaderboards = ButtonObject(googlePlayButtons, "Leaderboards");
        OnClick(leaderboards, panel.OnRankingButtonClick);
        achievements = ButtonObject(googlePlayButtons, "Achievements");
        OnClick(achievements, panel.OnAchievementsButtonClick);
        Add<GooglePlayUtilitiesButton>(googlePlay, ("IOSIcon", new[] { iosIcon }), ("androidIcon", new[] { androidIcon }),
            ("buttonsHolder", googlePlayButtons));
    }

    /// <summary>
    /// The options panel, opened from the menu: the sound button with its slider, the vibration button, the language
    /// switch (the menu's title shows the chosen language), the privacy panel's button and close.
    /// </summary>
    private void CreateOptions()
    {
        optionsButton = ButtonObject(mainMenu, "Options");
        optionsPanel = Child(canvas, "OptionsPanel", false);
        OnClick(optionsButton, () => optionsPanel.SetActive(true));

        GameObject sliderObject = Child(optionsPanel, "SoundSlider");
        soundSlider = Add<Slider>(sliderObject);
        Add<Image>(Child(sliderObject, "Fill"));
        Add<GUISliderControler>(sliderObject, ("buttonName", "SFX Button"));
        OptionButton("Sound", "SFX Button", "Sound", sliderObject);
        OptionButton("Vibration", "Vibrations Button", "Vibration", null);

        // The language manager sits where it wakes at every start (its first start takes the system's language).
        GameObject language = ButtonObject(optionsPanel, "Language");
        LanguageManager languageManager = Add<LanguageManager>(Child(canvas, "LanguageManager"), ("language", Label(language, "LanguageCode")));
        OnClick(language, languageManager.ButtonClick);
        GameObject title = Child(mainMenu, "Title");
        Add<LanguageParentManager>(title);
        var titles = new (LanguageManager.Language language, string text)[]
        {
            (LanguageManager.Language.EN, "Jump up!"), (LanguageManager.Language.CN, "向上跳!"), (LanguageManager.Language.FR, "Saute !"),
            (LanguageManager.Language.DE, "Spring hoch!"), (LanguageManager.Language.KR, "점프!"), (LanguageManager.Language.PL, "Skacz!"),
            (LanguageManager.Language.ES, "¡Salta!")
        };
        foreach (var (each, text) in titles)
        {
            Text label = Label(title, "Title_" + each, text);
            Add<Language>(label.gameObject, ("language", each));
        }

        GameObject privacy = ButtonObject(optionsPanel, "Privacy");
        OnClick(privacy, () => privacyPanel.SetActive(true));
        GameObject close = ButtonObject(optionsPanel, "CloseOptions");
        OnClick(close, () => optionsPanel.SetActive(false));
    }

    /// <summary>An on/off option: its state shows as one of four labels (on or off, normal or pressed).</summary>
    private void OptionButton(string name, string key, string caption, GameObject slider)
    {
        GameObject go = Child(optionsPanel, name);
        Add<Image>(go);
        Add<GUIButtonPressedOptions>(go, ("buttonName", key), ("haveSlider", slider != null), ("slider", slider),
            ("normalStateOn", new List<GameObject> { Label(go, name + "On", caption + ": on").gameObject }),
            ("pressedStateOn", new List<GameObject> { Label(go, name + "OnPressed", caption + ": on (pressed)").gameObject }),
            ("normalStateOff", new List<GameObject> { Label(go, name + "Off", caption + ": off").gameObject }),
            ("pressedStateOff", new List<GameObject> { Label(go, name + "OffPressed", caption + ": off (pressed)").gameObject }));
    }

    /// <summary>The privacy panel (from the options): the user ID, the links, and withdrawing consent, which says goodbye.</summary>
    private void CreatePrivacy()
    {
        privacyPanel = Child(canvas, "PrivacyPanel", false);
        GameObject content = Child(privacyPanel, "PrivacyContent");
        Add<GDPRUserIDText>(Label(content, "UserId").gameObject);
        GameObject withdraw = ButtonObject(content, "WithdrawConsent");
        GameObject policy = ButtonObject(content, "PrivacyPolicy");
        GameObject terms = ButtonObject(content, "TermsOfService");
        GameObject close = ButtonObject(content, "ClosePrivacy");
        GameObject goodbye = Child(privacyPanel, "Goodbye", false);
        Label(goodbye, "GoodbyeText", "Your consent is withdrawn. The game closes until you accept again.");
        GameObject quit = ButtonObject(goodbye, "QuitGame");

        GDPRGoodBye goodBye = Add<GDPRGoodBye>(privacyPanel, ("gameObjectsToDeactivate", new List<GameObject> { content }),
            ("gameObjectsToActivate", new List<GameObject> { goodbye }));
        OnClick(withdraw, goodBye.OnWithdrawConsentClicked);
        OnClick(policy, goodBye.OnPPLinkClicked);
        OnClick(terms, goodBye.OnTosLinkClicked);
        OnClick(quit, goodBye.OnQuitClicked);
        OnClick(close, () => privacyPanel.SetActive(false));
    }

    /// <summary>The EULA panel, shown at start until accepted.</summary>
    private void CreateEula()
    {
        eulaPanel = Child(canvas, "EulaPanel", false);
        Label(eulaPanel, "EulaText", "End-user licence agreement: accept it to play.");
        GameObject accept = ButtonObject(eulaPanel, "AcceptEula");
        GameObject read = ButtonObject(eulaPanel, "ReadEula");
        EULAManager eula = Add<EULAManager>(Child(canvas, "EULA"), ("holder", eulaPanel), ("eulaLink", "http://www.studio.example/eula"));
        OnClick(accept, eula.OnAcceptButtonClicked);
        OnClick(read, eula.OnReadEULAClicked);
    }

    /// <summary>The update prompt, shown when the remote config's appVersion is above the game's.</summary>
    private void CreateUpdateGate()
    {
        updatePrompt = Child(canvas, "UpdatePrompt", false);
        Label(updatePrompt, "UpdateText", "A new version is available. Please update the game.");
        GameObject ok = ButtonObject(updatePrompt, "UpdateOK");
        VersionValidation validation = Add<VersionValidation>(Child(canvas, "VersionValidation"), ("currentVersionInt", VersionCode),
            ("infoScreen", updatePrompt));
        OnClick(ok, validation.OnButtonOKClick);
    }

    /// <summary>The menu's cross-promotion buttons, the Facebook button and the debug tools.</summary>
    private void CreateMenuExtras()
    {
        crossPromo = ButtonObject(mainMenu, "CrossPromo");
        System.Type entry = typeof(ButtonAds).GetNestedType("Images", System.Reflection.BindingFlags.NonPublic);
        System.Type adType = typeof(ButtonAds).GetNestedType("AdType", System.Reflection.BindingFlags.NonPublic);
        var images = (System.Collections.IList)System.Activator.CreateInstance(typeof(List<>).MakeGenericType(entry));
        foreach (object type in System.Enum.GetValues(adType))
        {
            object image = System.Activator.CreateInstance(entry);
            Set(image, ("type", type), ("image", new Texture2D(1, 1)));
            images.Add(image);
        }
        ButtonAds ads = Add<ButtonAds>(crossPromo, ("icon", crossPromo.GetComponent<Image>()), ("images", images));
        OnClick(crossPromo, ads.OnButtonAdsClick);

        // The downloaded promotion shows (alpha 1) only once its manager loads a promoted game's icon.
        customCrossPromo = ButtonObject(mainMenu, "CustomCrossPromo");
        Add<CanvasGroup>(customCrossPromo).alpha = 0f;
        ButtonCustomAdsManager custom = Add<ButtonCustomAdsManager>(customCrossPromo,
            ("customAdsManager", Add<CustomAdsManager>(Child(services, "CustomAdsManager"))), ("icon", customCrossPromo.GetComponent<Image>()));
        OnClick(customCrossPromo, custom.OnButtonAdsClick);

        facebook = ButtonObject(mainMenu, "Facebook");
        FacebookButton facebookButton = Add<FacebookButton>(facebook);
        OnClick(facebook, facebookButton.OnClick);

        debugTools = Child(mainMenu, "DebugTools");
        Add<DebugStuffActivator>(debugTools);
        DebugHelper helper = Add<DebugHelper>(debugTools);
        OnClick(ButtonObject(debugTools, "AddCash"), () => helper.AddCash(1000));
        OnClick(ButtonObject(debugTools, "BuyBundle"), () => helper.BuyBundleOfNumber(1));
        OnClick(ButtonObject(debugTools, "ClearCloud"), helper.ClearCloud);
    }

    /// <summary>
    /// TV navigation: the menu is the default scope and each popup a modal one; their buttons are laid out so a
    /// direction finds its neighbour. The option buttons act on pointer down and up, so the pad presses them that way.
    /// </summary>
    private void WireNavigation()
    {
        NavScope(mainMenu, false);
        Focusable(optionsButton, 0, 800);
        Focusable(signIn, 0, 600);
        Focusable(bestLeaderboard, -200, 600);
        Focusable(totalLeaderboard, 200, 600);
        Focusable(play, 0, 0);
        Focusable(mainMenu.transform.Find("GooglePlay").gameObject, -300, -500);
        Focusable(leaderboards, -300, -600);
        Focusable(achievements, -300, -700);
        Focusable(crossPromo, 350, -500);
        Focusable(facebook, 350, -700);
        float x = -300;
        foreach (Transform tool in debugTools.transform) Focusable(tool.gameObject, x += 150, -900);

        NavScope(optionsPanel, true);
        Focusable(optionsPanel.transform.Find("Sound").gameObject, 0, 300, true);
        optionsPanel.transform.Find("SoundSlider").localPosition = new Vector3(300, 300, 0);
        Focusable(optionsPanel.transform.Find("Vibration").gameObject, 0, 150, true);
        Focusable(optionsPanel.transform.Find("Language").gameObject, 0, 0);
        Focusable(optionsPanel.transform.Find("Privacy").gameObject, 0, -150);
        Focusable(optionsPanel.transform.Find("CloseOptions").gameObject, 0, -300);

        NavScope(privacyPanel, true);
        Transform content = privacyPanel.transform.Find("PrivacyContent");
        Focusable(content.Find("WithdrawConsent").gameObject, 0, 150);
        Focusable(content.Find("PrivacyPolicy").gameObject, 0, 0);
        Focusable(content.Find("TermsOfService").gameObject, 0, -150);
        Focusable(content.Find("ClosePrivacy").gameObject, 0, -300);
        Focusable(privacyPanel.transform.Find("Goodbye/QuitGame").gameObject, 0, 0);

        NavScope(eulaPanel, true);
        Focusable(eulaPanel.transform.Find("AcceptEula").gameObject, 0, 0);
        Focusable(eulaPanel.transform.Find("ReadEula").gameObject, 0, -150);
        NavScope(updatePrompt, true);
        Focusable(updatePrompt.transform.Find("UpdateOK").gameObject, 0, 0);

        NavScope(continueScreen.gameObject, true);
        Focusable(continueCoins, 0, 150);
        Focusable(continueVideo, 0, 0);
        Focusable(continueCancel, 0, -200);
        NavScope(specialOffersManager.gameObject, true);
        Focusable(collectGift, 0, 200);
        Focusable(watchVideo, 0, 200);
        Focusable(takeCharacter, 0, 200);
        Focusable(rate, 0, 0);
        Focusable(offersContinue, 0, -300);
        // The pause button's stand-in on screen while paused: its own modal scope.
        NavScope(unpause, true);
        Focusable(unpause, 0, 0);

        // The menu's shop, mode switch, match buttons (in multiplayer mode) and gift (once it can be collected).
        Focusable(shopButton, 0, -400);
        Focusable(modeSwitch, 0, -200);
        Transform matches = mainMenu.transform.Find("MultiplayerSubMenu/MultiplayerButtons");
        Focusable(matches.Find("RandomMatch").gameObject, -250, -300);
        Focusable(matches.Find("InviteFriend").gameObject, 0, -300);
        Focusable(matches.Find("JoinFriend").gameObject, 250, -300);
        GameObject menuGift = mainMenu.transform.Find("SpecialButtons/MenuGift/CollectMenuGift").gameObject;
        Focusable(menuGift, 0, 300);
        Set(menuGift.GetComponent<MenuNavigation.Button>(), ("isAvailableWhenNotEnable", false));

        // The shop: its panel (the list, whose tiles ShopScroll steps through, the handle, back) takes the focus back
        // after a draw; the friend's code and its claim below; the code offer, the errors and the free top-up are modal.
        NavScope(shop, true);
        NavScope(shopPanel, false);
        Add<ActiveChildScope>(shopPanel.transform.Find("ScrollView").gameObject);
        Focusable(shopPanel.transform.Find("Back").gameObject, -400, 800);
        Focusable(handle, 300, 500, true);
        friendCode.transform.localPosition = new Vector3(0, -700, 0);
        Add<MenuNavigation.InputField>(friendCode.gameObject);
        Focusable(claim, 300, -700);
        NavScope(giftCodeOffer, true);
        Focusable(giftCodeOffer.transform.Find("Share").gameObject, 0, 0);
        Focusable(giftCodeOffer.transform.Find("CloseGiftCode").gameObject, 0, -150);
        NavScope(giftErrors, true);
        Focusable(giftErrors.transform.Find("CloseGiftError").gameObject, 0, 0);
        Transform freePrize = shop.transform.Find("FreePrize/FreePrizeScreen");
        NavScope(freePrize.gameObject, true);
        Focusable(freePrize.Find("FreePrizeVideo").gameObject, 0, 0);
        Focusable(freePrize.Find("CloseFreePrize").gameObject, 0, -150);

        // The match popups, each modal; the results popup focuses rematch or leave itself.
        foreach (GameObject popup in new[] { randomPopup, invitePopup, joinPopup, waitingPopup, opponentLeftPopup, noConnectionPopup, resultsPopup })
            NavScope(popup, true);
        Focusable(randomPopup.transform.Find("CancelRandom").gameObject, 0, 0);
        Focusable(invitePopup.transform.Find("CancelInvite").gameObject, 0, 0);
        Transform joinCode = joinPopup.transform.Find("JoinCode");
        joinCode.localPosition = Vector3.zero;
        Add<MenuNavigation.InputField>(joinCode.gameObject);
        Focusable(joinPopup.transform.Find("SubmitCode").gameObject, 0, -150);
        Focusable(joinPopup.transform.Find("CancelJoin").gameObject, 0, -300);
        Focusable(waitingPopup.transform.Find("CancelWaiting").gameObject, 0, 0);
        Focusable(opponentLeftPopup.transform.Find("RunRandom").gameObject, 0, 0);
        Focusable(opponentLeftPopup.transform.Find("CancelOpponentLeft").gameObject, 0, -150);
        Focusable(noConnectionPopup.transform.Find("CancelNoConnection").gameObject, 0, 0);
        resultsPopup.transform.Find("RematchHolder/Rematch").localPosition = new Vector3(0, -150, 0);
        resultsPopup.transform.Find("LeaveMatch").localPosition = new Vector3(0, -300, 0);
    }

    private static void NavScope(GameObject go, bool popup)
    {
        if (popup) Add<PopupScope>(go);
        else Add<ActiveChildScope>(go, ("isDefault", true));
    }

    private static void Focusable(GameObject go, float x, float y, bool pointerEvents = false)
    {
        go.transform.localPosition = new Vector3(x, y, 0f);
        if (pointerEvents) Add<ButtonWithEvents>(go);
        else Add<MenuNavigation.Button>(go);
    }
}
