/*
 * Contract for a rewarded video ad source: it is set up from an id and a zone list, checked for
 * readiness per placement, and shows ads that report a bool result.
 */
using System;
using System.Collections.Generic;

namespace SeltaTec.Internal{

    public interface IVideoAd{
        void Init(string adId,List<VideoRewardZone> networkZonesMap,string version = null);

        bool IsReady(string placementId);

        void ShowRewardAd(string placementId, Action<bool> adResultCallback);
    }
}
