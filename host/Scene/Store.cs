// The character shop and what hangs on it: the scrolled roster of tiles (one a character of the catalogue, snapped and
// zoomed by ShopScroll), the prize machine with its handle and the prize pool, the free top-up offer, the gift-code
// panels (the friend's code entry, the code of a duplicate prize with its share button, the errors) and the tips; on
// the main menu the Shop button and the timed free-gift button. Clickable objects and texts are named for `click`,
// `type`, `drag` and `screen`: a tile's select button carries its character's name.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using AvatarEnum = AvatarDefinitions.AvatarEnum;

public partial class GameScene
{
    /// <summary>Pixels between two tiles of the roster (a bundle's separator takes one such place too).</summary>
    private const float TileSpacing = 300f;

    public GameObject shop, shopButton;
    public StorePrizeSwitcher storePrizeSwitcher;
    public PrizeMachine prizeMachine;
    public PrizeMachineHandle prizeMachineHandle;
    public RandomPrizeSupplier randomPrizeSupplier;
    public FreePrizeMachineForAd freePrizeMachineForAd;
    public CharacterGiftingManager characterGiftingManager;
    public GiftProtocol giftProtocol;
    public FreeGiftButton freeGiftButton;
    private GameObject shopPanel, prizeMachineScreen, giftCodeOffer, giftErrors, handle, claim;
    private InputField friendCode;
    private StoreBuilder storeBuilder;
    private ShopScroll shopScroll;
    private ShopArrowsTip shopArrowsTip;
    private GiftingTutorial giftingTutorial;
    private StoreItemImage storeItemImage;

    partial void CreateStore()
    {
        Headless.RegisterResource("GiftingTutorialHolder", () => CreateGiftingTipPrefab());
        // Bacteria, the free starter, costs nothing: the shop counts it bought on every refresh, which also writes the
        // progress (a character won in the prize machine is saved that way).
        foreach (StoreItem item in storeDB.GetComponentsInChildren<StoreItem>(true))
            if (item.avatarEnum == AvatarEnum.Bacteria) Set(item, ("price", 0f));

        // The prize pool: one object a bundle, in bundle order, each with a prize a character (the starter last).
        GameObject pool = Child(managers, "PrizePool");
        for (int b = 0; b < Bundles.Length; b++)
        {
            GameObject bundle = Child(pool, "Bundle" + (b + 1));
            foreach (AvatarEnum avatar in Bundles[b])
                Add<AvatarPrize>(bundle, ("avatarEnum", avatar), ("prizeName", avatar.ToString()), ("ammount", 1), ("audioClip", new AudioClip()));
        }
        randomPrizeSupplier = Add<RandomPrizeSupplier>(pool);

        shop = UiChild(canvas, "ShopScreen", false);
        shopPanel = UiChild(shop, "ShopPanel");
        CreateRoster();
        CreatePrizeMachine();
        CreateGifting();
        CreateFreePrize();

        // The fade between the shop and the machine covers everything.
        Image fade = Add<Image>(UiChild(shop, "ShopFade"));
        fade.color = new Color(0f, 0f, 0f, 0f);
        GameObject back = ButtonObject(shopPanel, "Back");
        storePrizeSwitcher = Add<StorePrizeSwitcher>(shop, ("giftingTutorialObject", giftingTutorial.gameObject), ("prizeMachine", prizeMachine),
            ("prizeMachineObject", prizeMachineScreen), ("shopObject", shopPanel), ("bgImage", fade), ("backButton", back.GetComponent<Button>()),
            ("tutorial", shopArrowsTip));
        Set(prizeMachine, ("storePrizeSwitcher", storePrizeSwitcher));
        Set(prizeMachineHandle, ("storePrizeSwitcher", storePrizeSwitcher));
        Set(freePrizeMachineForAd, ("storePrizeSwitcher", storePrizeSwitcher));

        storeManager = Add<StoreManager>(shop, ("itemHolder", storeBuilder.storeHolder), ("shopScroll", shopScroll),
            ("characterGiftingManager", characterGiftingManager), ("storeBuilder", storeBuilder), ("scrollRect", storeBuilder.scrollRect),
            ("giftingTutorial", giftingTutorial),
            ("storeItemVisualList", new List<StoreItemVisual>(storeBuilder.storeHolder.GetComponentsInChildren<StoreItemVisual>(true))));
        OnClick(back, storeManager.CloseStore);
        Add<StoreTypeAdjuster>(shop, ("prizeMachineHandle", handle.GetComponent<RectTransform>()),
            ("gifting", characterGiftingManager.GetComponent<RectTransform>()), ("coins", shopPanel.transform.Find("CoinsPanel").GetComponent<RectTransform>()));
        Set(storeBuilder, ("storeManager", storeManager));
        Set(prizeMachine, ("storeManager", storeManager));
        Set(characterGiftingManager, ("storeManager", storeManager));

        CreateMenuButtons();
    }

