// Stand-in for the ad library's interface of an interstitial and banner network.
namespace SeltaTec.Internal.StaticAds
{
    public interface IStaticAd
    {
        void QuitRequest();
        void SetConsent(bool isConsentGiven);
        bool IsFullScreenAdLoaded();
        void ShowFullscreenAd();
        void RequestInterstitial();
        bool IsBannerLoaded();
        void ShowBannerAd();
        void HideBannerAd();
        void RequestBanner();
    }
}
