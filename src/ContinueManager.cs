using UnityEngine;

/// <summary>
/// After a single-player crash, offers to go on with the run for coins or for a rewarded video.
/// Declining, letting the countdown run out, a failed video, or no offer at all answer
/// OnContinueAfterAd(false), which ends the run.
/// </summary>
public class ContinueManager : MonoBehaviour
{
    public const string AdZone = "Continue";

    [SerializeField] private ContinueScreen continueScreen;
    [SerializeField] private SeltaTec.AdFacade adFacade;
    [SerializeField] private PlayerController playerController;
    [SerializeField] private float continueTime = 5f;

    private bool isOffered;
    private bool crashedOutOfView;

    public int ContinueCostInCoins { get { return GTMParameters.ContinueCostInCoins; } }

    /// <summary>
    /// PlayerLife reports a crash on every physics step while the player stays out of view, and on
    /// every further contact, so only the first report of a run counts: the state leaves IsPlaying
    /// at once.
    /// </summary>
    public void OnPlayerCrash(bool isCollision)
    {
        if (GameManager.CurrentState != GameManager.GameState.IsPlaying)
        {
            return;
        }

        GameManager.CurrentState = GameManager.GameState.Crashed;
        crashedOutOfView = !isCollision;
        GameManager.OnPlayerCrash();
        GameManager.OnPlayerDied();

        // A run shorter than the remote-config minimum is not offered a continue.
        if (GlobalSettings.TurnOffContinue || Singleton<SessionInfo>.Instance.SessionDistance < GTMParameters.ContinueMinDistance)
        {
            GameManager.OnContinueAfterAd(false);
            return;
        }

        isOffered = true;
        continueScreen.setTime(continueTime);
        continueScreen.gameObject.SetActive(true);
    }

    public void OnBuyForCoinsButtonClicked()
    {
        if (!isOffered || PlayerPrefsAdapter.TotalCoins < ContinueCostInCoins)
        {
            return;
        }

        isOffered = false;
        CoinsManager.Instance.AddTotalCoins(-ContinueCostInCoins, false);
        Continue();
    }

    public void OnBuyForVideoButtonClicked()
    {
        if (!isOffered || !adFacade.IsRewardAdReady(AdZone))
        {
            return;
        }

        isOffered = false;
        // The screen closes for the video, so its countdown cannot cancel the offer meanwhile.
        continueScreen.gameObject.SetActive(false);
        GameManager.CurrentState = GameManager.GameState.VideoAd;
        adFacade.ShowRewardAd(AdZone, OnVideoResult);
    }

    /// <summary>
    /// After the countdown ContinueScreen calls this on every physics step until the screen is
    /// closed, so only the first call acts.
    /// </summary>
    public void OnCancelButtonCliced()
    {
        if (!isOffered)
        {
            return;
        }

        isOffered = false;
        continueScreen.gameObject.SetActive(false);
        GameManager.OnContinueAfterAd(false);
    }

    private void OnVideoResult(bool watched)
    {
        if (watched)
        {
            Continue();
        }
        else
        {
            GameManager.CurrentState = GameManager.GameState.Crashed;
            GameManager.OnContinueAfterAd(false);
        }
    }

    private void Continue()
    {
        continueScreen.gameObject.SetActive(false);

        // Immortality does not stop the out-of-view crash, so a player who fell out of view is put
        // back in the middle of it.
        if (crashedOutOfView)
        {
            playerController.setPosition(Singleton<GameManager>.Instance.mainCamera.transform.position);
            playerController.restartVelocity();
        }

        GameManager.OnPlayerRessurection();
        GameManager.OnContinueAfterAd(true);
        GameManager.CurrentState = GameManager.GameState.IsPlaying;
    }
}
