/*
 * Gives the game read-only access to settings held by the GoogleTagManagerPlugin singleton,
 * mapping each setting to a container key. Every property and method looks its key up again on
 * each call, so nothing is cached and results follow whatever the plugin currently holds. Several
 * methods turn comma- or semicolon-separated strings into numeric arrays, or substitute a fallback
 * when the stored value is zero or the lookup throws. GetTimeFromRebootSettings and
 * PrivateRoomCaseCount return fixed values without consulting the plugin.
 */
using System;
using System.Linq;
using UnityEngine;

public class GTMParameters : MonoBehaviour
{
    /// <summary>
    /// Each getter calls the singleton on every access, so code that reads a setting in a loop
    /// performs one lookup per read.
    /// </summary>
    public static string CrossPromoLink { get { return Singleton<GoogleTagManagerPlugin>.Instance.GetString("CrossPromoLink", false); } }
    public static bool IsMicroAnalyticsEnabled { get { return Singleton<GoogleTagManagerPlugin>.Instance.GetBool("MA_Enable", false); } }
    public static string MicroAnalyticsURL { get { return Singleton<GoogleTagManagerPlugin>.Instance.GetString("MA_URL", false); } }
    public static int MicroAnalyticsPacksLimit { get { return Singleton<GoogleTagManagerPlugin>.Instance.GetInt("MA_PacksLimit", false); } }
    public static int MicroAnalyticsSendTimeSpan { get { return Singleton<GoogleTagManagerPlugin>.Instance.GetInt("MA_SendTimeSpan", false); } }

    public static string ExperimentKey { get { return Singleton<GoogleTagManagerPlugin>.Instance.GetString("expKey", false); } }

    public static int ContainerVersion { get { return Singleton<GoogleTagManagerPlugin>.Instance.GetInt("ContainerVersion", false); } }
    public static int SectionDifficultyVersion { get { return Singleton<GoogleTagManagerPlugin>.Instance.GetInt("SectionDifficultyVersion", false); } }

    public static int FreeGiftReward { get { return Singleton<GoogleTagManagerPlugin>.Instance.GetInt("FreeGiftReward", false); } }
    public static int MaxVideoGiftReward { get { return Singleton<GoogleTagManagerPlugin>.Instance.GetInt("MaxVideoGiftReward", false); } }
    public static int MinVideoGiftReward { get { return Singleton<GoogleTagManagerPlugin>.Instance.GetInt("MinVideoGiftReward", false); } }
    public static float PowerVideoGiftReward { get { return Singleton<GoogleTagManagerPlugin>.Instance.GetFloat("PowerVideoGiftReward", false); } }
    public static int StoreAvatarPromotionMinValue { get { return Singleton<GoogleTagManagerPlugin>.Instance.GetInt("StoreAvatarPromotionMinValue", false); } }

    public static int ContinueCostInCoins { get { return Singleton<GoogleTagManagerPlugin>.Instance.GetInt("ContinueCostInCoins", false); } }
    public static int ContinueMinDistance { get { return Singleton<GoogleTagManagerPlugin>.Instance.GetInt("ContinueMinDistance", false); } }

    public static float VIPOfferProbability  { get { return Singleton<GoogleTagManagerPlugin>.Instance.GetFloat("VIP_OfferDisplayProbability", false); } }

    public static int AdTimeAfterGameInstalled  { get { return Singleton<GoogleTagManagerPlugin>.Instance.GetInt("AdTimeAfterGameInstalled", false); } }
    public static int AdTimeBetweenAds  { get { return Singleton<GoogleTagManagerPlugin>.Instance.GetInt("AdTimeBetweenAds", false); } }
    public static float AdHeyZapProbability { get { return Singleton<GoogleTagManagerPlugin>.Instance.GetFloat("AdHeyZapPropability", false); } }
    public static float AdAmazonProbability { get { return Singleton<GoogleTagManagerPlugin>.Instance.GetFloat("AdAmazonPropability", false); } }

    public static string GetRawVideoZonesForNetwork(string networkName)
    {
        // networkName is appended as is, so "Foo" reads the key "VideoZonesFoo".
        string key = string.Format("VideoZones{0}", networkName);
        return Singleton<GoogleTagManagerPlugin>.Instance.GetString(key, false);
    }

