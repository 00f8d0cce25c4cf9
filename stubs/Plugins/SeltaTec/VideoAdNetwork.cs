// Stand-in for the ad library's rewarded-video network: always ready, and a video counts as watched at once.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SeltaTec.Internal.VideoAds
{
    public class VideoAdNetwork : IVideoAd
    {
        public void Init(string adId, List<VideoRewardZone> networkZonesMap, string version = null)
        {
        }

        public bool IsReady(string placementId)
        {
            return true;
        }

        public void ShowRewardAd(string placementId, Action<bool> adResultCallback)
        {
            Debug.Log("Video ad: rewarded video " + placementId + " watched");
            adResultCallback(true);
        }
    }
}
