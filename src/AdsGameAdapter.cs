using UnityEngine;

/// <summary>
/// The game's side of the interstitial ads: shows one through the ad library unless the next one
/// was blocked, and raises MultiplayerResultsPopup.OnExitAd once the ad is over (or skipped).
/// </summary>
public class AdsGameAdapter : MonoBehaviour
{
    /// <summary>
    /// True while an interstitial is on screen, so losing focus to it does not leave the room.
    /// </summary>
    public static bool isShowingAd;

    [SerializeField]
    private SeltaTec.AdFacade adFacade;

    private bool blockOneInterstitial;

    /// <summary>
    /// Skips the next interstitial, e.g. right after a rewarded video.
    /// </summary>
    public void BlockOneInterstitialAd()
    {
        blockOneInterstitial = true;
    }

    public void tryShowAd()
    {
        if (blockOneInterstitial)
        {
            blockOneInterstitial = false;
            OnAdClosed();
            return;
        }

        isShowingAd = true;
        adFacade.ShowInterstitial(OnAdClosed);
    }

    private void OnAdClosed()
    {
        isShowingAd = false;
        MultiplayerResultsPopup.OnExitAd();
    }
}
