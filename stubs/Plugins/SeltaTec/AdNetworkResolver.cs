// Stand-in for the ad library's list of ad networks.
namespace SeltaTec
{
    public static class AdNetworkResolver
    {
        public enum StaticAdNetworks
        {
        }

        public enum VideoAdNetworks
        {
            UnityAds,
            AdColony,
            SuperSonic
        }
    }
}
