/*
 * Holds per-platform video ad ids and reward zones, and forwards readiness checks and reward ad
 * requests to one IVideoAd. InitAndroid and InitIos pass their platform's ids, together with the
 * current AdNetwork, to InitNetwork.
 */
using SeltaTec.Internal.VideoAds;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SeltaTec
{
    namespace Internal
    {
        public class VideoMediator : MonoBehaviour
        {
            public string androidUnityAdsId;
            public string iosUnityAdsId;
            public string androidAdColony;
            public string iosAdColony;
            public string androidSuperSonic;
            public string iosSuperSonic;
            public List<VideoRewardZone> ZonesMap { get; private set; }
            public AdNetworkResolver.VideoAdNetworks AdNetwork { get; private set; }

            private IVideoAd videoInterface;

            private void InitAndroid()
            {
                InitNetwork(AdNetwork, androidUnityAdsId, androidAdColony, androidSuperSonic);
            }

            private void InitIos()
            {
                InitNetwork(AdNetwork, iosUnityAdsId, iosAdColony, iosSuperSonic);
            }

            private void InitNetwork(AdNetworkResolver.VideoAdNetworks adNetwork, string unityAdsId, string colonyId, string superSonicId)
            {
                // Keeps only the zones tagged with the chosen network. ZonesMap must be set before
                // this runs, because LINQ Where throws on a null source.
                List<VideoRewardZone> mapForNetwork = ZonesMap.Where(v => v.networkType == adNetwork).ToList();
                
                switch (adNetwork)
                {
                    case AdNetworkResolver.VideoAdNetworks.UnityAds:

                        break;
                    case AdNetworkResolver.VideoAdNetworks.AdColony:
                        
                        break;
                    case AdNetworkResolver.VideoAdNetworks.SuperSonic:
                        
                        break;
                    default:
                        break;
                }
            }

            public bool IsReady(string placementId)
            {
                return videoInterface.IsReady(placementId);
            }

            /// <summary>
            /// The callback receives its bool from the IVideoAd implementation. This class adds no
            /// handling of its own.
            /// </summary>
            public void ShowRewardAd(string placementId, Action<bool> adResultCallback)
            {
                videoInterface.ShowRewardAd(placementId, adResultCallback);
            }
        }
    }
}
