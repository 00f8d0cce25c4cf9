// Stand-in for the ad library's facade: rewarded videos are always ready and count as watched at once; an interstitial shows nothing.
using System;
using UnityEngine;
using SeltaTec.Internal;
using SeltaTec.Internal.VideoAds;

namespace SeltaTec
{
    public class AdFacade : MonoBehaviour
    {
        private readonly IVideoAd videoAd = new VideoAdNetwork();

        public bool IsRewardAdReady(string placementId)
        {
            return videoAd.IsReady(placementId);
        }

        /// <summary>
        /// The callback gets true when the video was watched to the end.
        /// </summary>
        public void ShowRewardAd(string placementId, Action<bool> adResultCallback)
        {
            AdsCallback.VideoAdOpened(placementId);
            videoAd.ShowRewardAd(placementId, watched =>
            {
                AdsCallback.VideoAdClosed(placementId);
                adResultCallback(watched);
            });
        }

        /// <summary>
        /// The callback runs when the interstitial is closed (at once here: nothing is shown).
        /// </summary>
        public void ShowInterstitial(Action adClosedCallback)
        {
            Debug.Log("AdFacade: interstitial (nothing shown)");
            adClosedCallback();
        }

        public void SetConsent(bool isConsentGiven)
        {
            Debug.Log("AdFacade: consent " + isConsentGiven);
        }
    }
}
