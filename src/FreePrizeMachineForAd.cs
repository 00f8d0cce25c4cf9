/*
 * Runs the store's free prize machine, which tops a player with few coins up to 100 after a video.
 * IsReady needs all of these: a "FreePrize" reward ad, an elapsed timer, coins at least the
 * configured minimum and under 100, and more than one bought character. Variation 1 opens a screen
 * with the ad button or a not-enough-coins message. Variation 2 starts the ad immediately when
 * ready.
 */
using UnityEngine;

public class FreePrizeMachineForAd : IsReadyAble
{
    private int minCoinAmmountToShow
    {
        get { return GTMParameters.StoreAvatarPromotionMinValue; }
    }

    public GameObject buttonObject;
    public GameObject screenObject;
    public GameObject notEnoughCoinsTextObject;
    public GameObject limitedOfferTextObject;
    public StorePrizeSwitcher storePrizeSwitcher;

    private int coinReward;

    [SerializeField]
    private SeltaTec.AdFacade adFacade;

    private TimeFromReboot timeFromReboot;
    /// <summary>
    /// Captured once in Awake, so later changes to the GTM minimum do not apply until the next
    /// Awake.
    /// </summary>
    private int coinsNeededToPromotion;

    /// <summary>
    /// Only 1 and 2 have handlers; any other value makes PrizeMachineHandleClicked do nothing after
    /// computing the reward.
    /// </summary>
    public int variation = 1;

    private void Awake()
    {
        timeFromReboot = GetComponent<TimeFromReboot>();
        coinsNeededToPromotion = minCoinAmmountToShow;
    }

    private void OnDisable()
    {
        // With variation 1, closing while still eligible starts a new wait marked as not taken.
        if (IsReady() && variation == 1)
        {
            timeFromReboot.ChooseNewTime(false);
        }
    }

    private void HandleVariation1()
    {
        bool readyToShowPrize = IsReady();
        buttonObject.SetActive(readyToShowPrize);
        limitedOfferTextObject.SetActive(readyToShowPrize);
        notEnoughCoinsTextObject.SetActive(!readyToShowPrize);
        screenObject.SetActive(true);
    }

    private void HandleVariation2()
    {
        if (IsReady())
        {
            AdButtonClicked();
        }
        else
        {
            buttonObject.SetActive(false);
            limitedOfferTextObject.SetActive(false);
            notEnoughCoinsTextObject.SetActive(true);
            screenObject.SetActive(true);
        }
    }

    private void SetCoinReward()
    {
        if (IsReady() && PlayerPrefsAdapter.TotalCoins < 100)
        {
            // Tops up to exactly 100. For example, 70 coins gives a reward of 30; otherwise the
            // reward is 0.
            coinReward = 100 - PlayerPrefsAdapter.TotalCoins;
        }
        else { coinReward = 0; }
    }

    private void reward()
    {
        // Unlike the variation 1 close path in OnDisable, a paid prize marks the wait as taken.
        timeFromReboot.ChooseNewTime(true);
        CoinsManager.Instance.AddTotalCoins(coinReward, false);
        PlayerPrefsAdapter.GamePlayVideoCoins += coinReward;
        storePrizeSwitcher.OnPrizeMachineClicked();
    }

    public void PrizeMachineHandleClicked()
    {
        // The reward is fixed at click time; the "AD" path later pays this stored value.
        SetCoinReward();

        if (variation == 1)
        {
            HandleVariation1();
        }
        if (variation == 2)
        {
            HandleVariation2();
        }
    }

    public void AdButtonClicked()
    {

        GameManager.GameState lastGameState = GameManager.CurrentState;
        GameManager.CurrentState = GameManager.GameState.VideoAd;
        // "AD" pays from the ad layer's callback and "ONLINE" at once; "ORIGINAL" just closes the
        // screen, and any other type leaves it open.
        if (PlayerPrefs.GetString("GAMETYPE") == "AD")
        {
            AndroidJavaClass kds = new AndroidJavaClass("com.kdivs.KdTool");
            kds.CallStatic("showKds", "video", 4, this.gameObject.name + ",reward,AdId");
            screenObject.SetActive(false);
        }
        if (PlayerPrefs.GetString("GAMETYPE") == "ONLINE")
        {
            reward();
            screenObject.SetActive(false);
        }
        if (PlayerPrefs.GetString("GAMETYPE") == "ORIGINAL")
        {
            screenObject.SetActive(false);
        }

        GameManager.CurrentState = lastGameState;
    }

    public override bool IsReady()
    {
        if (timeFromReboot == null)
        { Awake(); }
        // Unlike CouldBeShow, this also checks the coin range and the bought-character count.
        return adFacade.IsRewardAdReady("FreePrize") && timeFromReboot.IsReady() && PlayerPrefsAdapter.TotalCoins >= coinsNeededToPromotion && PlayerPrefsAdapter.TotalCoins < 100 && Singleton<PrefsDataAdapter>.Instance.prefsData.storeInfo.GetBoughtCharacterCount() > 1;
    }

    public bool IsInstantFreePrizeMachineReady()
    {
        // Lets callers skip the screen when variation 2 will start the ad on its own.
        return (IsReady() && variation == 2);
    }

    public override bool CouldBeShow()
    {
        if (timeFromReboot == null)
        { Awake(); }
        // Only ad and timer availability are checked, so this can be true while IsReady is false.
        return adFacade.IsRewardAdReady("FreePrize") && timeFromReboot.IsReady();
    }
}