    partial void WireStore()
    {
        // While the shop is open the game's light, particle camera and background are off.
        GameObject particleCamera = Child(mainCamera.gameObject, "ParticleCamera");
        GameObject cameraBackground = Child(mainCamera.gameObject, "CameraBG");
        Set(storeManager, ("startScreen", mainMenu), ("particleCamera", particleCamera), ("cameraBG", cameraBackground));
        Set(freePrizeMachineForAd, ("adFacade", adFacade));
        Set(giftCodeOffer.GetComponent<CharacterGiftCodeOffer>(), ("adFacade", adFacade));
    }

    /// <summary>
    /// The roster: ScrollView (ScrollRect, ShopScroll, StoreBuilder) / Content with a tile a character, as the scene holds
    /// them (StoreManager's list is filled from them, so StoreBuilder lays them out instead of making new ones), the
    /// snap point at the view's centre, the coins panel, the arrows tip and the prize machine's handle.
    /// </summary>
    private void CreateRoster()
    {
        GameObject view = UiChild(shopPanel, "ScrollView");
        GameObject content = UiChild(view, "Content");
        GameObject snapPoint = UiChild(view, "SnapPoint");
        ScrollRect scrollRect = Add<ScrollRect>(view);
        scrollRect.content = content.GetComponent<RectTransform>();
        foreach (AvatarEnum[] bundle in Bundles)
            foreach (AvatarEnum avatar in bundle)
                CreateTile(content, avatar);

        GameObject images = UiChild(shopPanel, "StoreItemImage");
        storeItemImage = Add<StoreItemImage>(images, ("padLock", Placeholder.Sprite()), ("buyButton", Placeholder.Sprite()), ("price", Placeholder.Sprite()));
        GameObject tilePrefab = CreateTile(prefabs, AvatarEnum.None);
        shopScroll = Add<ShopScroll>(view, ("snapPoint", snapPoint.GetComponent<RectTransform>()), ("zoomScale", 1.5f), ("zoomDistance", TileSpacing),
            ("storeDB", storeDB));
        storeBuilder = Add<StoreBuilder>(view, ("prefabItem", tilePrefab.transform), ("storeHolder", content.GetComponent<RectTransform>()),
            ("scrollRect", view.GetComponent<RectTransform>()), ("itemSpacing", TileSpacing), ("edgeSpacing", 0f), ("boundleSpacing", TileSpacing),
            ("prefabSeparator", CreateSeparatorPrefab().transform), ("shopScroll", shopScroll), ("storeItemImage", storeItemImage));
        Set(shopScroll, ("storeBuilder", storeBuilder));

        // The coins: the promotion shows them when the free top-up is ready.
        GameObject coins = UiChild(shopPanel, "CoinsPanel");
        GameObject promo1 = UiChild(coins, "Promotion", false);
        GameObject promo2 = UiChild(coins, "InstantPromotion", false);
        Add<AvatarPrizePromotion>(coins, ("ammountTexts", new[] { Label(promo1, "PromotionCoins"), Label(promo2, "InstantPromotionCoins") }),
            ("promoObjectv1", promo1), ("promoObjectv2", promo2));

        // The handle: pressed and released as Unity's EventTrigger passes the pointer on.
        handle = UiChild(shopPanel, "Handle");
        Add<Image>(handle);
        GameObject active = UiChild(handle, "HandleActive");
        GameObject inactive = UiChild(handle, "HandleInactive", false);
        GameObject lever = UiChild(handle, "Lever");
        prizeMachineHandle = Add<PrizeMachineHandle>(handle, ("activeHolder", active), ("inactiveHolder", inactive), ("handle", lever.transform),
            ("xOffset", AnimationCurve.Linear(0f, 0f, 1f, 0f)), ("yOffset", AnimationCurve.Linear(0f, 0f, 1f, 1f)),
            ("rotationOffset", AnimationCurve.Linear(0f, 0f, 1f, 1f)), ("maxYOffset", -120f), ("maxRotation", -30f), ("animSpeed", 10f),
            ("storeDB", storeDB));
        PointerPress press = Add<PointerPress>(handle);
        press.pointerDown.AddListener(() => prizeMachineHandle.SetPressed(true));
        press.pointerUp.AddListener(() => prizeMachineHandle.SetPressed(false));

        // Shown to a player with one character and enough coins for a draw.
        GameObject arrows = UiChild(shopPanel, "ShopArrows");
        GameObject arrowsHint = UiChild(arrows, "ShopArrowsHint", false);
        Label(arrowsHint, "PullTheHandle", "Pull the handle: a new character for 100 coins");
        shopArrowsTip = Add<ShopArrowsTip>(arrows, ("holder", arrowsHint), ("button", handle));
    }