    public static string NetworkPairsFullScreenAds { get { return Singleton<GoogleTagManagerPlugin>.Instance.GetString("NetworkPairsFullScreenAds", false); } }
    public static string NetworkPairsVideoAds { get { return Singleton<GoogleTagManagerPlugin>.Instance.GetString("NetworkPairsVideoAds", false); } }

    public static float GetSectionDifficulty(string sectionName)
    {
        float difficulty = Singleton<GoogleTagManagerPlugin>.Instance.GetFloat("SectionDifficulty-" + sectionName, false);
        // A stored value of exactly 0 is treated as unset, and the method returns 0.5 instead.
        if (difficulty == 0f)
            return 0.5f;
        return difficulty;
    }

    public static TimeFromRebootSettings GetTimeFromRebootSettings(string key)
    {
        // The values are constants: 10 for both apply times and 0 for both skipped times. Each
        // call also writes these four values to the Unity log.
        TimeFromRebootSettings timef = new TimeFromRebootSettings
        {
            minTimeToCountWhenApply = 10f,
            maxTimeToCountWhenApply = 10f,
            minTimeToCountWhenSkipped = 0f,
            maxTimeToCountWhenSkipped = 0f
        };
        Debug.Log("====>timef.minTimeToCountWhenApply:" + timef.minTimeToCountWhenApply);
        Debug.Log("====>timef.maxTimeToCountWhenApply:" + timef.maxTimeToCountWhenApply);
        Debug.Log("====>timef.minTimeToCountWhenSkipped:" + timef.minTimeToCountWhenSkipped);
        Debug.Log("====>timef.maxTimeToCountWhenSkipped:" + timef.maxTimeToCountWhenSkipped);
        return timef;
    }

    public static int[] GetBundlePercentValue()
    {
        // Example: "10,30,60" gives {10, 30, 60}. Convert.ToInt32 throws on an empty or
        // non-numeric entry, so an empty setting fails here.
        string[] values = Singleton<GoogleTagManagerPlugin>.Instance.GetString("BundleChanceProbabilities", false).Split(',');
        return values.Select(v => Convert.ToInt32(v)).ToArray();
    }

    public static int[] GetCharacterPercentValue(int bundle)
    {
        bundle++;
        // bundle is zero-based. Bundle 0 reads "BundleCharactersProbabilities_01" and bundle 9
        // reads "BundleCharactersProbabilities_10", because numbers below ten are padded to two
        // digits.
        string key = bundle >= 10 ? "BundleCharactersProbabilities_" + bundle : "BundleCharactersProbabilities_0" + bundle;
        string[] values = Singleton<GoogleTagManagerPlugin>.Instance.GetString(key, false).Split(',');
        int[] percents = values.Select(v => Convert.ToInt32(v)).ToArray();
        // The first entry is overwritten with 100 whatever the stored string holds, so "40,30,30"
        // comes back as {100, 30, 30}.
        percents[0] = 100;
        return percents;
    }

    public static float[] GetBundleCharactersDrawCost(int bundle)
    {
        // Bundle 0 reads "BundleCharactersDrawCost_01". Unlike the probability lists, this one is
        // split on ';', and float.Parse reads decimals using the current culture's separator.
        string key = "BundleCharactersDrawCost_0" + (bundle + 1);
        string[] values = Singleton<GoogleTagManagerPlugin>.Instance.GetString(key, false).Split(';');
        return values.Select<string, float>(float.Parse).ToArray();
    }

    public static float CrossPlatformAdsButtonImageValue()
    {
        float value;
        // Any exception thrown by the lookup makes the method return 0.5.
        try
        {
            string key = "CrossPlatformAds";
            value = Singleton<GoogleTagManagerPlugin>.Instance.GetFloat(key, false);
        }
        catch (Exception)
        {
            value = 0.5f;
        }
        return value;
    }

    /// <summary>
    /// A constant 4 that is not read from the container.
    /// </summary>
    public static int PrivateRoomCaseCount { get { return 4; } }
}
