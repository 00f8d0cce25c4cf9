/*
 * Handles the timed free coin gift inside the special-offers flow. On enable it shows the shared
 * template in timer mode and lets TimeFromReboot drive the countdown text. Once counting is done,
 * it switches to reward mode until the gift is taken. Claiming pays coins, restarts the timer,
 * hides this object and hands control back to SpecialOffersManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class FreeGift : IsReadyAble
{
    [SerializeField] private SpecialOffersManager specialOffersManager;
    [SerializeField] private FreeGiftTemplate template;
    [SerializeField] private Text ammountText;

    private TimeFromReboot timeFromReboot;
    private Button button;
    private bool takenGift = false;
    private bool isRewardEnable = false;
    private SpecialButtonActivator activator;

    /// <summary>
    /// Read from GTMParameters on each access, so Start's label and the payout use whatever value
    /// is current.
    /// </summary>
    public int coinReward { get { return GTMParameters.FreeGiftReward; } }

    public void Awake()
    {
        timeFromReboot = GetComponent<TimeFromReboot>();
    }

    private void Start()
    {
        ammountText.text = coinReward + "";
    }

    private void OnEnable()
    {
        template.gameObject.SetActive(true);
        // The countdown text goes into the template's field, so the template must be enabled
        // first.
        timeFromReboot.SetTimeText(template.textField);
        timeFromReboot.IsReady();
        template.RewardTemplate.SetActive(false);
        template.TimerTemplate.SetActive(true);
        // Both flags reset on each enable, so a gift taken earlier does not block the next cycle.
        takenGift = false;
        isRewardEnable = false;
    }

    private void OnDisable()
    {
        setTemplatesState(false);

        template.RewardTemplate.SetActive(false);
        template.TimerTemplate.SetActive(false);
    }

    private void Update()
    {
        // Reward mode is re-applied every frame once counting is done and until takenGift is set.
        if (timeFromReboot.IsCountingDone && !takenGift)
        {
            template.RewardTemplate.SetActive(true);
            template.TimerTemplate.SetActive(false);
            isRewardEnable = true;
        }
    }
    public void OnButtonClick()
    {
        Debug.Log("====>广告12");
        // Only when GAMETYPE is "AD" and PHONE matches the given value does it show an
        // interstitial through the Android bridge class; the reward that follows is paid either
        // way.
        if (PlayerPrefs.GetString("GAMETYPE") == "AD"&& PlayerPrefs.GetString("PHONE")== "XIAOMI")
        {
            AndroidJavaClass kds = new AndroidJavaClass("com.kdivs.KdTool");
            kds.CallStatic("showKds", "interstitial", 12);
        }
        reward();
    }

    private void reward()
    {
        SoundManager.Instance.PlayOther (OtherSounds.FreeGift);
        CoinsManager.Instance.AddTotalCoins(coinReward, false);
        PlayerPrefsAdapter.GamePlayCoins += coinReward;
        takenGift = true;
        // Starts the next wait, passing true after a claim, as FreeGiftWithAd also does.
        timeFromReboot.ChooseNewTime(true);
        Achievements.IncrementFreeGiftAchievement();
        // Hides this offer before continuing, so OnDisable resets the templates first.
        gameObject.SetActive(false);
        specialOffersManager.Continue();
    }

    private void continueAfterDelay()
    {
        specialOffersManager.Continue();
    }

    /// <summary>
    /// Always available: the offers flow never filters this gift out.
    /// </summary>
    public override bool IsReady()
    {
        return true;
    }

    public override bool CouldBeShow()
    {
        return true;
    }

    private void setTemplatesState(bool state)
    {
        template.gameObject.SetActive(state);
    }
}