    /// <summary>
    /// A character's tile: its background, the avatar (shadow, icon, silhouette), the burst's holders, the name plate,
    /// the padlock of a closed bundle, the price, the select button (named after the character) and the buy button;
    /// the centred tile shows its name. The tile's own name ("Tile_" + character) is the ad layer's callback address.
    /// </summary>
    private GameObject CreateTile(GameObject parent, AvatarEnum avatar)
    {
        GameObject tile = UiChild(parent, "Tile_" + avatar);
        tile.tag = "ScrollItem";
        Image background = Add<Image>(UiChild(tile, "Background"));
        GameObject rays = UiChild(tile, "RaysHolder");
        GameObject stuff = UiChild(tile, "AvatarStuff");
        CanvasGroup avatarStuff = Add<CanvasGroup>(stuff);
        Image shadow = Add<Image>(UiChild(stuff, "Shadow", false));
        Image icon = Add<Image>(UiChild(stuff, "Icon", false));
        Image silhouette = Add<Image>(UiChild(stuff, "Silhouette", false));
        UiChild(tile, "IdleStuff");
        GameObject particles = UiChild(tile, "Particles");
        GameObject particleSource = UiChild(particles, "Particle", false);
        Image particle = Add<Image>(particleSource);
        GameObject plate = UiChild(tile, "NamePlate");
        Image nameImage = Add<Image>(UiChild(plate, "Name"));
        GameObject centred = UiChild(tile, "Centred", false);
        Add<Text>(centred).text = avatar.ToString();
        Image padlock = Add<Image>(UiChild(tile, "Padlock", false));
        GameObject price = UiChild(tile, "Price");
        Image priceImage = Add<Image>(price);
        Add<CanvasGroup>(price);

        // The buy button comes first, so on TV a tile's confirm buys while it shows; once bought, the focus goes on to
        // the select button.
        GameObject buy = UiChild(tile, "Buy");
        Image buyIcon = Add<Image>(buy);
        Add<CanvasGroup>(buy);
        Button buyButton = Add<Button>(buy);
        MenuNavigation.Button buyElement = Add<MenuNavigation.Button>(buy);
        // The select button passes drags to the list and clicks only when centred; Unity's own click is off.
        GameObject select = UiChild(tile, avatar.ToString());
        Add<Image>(select);
        Add<Button>(select).enabled = false;
        var selectButton = Add<ButtonWithCustomOffset>(select);
        Set(buyElement, ("alternativeElement", Add<MenuNavigation.Button>(select)));

        GameObject rank = UiChild(tile, "MultiRank", false);
        Add<MultiRankObjectVisuals>(rank, ("shapeBGImage", Add<Image>(rank)), ("shapeImage", Add<Image>(UiChild(rank, "RankShape"))),
            ("rankText", UiLabel(rank, "RankNumber")));

        var visual = Add<StoreItemVisual>(tile, ("avatarEnum", avatar), ("boughtList", new List<RectTransform>()),
            ("notBoughtList", new List<RectTransform>()), ("selectedList", new List<RectTransform> { centred.GetComponent<RectTransform>() }),
            ("onlyInSingleModeList", new List<RectTransform>()));
        var interaction = Add<StoreItemInteraction>(tile, ("bgActive", background), ("iconImage", icon), ("lockedIconImage", silhouette),
            ("shadowImage", shadow), ("bgNameImage", nameImage), ("priceImage", priceImage), ("buyIconImage", buyIcon), ("particleImage", particle),
            ("lockCharacter", padlock), ("selectButton", selectButton), ("buyButton", buyButton), ("avatarStuff", avatarStuff));
        Add<StoreItemUnlockedAnimation>(tile, ("explosionAnimationTime", 1f),
            ("lightScaleCurve", AnimationCurve.Linear(0f, 0.5f, 1f, 1.5f)), ("lightAlphaCurve", AnimationCurve.Linear(0f, 1f, 1f, 0f)),
            ("particleOffsetCurve", AnimationCurve.EaseInOut(0f, 0f, 1f, 1f)), ("particleAlphaCurve", AnimationCurve.Linear(0f, 1f, 1f, 0f)),
            ("pieceOffsetCurve", AnimationCurve.EaseInOut(0f, 0f, 1f, 1f)), ("pieceAlphaCurve", AnimationCurve.Linear(0f, 1f, 1f, 0f)),
            ("animationStuff", new GameObject[2]), ("particleHolder", particles), ("particleSource", particleSource), ("avatarPieces", new GameObject[0]),
            ("avatarLockedImage", silhouette), ("visual", visual), ("storeItemInteraction", interaction), ("RaysHolder", rays));
        Add<MenuNavigation.ScrollItemScope>(tile);
        OnClick(select, interaction.CloseStore);
        OnClick(buy, interaction.BuyAvatar);
        return tile;
    }

