/*
 * Drives a standalone free-gift button that counts down with TimeFromReboot and then lets the
 * player claim a configured coinReward. The button component stays disabled until counting is
 * done, and each claim disables it again and starts a new wait. Instance holds the most recently
 * awakened copy.
 */
using UnityEngine;
using UnityEngine.UI;

public class FreeGiftButton : IsReadyAble
{
    private static FreeGiftButton instance;
    
    [SerializeField] private int coinReward;

    [SerializeField] private GameObject timerTemplate;
    [SerializeField] private GameObject rewardTemplate;
    [SerializeField] private Text textField;

    private TimeFromReboot timeFromReboot;
    private Button button;
    private bool takenGift = false;
    private SpecialButtonActivator activator;

    public static FreeGiftButton Instance
    {
        get
        {
            return instance;
        }
    }

    public void Awake()
    {
        // The last Awake overwrites this, so with several copies Instance points at the newest.
        instance = this;
        // This setup needs a SpecialButtonActivator in a parent, a TimeFromReboot on this object
        // and a Button in a child.
        activator = GetComponentInParent<SpecialButtonActivator>();
        timeFromReboot = GetComponent<TimeFromReboot>();
        timeFromReboot.SetTimeText(textField);
        button = GetComponentInChildren<Button>();
    }

    private void OnEnable()
    {
        timeFromReboot.IsReady();
        rewardTemplate.SetActive(false);
        timerTemplate.SetActive(true);
        takenGift = false;
        // Only the component is disabled, so the button is still visible but cannot be clicked
        // until Update enables it.
        button.enabled = false;
    }

    private void Update()
    {
        if (timeFromReboot.IsCountingDone && !takenGift)
        {
            rewardTemplate.SetActive(true);
            timerTemplate.SetActive(false);
            button.enabled = true;
        }
    }

    public void OnButtonClick()
    {
        reward();
    }

    private void reward()
    {
        SoundManager.Instance.PlayOther (OtherSounds.FreeGift);
        GivePrize(coinReward);
        button.enabled = false;
        takenGift = true;
        timeFromReboot.ChooseNewTime(true);
        // Hands control back to the parent activator after the claim.
        activator.ActivateButton();
    }

    /// <summary>
    /// Public entry point that adds coins without sound, timer or button changes.
    /// </summary>
    public void GivePrize(int coinReward)
    {
        RunOldGift(coinReward);
    }

    private void RunOldGift(int coinReward)
    {
        CoinsManager.Instance.AddTotalCoins(coinReward, false);
    }

    public override bool IsReady()
    {
        return true;
    }

    public override bool CouldBeShow()
    {
        return true;
    }
}
