/*
 * Holds per-platform static ad identifiers and forwards fullscreen and banner ad calls to two
 * IStaticAd fields, one for fullscreen ads and one for banners. InitAndroid and InitIos pass their
 * platform's ids, together with the current AdNetwork, to InitNetwork. The forwarding methods use
 * the interface fields directly, so those fields must be assigned before any of them is called.
 * Only IsBannerLoaded checks for null.
 */
using UnityEngine;
using SeltaTec.Internal.StaticAds;

namespace SeltaTec
{
    namespace Internal
    {
        public class StaticMediator : MonoBehaviour
        {
            public string ANDROID_admobIntersistialId;
            public string ANDROID_admobBannerId;
			public string ANDROID_ironSource;
			public string IOS_admobIntersistialId;
            public string IOS_admobBannerId;
			public string IOS_ironSource;
			/// <summary>
			/// The same publisher id field is passed to InitNetwork on both platforms.
			/// </summary>
			public string heyzapPublisherId;

            public string ANDROID_amazonId;
            public string IOS_amazonId;

            private IStaticAd adStaticInterface;
            private IStaticAd adBannerInterface;
            private bool isAllowedBanner;

            /// <summary>
            /// Both Init methods read this property, and only this class can set it.
            /// </summary>
            public AdNetworkResolver.StaticAdNetworks AdNetwork { get; private set; }

            private void InitAndroid(bool allowBanner)
            {
                InitNetwork(allowBanner, AdNetwork, ANDROID_admobBannerId, ANDROID_admobIntersistialId, heyzapPublisherId, ANDROID_amazonId);
            }

            private void InitIos(bool allowBanner)
            {
                InitNetwork(allowBanner,AdNetwork, IOS_admobBannerId, IOS_admobIntersistialId, heyzapPublisherId, IOS_amazonId);
            }

            private void InitNetwork(bool allowBanner, AdNetworkResolver.StaticAdNetworks adNetwork, string admobBanner, string admobId, string heyzapId, string amazonId)
            {
               
            }
            public void FallbackToAdmob()
            {
                
            }

            public void QuitRequested()
            {
                adStaticInterface.QuitRequest();
            }

            public void SetConsent(bool isConsentGiven)
            {
                adStaticInterface.SetConsent(isConsentGiven);
            }

            public bool IsFullScreenAdLoaded()
            {
                return adStaticInterface.IsFullScreenAdLoaded();
            }

            public void ShowFullscreenAd()
            {
                 adStaticInterface.ShowFullscreenAd();
            }

            public void RequestInterstitial()
            {
                adStaticInterface.RequestInterstitial();
            }

            public bool IsBannerLoaded()
            {
                // ReferenceEquals bypasses any overloaded equality operator, so this tests for a
                // truly null reference. It returns false before the banner is asked anything.
                return !ReferenceEquals(adBannerInterface, null) && adBannerInterface.IsBannerLoaded();
            }

            public void ShowBannerAd()
            {
                
                adBannerInterface.ShowBannerAd();
            }

            public void HideBannerAd()
            {
                adBannerInterface.HideBannerAd();
            }

            public void RequestBanner()
            {
                adBannerInterface.RequestBanner();
            }


        }
    }
}