    /// <summary>A bundle's separator in the roster: its number, and whether the bundle is open.</summary>
    private GameObject CreateSeparatorPrefab()
    {
        GameObject separator = UiPrefab("Separator");
        Text number = UiLabel(separator, "Bundle");
        GameObject locked = UiLabel(separator, "Locked", "bundle locked").gameObject;
        GameObject unlocked = UiLabel(separator, "Unlocked", "bundle opened").gameObject;
        unlocked.SetActive(false);
        GameObject padlock = UiChild(separator, "Padlock");
        Add<Image>(padlock);
        Add<SeparatorItemInteraction>(separator, ("boundleNumber", number), ("locked", locked), ("unLock", unlocked), ("boundleNumberLock", padlock));
        return separator;
    }

    /// <summary>
    /// The prize machine's screen (shown instead of the shop's panel while it turns): the strip of slots the roulette
    /// moves; the pool it draws from is the scene's prize pool.
    /// </summary>
    private void CreatePrizeMachine()
    {
        prizeMachineScreen = UiChild(shop, "PrizeMachine", false);
        Label(prizeMachineScreen, "PrizeMachineTitle", "New character");
        GameObject slots = UiChild(prizeMachineScreen, "Slots");
        GameObject slot = UiPrefab("PrizeSlot");
        Add<PrizeItemInteraction>(slot, ("bounds", slot.GetComponent<RectTransform>()), ("bgImage", Add<Image>(UiChild(slot, "SlotBackground"))),
            ("iconImage", Add<Image>(UiChild(slot, "SlotIcon"))), ("nameImage", Add<Image>(UiChild(slot, "SlotName"))));
        prizeMachine = Add<PrizeMachine>(prizeMachineScreen, ("horizontal", true), ("prizeItemSpacing", 220f),
            ("selectedCurveOverTime", AnimationCurve.EaseInOut(0f, 0f, 1f, 1f)), ("snapCurve", AnimationCurve.Linear(0f, 0f, 1f, 0f)),
            ("itemAmmount", 100), ("machineTime", 5f), ("howManySpawn", 6), ("prizeItemPrefab", slot), ("content", slots),
            ("randomPrizeSupplier", randomPrizeSupplier));
        Add<PrizeWonAnimation>(prizeMachineScreen, ("scaleFrequency", 1f), ("scaleCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f)),
            ("maxScale", Vector3.one * 1.2f), ("minScale", Vector3.one));
    }

    /// <summary>
    /// The gift codes: the panel of the friend's code (on the shop while it is open, with the manager and its protocol,
    /// which fetch a duplicate's code while the machine turns), the gifting tip, the code offer of a duplicate (with the
    /// share image's renderer) and the error panels.
    /// </summary>
    private void CreateGifting()
    {
        GameObject gifting = UiChild(shop, "Gifting");
        giftProtocol = Add<GiftProtocol>(gifting);
        GameObject entry = UiChild(gifting, "FriendCode");
        friendCode = Add<InputField>(entry);
        claim = ButtonObject(gifting, "Claim", false);
        Add<ClaimCharacterButtonActivator>(entry, ("button", claim.GetComponent<Button>()));

        GameObject tip = UiChild(gifting, "GiftingTutorial");
        giftingTutorial = Add<GiftingTutorial>(tip, ("holder", UiChild(tip, "GiftingTipHolder", false)), ("button", entry));

        // The code of a duplicate prize, with the character; the share image is drawn off screen by its own camera.
        giftCodeOffer = UiChild(shop, "GiftCodeOffer", false);
        Label(giftCodeOffer, "GiftCodeTitle", "Give this character to a friend");
        Image offerImage = Add<Image>(UiChild(giftCodeOffer, "GiftCharacter"));
        Text code = Label(giftCodeOffer, "BuddyCode");
        GameObject share = ButtonObject(giftCodeOffer, "Share");
        GameObject closeOffer = ButtonObject(giftCodeOffer, "CloseGiftCode");
        GameObject creator = UiChild(giftCodeOffer, "CharacterIconCreator", false);
        var renderCamera = Add<Camera>(Child(creator, "IconCamera"));
        renderCamera.enabled = false;
        var letters = new Text[GiftDataParse.CODE_LENGTH];
        for (int i = 0; i < letters.Length; i++) letters[i] = UiLabel(creator, "Letter" + (i + 1));
        var iconCreator = Add<CharacterIconCreator>(creator, ("renderCamera", renderCamera), ("backgroundImage", Add<Image>(UiChild(creator, "IconBackground"))),
            ("circle", Add<Image>(UiChild(creator, "IconCircle"))), ("characterShadow", Add<Image>(UiChild(creator, "IconShadow"))),
            ("characterIcon", Add<Image>(UiChild(creator, "IconCharacter"))), ("nameImage", Add<Image>(UiChild(creator, "IconName"))), ("texts", letters));
        var offer = Add<CharacterGiftCodeOffer>(giftCodeOffer, ("codeText", code), ("shareButton", share), ("characterImage", offerImage),
            ("characterIconCreator", iconCreator));
        OnClick(share, offer.OnShareClick);
        OnClick(closeOffer, offer.OnCloseClick);

        giftErrors = UiChild(shop, "GiftErrors", false);
        GameObject connection = Label(giftErrors, "ConnectionError", "No connection: try again later").gameObject;
        GameObject used = Label(giftErrors, "CodeAlreadyUsed", "This code has been used already").gameObject;
        GameObject invalid = Label(giftErrors, "InvalidCode", "This code is not valid").gameObject;
        GameObject owned = Label(giftErrors, "AlreadyHaveCharacter", "You have this character already").gameObject;
        Image ownedImage = Add<Image>(UiChild(owned, "OwnedCharacter"));
        GameObject closeErrors = ButtonObject(giftErrors, "CloseGiftError");
        foreach (GameObject panel in new[] { connection, used, invalid, owned }) panel.SetActive(false);
        var errors = Add<CharacterGiftErrors>(giftErrors, ("connectionError", connection), ("alreadyUsed", used), ("invalidCode", invalid),
            ("alreadyHaveThisCharacter", owned), ("characterImage", ownedImage));
        OnClick(closeErrors, errors.OnCloseClick);

        characterGiftingManager = Add<CharacterGiftingManager>(gifting, ("giftProtocol", giftProtocol), ("characterGiftCodeOffer", offer),
            ("characterGiftErrors", errors), ("codeInputField", friendCode));
        Set(offer, ("characterGiftManager", characterGiftingManager));
        Set(errors, ("characterGiftManager", characterGiftingManager));
        OnClick(claim, characterGiftingManager.OnClaimClick);
        Set(prizeMachineHandle, ("characterGiftingManager", characterGiftingManager));
    }

    /// <summary>The gifting tip, loaded from Resources when it shows: it points at the friend's code.</summary>
    private GameObject CreateGiftingTipPrefab()
    {
        GameObject tip = UiPrefab("GiftingTutorialHolder");
        Label(tip, "GiftingTip", "Type MONKEY as a friend's code: he is yours");
        return tip;
    }

    /// <summary>
    /// The free top-up when the coins are short of a draw: a screen with the video offer (or the "not enough coins"
    /// note when it isn't ready), on its own timer.
    /// </summary>
    private void CreateFreePrize()
    {
        GameObject freePrize = UiChild(shop, "FreePrize");
        Add<TimeFromReboot>(freePrize, ("key", "FreePrize"));
        GameObject screen = UiChild(freePrize, "FreePrizeScreen", false);
        GameObject limitedOffer = Label(screen, "LimitedOffer", "Limited offer: watch a video, get the coins for a draw").gameObject;
        GameObject notEnough = Label(screen, "NotEnoughCoins", "Not enough coins: a draw costs 100").gameObject;
        GameObject video = ButtonObject(screen, "FreePrizeVideo");
        GameObject close = ButtonObject(screen, "CloseFreePrize");
        freePrizeMachineForAd = Add<FreePrizeMachineForAd>(freePrize, ("buttonObject", video), ("screenObject", screen),
            ("notEnoughCoinsTextObject", notEnough), ("limitedOfferTextObject", limitedOffer), ("variation", 1));
        OnClick(video, freePrizeMachineForAd.AdButtonClicked);
        OnClick(close, () => screen.SetActive(false));
        Set(prizeMachineHandle, ("freePrizeMachineForAd", freePrizeMachineForAd));
        Set(shopPanel.transform.Find("CoinsPanel").GetComponent<AvatarPrizePromotion>(), ("freePrizeMachineForAd", freePrizeMachineForAd));
    }

    /// <summary>
    /// The main menu's Shop button (its fill shows the coins toward a draw) and the special buttons' holder with the
    /// timed free gift.
    /// </summary>
    private void CreateMenuButtons()
    {
        shopButton = ButtonObject(mainMenu, "Shop");
        Image fill = Add<Image>(Child(shopButton, "ShopFill"));
        Set(coinsManager, ("shopButtonFill", fill));
        OnClick(shopButton, () => mainMenu.SetActive(false), () => shop.SetActive(true));

        GameObject special = Child(mainMenu, "SpecialButtons");
        GameObject gift = Child(special, "MenuGift");
        Add<TimeFromReboot>(gift, ("key", "MenuGift"));
        GameObject timer = Child(gift, "MenuGiftTimer");
        Text time = Label(timer, "MenuGiftTime");
        GameObject reward = Child(gift, "MenuGiftReward");
        Label(reward, "MenuGiftCoins", "50");
        GameObject collect = ButtonObject(gift, "CollectMenuGift");
        freeGiftButton = Add<FreeGiftButton>(gift, ("coinReward", 50), ("timerTemplate", timer), ("rewardTemplate", reward), ("textField", time));
        OnClick(collect, freeGiftButton.OnButtonClick);
        Add<SpecialButtonActivator>(special, ("buttons", new[] { gift }));
    }

    /// <summary>A UI object (RectTransform) under parent.</summary>
    private static GameObject UiChild(GameObject parent, string name, bool active = true)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent.transform, false);
        go.SetActive(active);
        return go;
    }

    private static Text UiLabel(GameObject parent, string name, string text = "")
    {
        Text label = Add<Text>(UiChild(parent, name));
        label.text = text;
        return label;
    }

    /// <summary>A UI prefab (RectTransform root), kept out of the scene like Prefab.</summary>
    private GameObject UiPrefab(string name)
    {
        return UiChild(prefabs, name);
    }
}

/// <summary>
/// Stands in for Unity's EventTrigger where the shop needs one (the prize machine's handle): a pointer down and a
/// pointer up on this object call their entries.
/// </summary>
public class PointerPress : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public UnityEvent pointerDown = new UnityEvent();
    public UnityEvent pointerUp = new UnityEvent();

    public void OnPointerDown(PointerEventData eventData) { pointerDown.Invoke(); }

    public void OnPointerUp(PointerEventData eventData) { pointerUp.Invoke(); }
}
