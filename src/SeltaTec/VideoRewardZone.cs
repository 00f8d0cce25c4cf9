/*
 * Maps one reward placement to a network's zone id.
 */
namespace SeltaTec
{
    public class VideoRewardZone
    {
        public AdNetworkResolver.VideoAdNetworks networkType;
        public string placementId;
        public string zoneId;
    }
}
