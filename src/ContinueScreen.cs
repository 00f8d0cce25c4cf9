/*
 * Runs the timed continue offer. Enabling it pauses the game and shows the coin or video buttons
 * only when they are usable, then a slider drains from full to empty over time seconds. When time
 * runs out, it cancels through ContinueManager. setTime must be called before enabling, since
 * FixedUpdate divides by it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContinueScreen : MonoBehaviour
{
    [SerializeField] private ContinueManager continueManager;
    [SerializeField] private Slider slider;
    [SerializeField] private GameObject buyForCoinsButton;
    [SerializeField] private GameObject buyForVideoButton;
    [SerializeField] private SeltaTec.AdFacade adFacade;
    [SerializeField] private Text continueCostText;

    private float time;
    /// <summary>
    /// True while the countdown runs. Cancel and OnDisable clear it, which stops FixedUpdate.
    /// </summary>
    private bool enable;
    private float currentTime;

    public void setTime(float time)
    {
        this.time = time;
    }

    private void Start()
    {
        if(continueCostText != null)
        {
            continueCostText.text = continueManager.ContinueCostInCoins.ToString();
        }
    }

    public void Cancel()
    {
        GameManager.isPaused = false;
        enable = false;
    }

    private void OnEnable()
    {
        GameManager.isPaused = true;
        currentTime = 0;
        enable = true;

        // The coin button appears only if the stored total covers the continue cost.
        bool isEnoughCoins = PlayerPrefsAdapter.TotalCoins >= continueManager.ContinueCostInCoins;
        buyForCoinsButton.SetActive(isEnoughCoins);

        bool isAdReady = adFacade.IsRewardAdReady(ContinueManager.AdZone);
        buyForVideoButton.SetActive(isAdReady);
    }

    private void FixedUpdate()
    {
        if (!enable)
        {
            return;
        }

        // Inside FixedUpdate, Time.deltaTime returns the fixed step, so currentTime advances once
        // per physics step.
        currentTime += Time.deltaTime;
        // Remaining fraction. For example, time 5 and currentTime 2 give (5−2)/5 = 0.6, and
        // overshoot below 0 is clamped.
        slider.value = (time - currentTime) / time;
        slider.value = Mathf.Clamp01(slider.value);
        if (currentTime > time)
        {
            // This keeps being called on each fixed step until enable is cleared or the screen is
            // disabled.
            continueManager.OnCancelButtonCliced();
        }
    }

    private void OnDisable()
    {
        Cancel();
        // Refills the slider so the next showing starts full.
        slider.value = 1;
    }
}
