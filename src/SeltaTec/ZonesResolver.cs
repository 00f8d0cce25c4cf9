/*
 * Parses a raw zones string into VideoRewardZone entries for one video network, and looks up the
 * zone id for a placement. GetZonesMap expects entries of the form placement-zone separated by
 * semicolons, and skips malformed entries with warnings. GetZoneForPlacement searches such a list
 * and falls back to a DEFAULT placement.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SeltaTec
{
    public class ZonesResolver
    {
        private string rawZonesString;
        private AdNetworkResolver.VideoAdNetworks videoNetworkType;

        public ZonesResolver(string rawZonesString, AdNetworkResolver.VideoAdNetworks videoNetworkType)
        {
            this.rawZonesString = rawZonesString;
            this.videoNetworkType = videoNetworkType;
        }

        public List<VideoRewardZone> GetZonesMap()
        {
            List<VideoRewardZone> zones = new List<VideoRewardZone>();

            // A null or empty string gives an empty list, not null.
            if (string.IsNullOrEmpty(rawZonesString))
            {
                Debug.LogWarning("Zone Parse problem - fatal");
            }
            else
            {
                string[] entries = rawZonesString.Split(';');

                foreach (string entry in entries)
                {
                    // Example: menu-z1;DEFAULT-z2 gives two zones. A trailing semicolon yields an
                    // empty entry, and a zone id containing a hyphen splits into three parts; both
                    // are logged and skipped.
                    string[] parts = entry.Split('-');

                    if (parts.Length != 2)
                    {
                        Debug.LogWarning("Zone Parse problem - fatal2");
                        foreach (string part in parts)
                        {
                            Debug.LogWarning("Tab contains: " + part);
                        }
                    }
                    else
                    {
                        zones.Add(new VideoRewardZone
                        {
                            networkType = videoNetworkType,
                            placementId = parts[0],
                            zoneId = parts[1]
                        });
                    }
                }
            }

            return zones;
        }

        public static string GetZoneForPlacement(string placementId, List<VideoRewardZone> zonesMap)
        {
            // The exact match is case-sensitive, while the fallback below matches DEFAULT in any
            // case, such as default. Null is returned when neither exists.
            VideoRewardZone zone = zonesMap.FirstOrDefault(v => v.placementId.Equals(placementId));

            if (zone == null)
            {
                Debug.LogWarning("VideoMediator: ZonesResolver ::  Placement " + placementId + "  not found, fallback to default");

                zone = zonesMap.FirstOrDefault(v => v.placementId.ToUpper().Equals("DEFAULT"));

                if (zone == null)
                {
                    Debug.LogError("VideoMediator: ZonesResolver:: DEFAULT not exist for network");
                    return null;
                }
            }

            return zone.zoneId;
        }
    }
}
