using UnityEngine;

/// <summary>
/// Offers a random coin reward for watching a video, picked on each enable between GTMParameters'
/// min and max and shown on a VideoGiftVisual in the template. How it pays depends on the stored
/// GAMETYPE. "AD" hands off to the Android bridge, "ONLINE" pays immediately, and "ORIGINAL"
/// continues with no coins. OnDisable restarts TimeFromReboot with a flag saying whether the gift
/// was taken.
/// </summary>
public class FreeGiftWithAd : IsReadyAble
{
    private int coinReward;

    [SerializeField] private AdsGameAdapter adsGameAdapter;
    [SerializeField] private SpecialOffersManager specialOffersManager;
    [SerializeField] private SeltaTec.AdFacade adFacade;
    [SerializeField] private GameObject template;

    private TimeFromReboot timeFromReboot;
    private bool takenGift = false;

    public int coinRewardMin { get { return GTMParameters.MinVideoGiftReward; } }

    public int coinRewardMax { get { return GTMParameters.MaxVideoGiftReward; } }

    private void Awake()
    {
        timeFromReboot = GetComponent<TimeFromReboot>();
    }

    private void OnDisable()
    {
        setTemplatesState(false);
        // takenGift decides which kind of new wait starts, and is then cleared for the next
        // showing.
        if(takenGift)
        {
            timeFromReboot.ChooseNewTime(true);
        }
        else
        {
            timeFromReboot.ChooseNewTime(false);
        }
        takenGift = false;
    }

    private void OnEnable()
    {
        takenGift = false;
        // The power skews the draw. With power 2, 0.5 becomes 0.25, so with min 50 and max 150
        // Lerp gives 75 before the cast and CommonMethods.Round with 5.
        float randomPoint = Random.Range(0.0f, 1.0f);
        randomPoint = Mathf.Pow(randomPoint, GTMParameters.PowerVideoGiftReward);
        coinReward = (int)Mathf.Lerp(coinRewardMin, coinRewardMax, randomPoint) ;
        coinReward = (int)CommonMethods.Round(coinReward, 5);
        template.gameObject.SetActive(true);
        // The template needs a VideoGiftVisual in its children or this throws.
        template.GetComponentInChildren<VideoGiftVisual>().SetCoinAmmount(coinReward);
    }

    public void AdButtonClicked()
    {
        // Set before any branch, so disabling later counts as taken even on the "ORIGINAL" path,
        // which pays nothing.
        takenGift = true;

        GameManager.GameState lastGameState = GameManager.CurrentState;
        // The state is VideoAd only while the calls below run, then it is restored from
        // lastGameState.
        GameManager.CurrentState = GameManager.GameState.VideoAd;
        Debug.Log("====>广告4");
        if (PlayerPrefs.GetString("GAMETYPE") == "AD")
        {
            AndroidJavaClass kds = new AndroidJavaClass("com.kdivs.KdTool");
            // Passes this object's name with "reward" and "AdId", matching the string parameter
            // that reward takes.
            kds.CallStatic("showKds", "video", 4, this.gameObject.name + ",reward,AdId");
        }
        if (PlayerPrefs.GetString("GAMETYPE") == "ONLINE")
        {
            reward("AdId");
        }
        if (PlayerPrefs.GetString("GAMETYPE") == "ORIGINAL")
        {
            specialOffersManager.Continue();
        }
        // Suppresses one interstitial ad.
        adsGameAdapter.BlockOneInterstitialAd();

        GameManager.CurrentState = lastGameState;
    }

    public override bool IsReady()
    {
        // IsReady can be called before Awake has run, so Awake is invoked by hand to cache
        // TimeFromReboot.
        if (timeFromReboot == null)
        { Awake(); }
        return adFacade.IsRewardAdReady("FreeGift") && timeFromReboot.IsReady();
    }

    public override bool CouldBeShow()
    {
        if (timeFromReboot == null)
        { Awake(); }
        return adFacade.IsRewardAdReady("FreeGift") && timeFromReboot.IsReady();
    }

    private void setTemplatesState(bool state)
    {
        template.gameObject.SetActive(state);
    }

    /// <summary>
    /// The par argument is not read. Hiding this object triggers OnDisable, which chooses a new
    /// time with takenGift already true.
    /// </summary>
    private void reward(string par)
    {
        CoinsManager.Instance.AddTotalCoins(coinReward, false);
        PlayerPrefsAdapter.GamePlayVideoCoins += coinReward;
        // Deactivation happens before Continue, so the offers manager sees this offer closed.
        gameObject.SetActive(false);
        specialOffersManager.Continue();
    }
}
